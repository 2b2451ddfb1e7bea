/*
 * Factory for queries and their parts: whole queries, object types at three levels (top, related
 * and child), limits and typed filters. The query overloads grow one argument at a time, from
 * scope through options, object type, definition names and object ids. Every part can also be
 * rebuilt from XML. Filters then go into an ICeafObjectType, and object types go into an
 * ICeafQuery.
 */
using System;
using System.Xml;

namespace Garletor.Enterprise.Api.ObjectModel
{    
    public interface ICeafQueryManager
    {
        // Query Factory Methods
        ICeafQuery CreateQuery();
        ICeafQuery CreateQuery(SearchScope scope);
        ICeafQuery CreateQuery(SearchScope scope, QueryOptions options);
        ICeafQuery CreateQuery(SearchScope scope, QueryOptions options, string objectType);
        ICeafQuery CreateQuery(SearchScope scope, QueryOptions options, string objectType, string[] definitionNames);
        ICeafQuery CreateQuery(SearchScope scope, QueryOptions options, string objectType, string[] definitionNames, Guid[] objectIds);
        /// <summary>
        /// The single-string overload parses query XML. It does not accept an object type name;
        /// choosing an object type needs the scope-and-options overloads.
        /// </summary>
        ICeafQuery CreateQuery(string queryXml);        
        ICeafQuery CreateQuery(XmlReader reader);
        ICeafQuery CreateObjectTypeDefinitionQuery(Guid organizationId, string objectType);
        /// <summary>
        /// Definition queries select either by organization Guid or by a set of object Guids, each
        /// for one object type.
        /// </summary>
        ICeafQuery CreateObjectTypeDefinitionQuery(string objectType, Guid[] objectIds);
        
        // ObjectType Factory Methods
        ICeafObjectType CreateCeafObjectType(string objectType, QueryOptions options);
        ICeafObjectType CreateCeafObjectType(string objectType, QueryOptions options, string[] definitionNames);
        ICeafObjectType CreateCeafObjectType(string objectType, QueryOptions options, string[] definitionNames, Guid[] objectIds);
        ICeafRelatedObjectType CreateCeafRelatedObjectType(string objectType, QueryOptions options);
        ICeafRelatedObjectType CreateCeafRelatedObjectType(string objectType, QueryOptions options, string[] definitionNames);
        ICeafRelatedObjectType CreateCeafRelatedObjectType(string objectType, QueryOptions options, string[] definitionNames, Guid[] objectIds);
        ICeafChildObjectType CreateCeafChildObjectType(string objectType, QueryOptions options);
        ICeafChildObjectType CreateCeafChildObjectType(string objectType, QueryOptions options, string[] definitionNames);
        ICeafChildObjectType CreateCeafChildObjectType(string objectType, QueryOptions options, string[] definitionNames, Guid[] objectIds);

        // ObjectTypeLimit Factory Methods
        ICeafQueryLimit CreateCeafQueryLimit(string definitionName, int maxObjects);
        /// <summary>
        /// A limit can key on an audit action instead of a definition name. The single-string
        /// overload below parses XML, so a bare definition name passed alone would be read as XML.
        /// </summary>
        ICeafQueryLimit CreateCeafQueryLimit(AuditFilterAction action, int maxObjects);
        ICeafQueryLimit CreateCeafQueryLimit(string limitXml);

        // Filter Factory Methods
        ICeafQueryBooleanFilter CreateBooleanFilter(string fieldName, bool value);
        /// <summary>
        /// Each filter kind has a parameter form and a one-string XML form, and a call with one
        /// string always binds to the XML form.
        /// </summary>
        ICeafQueryBooleanFilter CreateBooleanFilter(string filterXml);
        ICeafQueryDateFilter CreateDateFilter(string fieldName, DateTime startDate, DateTime endDate);
        ICeafQueryDateFilter CreateDateFilter(string filterXml);
        /// <summary>
        /// value2 is nullable, which matches ICeafQueryIntegerFilter.Value2.
        /// </summary>
        ICeafQueryIntegerFilter CreateIntegerFilter(string fieldName, IntegerFilterOperator op, int value1, int? value2);
        ICeafQueryIntegerFilter CreateIntegerFilter(string filterXml);
        ICeafQueryPickListFilter CreatePickListFilter(string fieldName, string value);
        ICeafQueryPickListFilter CreatePickListFilter(string filterXml);
        ICeafQueryRelatedObjectFilter CreateRelatedObjectFilter(string fieldName, Guid relatedObjectId);
        /// <summary>
        /// The single-Guid and Guid-array forms both return a filter whose Values is an array.
        /// </summary>
        ICeafQueryRelatedObjectFilter CreateRelatedObjectFilter(string fieldName, Guid[] relatedObjectIds);
        ICeafQueryRelatedObjectFilter CreateRelatedObjectFilter(string filterXml);
        /// <summary>
        /// There is no case-sensitivity argument; set CaseSensitive on the returned filter instead.
        /// </summary>
        ICeafQueryStringFilter CreateStringFilter(string fieldName, StringFilterOperator op, string value);
        ICeafQueryStringFilter CreateStringFilter(string filterXml);
        /// <summary>
        /// Audit filters take an action and two dates but no field name.
        /// </summary>
        ICeafQueryAuditFilter CreateAuditFilter(AuditFilterAction action, DateTime startDate, DateTime endDate);
        ICeafQueryAuditFilter CreateAuditFilter(string filterXml);
    }
}
