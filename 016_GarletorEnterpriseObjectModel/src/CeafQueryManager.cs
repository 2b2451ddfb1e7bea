using System;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;
using System.Xml;

namespace Garletor.Enterprise.ObjectModel
{
  /// <summary>
  /// Provides methods for creating instances of CEAF query objects based on the desired characteristics.
  /// </summary>
  public class CeafQueryManager : ICeafQueryManager
  {
    /// <summary>
    /// Creates a query that retrieves all object types in addition to all object type definitions for an organization.
    /// </summary>
    /// <param name="organizationId">The organization ID.</param>
    /// <param name="objectType">The object type.</param>
    /// <returns>A fully defined query instance.</returns>
    public ICeafQuery CreateObjectTypeDefinitionQuery(Guid organizationId, string objectType)
    {
      // Guid.Empty is rejected here because this overload fixes the query to a single
      // organization.
      if (organizationId.Equals(Guid.Empty))
      {
        throw new ArgumentException("organizationId must not be empty.", "organizationId");
      }

      if (string.IsNullOrEmpty(objectType))
      {
        throw new ArgumentNullException("objectType");
      }

      // The three option flags are copied onto the query by CreateQuery(scope, options) as
      // matching boolean properties.
      ICeafQuery query = CreateQuery(SearchScope.AvailableOrg, (QueryOptions) (QueryOptions.IncludeDefinitions | 
        QueryOptions.IncludeUnassociatedRelatedObjects | QueryOptions.IncludeParentData));
      // The object type asks for both the objects and their definitions, unlike the object-id
      // overload below, which asks for definitions only.
      query.AddObjectType(new CeafObjectType(objectType, QueryOptions.IncludeObjects | QueryOptions.IncludeObjectDefinitions));
      query.OrganizationId = organizationId;

      return query;
    }

    /// <summary>
    /// Creates a query that retrieves the object type definitions for the specified objects.
    /// </summary>
    /// <param name="objectType">The object type.</param>
    /// <param name="objectIds">The objects to include with the query.</param>
    /// <returns>A fully defined query instance.</returns>
    public ICeafQuery CreateObjectTypeDefinitionQuery(string objectType, Guid[] objectIds)
    {
      // Does not set organization id.  Uses AvailableOrg search scope to determine available organization
      // to operate in.

      ICeafQuery query = CreateQuery(SearchScope.AvailableOrg, (QueryOptions) (QueryOptions.IncludeDefinitions | 
        QueryOptions.IncludeUnassociatedRelatedObjects | QueryOptions.IncludeParentData));

      // No check is made on objectType here, unlike the organization overload.
      CeafObjectType ceafObjType = new CeafObjectType(objectType, QueryOptions.IncludeObjectDefinitions);
      // A null or empty id array leaves the object type with no object ids added.
      if (objectIds != null && objectIds.Length > 0)
      {
        foreach (Guid id in objectIds)
        {
          ceafObjType.AddObject(id);
        }
      }

      query.AddObjectType(ceafObjType);

      return query;
    }

    /// <summary>
    /// Creates a new default query instance.
    /// </summary>
    /// <returns>A query instance.</returns>
    public ICeafQuery CreateQuery()
    {
      return new CeafQuery();
    }

    /// <summary>
    /// Creates a sub-classed version of <see cref="ICeafQuery"/> with the specified search scope applied to it.
    /// </summary>
    /// <param name="scope">The search scope to use.</param>
    /// <returns>A query instance.</returns>
    public ICeafQuery CreateQuery(SearchScope scope)
    {
      return new CeafQuery(scope);
    }

    /// <summary>
    /// Creates a sub-classed version of <see cref="ICeafQuery"/> with the specified search scope and query options applied to it.
    /// </summary>
    /// <param name="scope">Search scope.</param>
    /// <param name="options">Query options.</param>
    /// <returns>A query instance.</returns>
    public ICeafQuery CreateQuery(SearchScope scope, QueryOptions options)
    {
      // Each flag is tested on its own, so flags not listed here, such as the per-object-type
      // ones, never reach the query.
      ICeafQuery query = CreateQuery(scope);

      // A flag that is absent leaves the property at the default set by the query constructor; it
      // is never set to false here.
      if ((options & QueryOptions.IncludeDefinitions) == QueryOptions.IncludeDefinitions)
      {
        query.IncludeDefinitions = true;
      }

      if ((options & QueryOptions.IncludeUnassociatedRelatedObjects) == QueryOptions.IncludeUnassociatedRelatedObjects)
      {
        query.IncludeUnassociatedRelatedObjects = true;
      }

      if ((options & QueryOptions.IncludeTimestamps) == QueryOptions.IncludeTimestamps)
      {
        query.IncludeTimestamps = true;
      }

      if ((options & QueryOptions.IncludeParentData) == QueryOptions.IncludeParentData)
      {
        query.IncludeParentData = true;
      }

      return query;
    }

    /// <summary>
    /// Creates a sub-classed version of <see cref="ICeafQuery"/> with the specified search scope,
    /// query options and object type objects applied to it.
    /// </summary>
    /// <param name="scope">Search scope.</param>
    /// <param name="options">Query options.</param>
    /// <param name="objectType">Object type.</param>
    /// <returns>A query instance.</returns>
    /// <seealso cref="CeafObjectType"/>
    public ICeafQuery CreateQuery(SearchScope scope, QueryOptions options, string objectType)
    {
      ICeafQuery query = CreateQuery(scope, options);
      // This overload passes no options to the object type; options apply only at the query level.
      query.AddObjectType(new CeafObjectType(objectType));

      return query;
    }

    /// <summary>
    /// Creates a sub-classed version of <see cref="ICeafQuery"/> with the specified search scope,
    /// query options and object type objects applied to it.
    /// </summary>
    /// <param name="scope">Search scope.</param>
    /// <param name="options">Query options.</param>
    /// <param name="objectType">Object type.</param>
    /// <param name="definitionNames">The set of definition names to limit the query to.</param>
    /// <returns>A query instance.</returns>
    /// <seealso cref="CeafObjectType"/>
    public ICeafQuery CreateQuery(SearchScope scope, QueryOptions options, string objectType, string [] definitionNames)
    {
      ICeafQuery query = CreateQuery(scope, options);
      // Passes the same options to the object type as to the query, so per-type flags in options
      // take effect here.
      query.AddObjectType(CreateCeafObjectType(objectType, options, definitionNames));

      return query;
    }

    /// <summary>
    /// Creates a sub-classed version of <see cref="ICeafQuery"/> with the specified search scope,
    /// query options and object type objects applied to it.
    /// </summary>
    /// <param name="scope">Search scope.</param>
    /// <param name="options">Query options.</param>
    /// <param name="objectType">Object type.</param>
    /// <param name="definitionNames">The set of definition names to limit the query to.</param>
    /// <param name="objectIds">The set of object ids to use.</param>
    /// <returns>A query instance.</returns>
    /// <seealso cref="CeafObjectType"/>
    public ICeafQuery CreateQuery(SearchScope scope, QueryOptions options, string objectType, string [] definitionNames, Guid [] objectIds)
    {
      ICeafQuery query = CreateQuery(scope, options);
      query.AddObjectType(CreateCeafObjectType(objectType, options, definitionNames, objectIds));

      return query;
    }

    /// <summary>
    /// Creates a sub-classed version of <see cref="ICeafQuery"/> with the specified search scope,
    /// query options, object type objects and their related and child object types applied to it.
    /// </summary>
    /// <param name="scope">Search scope.</param>
    /// <param name="options">Query options.</param>
    /// <param name="objectType">Object type.</param>
    /// <param name="definitionNames">The set of definition names to limit the query to.</param>
    /// <param name="objectIds">The set of object ids to use.</param>
    /// <param name="relatedObjectTypes">Additional related object types to include.</param>
    /// <param name="childObjectTypes">Additional child object types to include.</param>
    /// <returns>A query instance.</returns>
    /// <seealso cref="CeafObjectType"/>
    public ICeafQuery CreateQuery(SearchScope scope, QueryOptions options, string objectType, string [] definitionNames, Guid [] objectIds,
      ICeafRelatedObjectType[] relatedObjectTypes, ICeafChildObjectType[] childObjectTypes)
    {
      ICeafQuery query = CreateQuery(scope, options);
      query.AddObjectType(CreateCeafObjectType(objectType, options, definitionNames, objectIds, relatedObjectTypes, childObjectTypes));

      return query;
    }

    /// <summary>
    /// Creates a query from an XML string.
    /// </summary>
    /// <param name="queryXml">The XML string to use.</param>
    /// <returns>An <see cref="ICeafQuery"/> instance.</returns>
    public ICeafQuery CreateQuery(string queryXml)
    {
      return CeafQuery.Create(queryXml);
    }

    /// <summary>
    /// Creates a query from a specified XML reader.
    /// </summary>
    /// <param name="reader">The XML reader to use.</param>
    /// <returns>An <see cref="ICeafQuery"/> instance.</returns>
    public ICeafQuery CreateQuery(XmlReader reader)
    {
      return CeafQuery.Create(reader);
    }

    /// <summary>
    /// Creates an <see cref="ICeafObjectType"/> instance based on the parameters.
    /// </summary>
    /// <param name="objectType">The object type to use.</param>
    /// <param name="options">The query options that apply to this object.</param>
    /// <returns>A <see cref="ICeafObjectType"/> instance.</returns>
    public ICeafObjectType CreateCeafObjectType(string objectType, QueryOptions options)
    {
      return _createObjectType<CeafObjectType>(objectType, options);
    }

    /// <summary>
    /// Creates an <see cref="ICeafObjectType"/> instance based on the parameters.
    /// </summary>
    /// <param name="objectType">The object type to use.</param>
    /// <param name="options">The query options that apply to this object.</param>
    /// <param name="definitionNames">Definitions to filter with.</param>
    /// <returns>A <see cref="ICeafObjectType"/> instance.</returns>
    public ICeafObjectType CreateCeafObjectType(string objectType, QueryOptions options, string[] definitionNames)
    {
      return _createObjectType<CeafObjectType>(objectType, options, definitionNames);
    }

    /// <summary>
    /// Creates an <see cref="ICeafObjectType"/> instance based on the parameters.
    /// </summary>
    /// <param name="objectType">The object type to use.</param>
    /// <param name="options">The query options that apply to this object.</param>
    /// <param name="definitionNames">Definitions to filter with.</param>
    /// <param name="objectIds">Object IDs to filter with.</param>
    /// <returns>A <see cref="ICeafObjectType"/> instance.</returns>
    public ICeafObjectType CreateCeafObjectType(string objectType, QueryOptions options, string[] definitionNames,
      Guid[] objectIds)
    {
      return _createObjectType<CeafObjectType>(objectType, options, definitionNames, objectIds);
    }

    /// <summary>
    /// Creates an <see cref="ICeafRelatedObjectType"/> instance based on the parameters.
    /// </summary>
    /// <param name="objectType">The object type to use.</param>
    /// <param name="options">The query options that apply to this object.</param>
    /// <returns>A <see cref="ICeafRelatedObjectType"/> instance.</returns>
    public ICeafRelatedObjectType CreateCeafRelatedObjectType(string objectType, QueryOptions options)
    {
      return _createObjectType<CeafRelatedObjectType>(objectType, options);
    }

    /// <summary>
    /// Creates an <see cref="ICeafRelatedObjectType"/> instance based on the parameters.
    /// </summary>
    /// <param name="objectType">The object type to use.</param>
    /// <param name="options">The query options that apply to this object.</param>
    /// <param name="definitionNames">Definitions to filter with.</param>
    /// <returns>A <see cref="ICeafRelatedObjectType"/> instance.</returns>
    public ICeafRelatedObjectType CreateCeafRelatedObjectType(string objectType, QueryOptions options,
      string[] definitionNames)
    {
      return _createObjectType<CeafRelatedObjectType>(objectType, options, definitionNames);
    }

    /// <summary>
    /// Creates an <see cref="ICeafRelatedObjectType"/> instance based on the parameters.
    /// </summary>
    /// <param name="objectType">The object type to use.</param>
    /// <param name="options">The query options that apply to this object.</param>
    /// <param name="definitionNames">Definitions to filter with.</param>
    /// <param name="objectIds">Object IDs to filter with.</param>
    /// <returns>A <see cref="ICeafRelatedObjectType"/> instance.</returns>
    public ICeafRelatedObjectType CreateCeafRelatedObjectType(string objectType, QueryOptions options,
      string[] definitionNames, Guid[] objectIds)
    {
      return _createObjectType<CeafRelatedObjectType>(objectType, options, definitionNames, objectIds);
    }

    /// <summary>
    /// Creates an <see cref="ICeafChildObjectType"/> instance based on the parameters.
    /// </summary>
    /// <param name="objectType">The object type to use.</param>
    /// <param name="options">The query options that apply to this object.</param>
    /// <returns>A <see cref="ICeafChildObjectType"/> instance.</returns>
    public ICeafChildObjectType CreateCeafChildObjectType(string objectType, QueryOptions options)
    {
      return _createObjectType<CeafChildObjectType>(objectType, options);
    }

    /// <summary>
    /// Creates an <see cref="ICeafChildObjectType"/> instance based on the parameters.
    /// </summary>
    /// <param name="objectType">The object type to use.</param>
    /// <param name="options">The query options that apply to this object.</param>
    /// <param name="definitionNames">The definitions to filter with.</param>
    /// <returns>A <see cref="ICeafChildObjectType"/> instance.</returns>
    public ICeafChildObjectType CreateCeafChildObjectType(string objectType, QueryOptions options,
      string[] definitionNames)
    {
      return _createObjectType<CeafChildObjectType>(objectType, options, definitionNames);
    }

    /// <summary>
    /// Creates an <see cref="ICeafChildObjectType"/> instance based on the parameters.
    /// </summary>
    /// <param name="objectType">The object type to use.</param>
    /// <param name="options">The query options that apply to this object.</param>
    /// <param name="definitionNames">The definitions to filter with.</param>
    /// <param name="objectIds">Object IDs to filter with.</param>
    /// <returns>A <see cref="ICeafChildObjectType"/> instance.</returns>
    public ICeafChildObjectType CreateCeafChildObjectType(string objectType, QueryOptions options,
      string[] definitionNames, Guid[] objectIds)
    {
      return _createObjectType<CeafChildObjectType>(objectType, options, definitionNames, objectIds);
    }

    #region Private Static Methods

    /// <summary>
    /// Single place where the object type name is checked; every generic overload funnels through
    /// it, so an empty name is always rejected.
    /// </summary>
    private static T _createObjectType<T>(string objectType, QueryOptions options) where T : CeafObjectTypeBase, new()
    {
      if (string.IsNullOrEmpty(objectType))
      {
        throw new ArgumentNullException("objectType");
      }

      // The new() constraint lets one helper build plain, related and child object types alike.
      T objType = new T();
      objType.ObjectType = objectType;
      objType.SetOptions(options);
      return objType;
    }

    private static T _createObjectType<T>(string objectType, QueryOptions options, string[] definitionNames) 
      where T : CeafObjectTypeBase, new()
    {
      T objType = _createObjectType<T>(objectType, options);
      // A null definition array adds nothing; each name is passed on to AddDefinition as given,
      // including duplicates or nulls.
      if (definitionNames != null)
      {
        foreach (string name in definitionNames)
        {
          objType.AddDefinition(name);
        }
      }
      return objType;
    }

    private static T _createObjectType<T>(string objectType, QueryOptions options, string[] definitionNames, Guid[] objectIds) 
      where T : CeafObjectTypeBase, new()
    {
      T objType = _createObjectType<T>(objectType, options, definitionNames);
      // Null or empty id arrays are skipped, leaving the object type unfiltered by id.
      if (objectIds != null && objectIds.Length > 0)
      {
        foreach (Guid id in objectIds)
        {
          objType.AddObject(id);
        }
      }
      return objType;
    }

    #endregion

    /// <summary>
    /// Creates an <see cref="ICeafObjectType"/> instance based on the parameters.
    /// </summary>
    /// <param name="objectType">The name of the object type.</param>
    /// <param name="options">The query options to use.</param>
    /// <param name="definitionNames">The object definitions to include with the query.</param>
    /// <param name="objectIds">The objects to include with the query.</param>
    /// <param name="relatedObjectTypes">Additional related object types to include.</param>
    /// <param name="childObjectTypes">Additional child object types to include.</param>
    /// <returns>A <see cref="ICeafObjectType"/> instance.</returns>
    public ICeafObjectType CreateCeafObjectType(string objectType, QueryOptions options, string[] definitionNames, Guid[] objectIds,
      ICeafRelatedObjectType[] relatedObjectTypes, ICeafChildObjectType[] childObjectTypes)
    {
      // Definitions and ids are applied before related and child types are attached.
      ICeafObjectType objType = CreateCeafObjectType(objectType, options, definitionNames, objectIds);
      // Null entries inside either array are passed on to the Add methods as they are.
      if (relatedObjectTypes != null)
      {
        foreach (ICeafRelatedObjectType obj in relatedObjectTypes)
        {
          objType.AddRelatedObjectType(obj);
        }
      }

      if (childObjectTypes != null)
      {
        foreach (ICeafChildObjectType obj in childObjectTypes)
        {
          objType.AddChildObjectType(obj);
        }
      }

      return objType;
    }

    #region ICeafQueryLimit

    public ICeafQueryLimit CreateCeafQueryLimit(string definitionName, int maxObjects)
    {
      return new CeafQueryLimit(definitionName, maxObjects);
    }

    public ICeafQueryLimit CreateCeafQueryLimit(AuditFilterAction action, int maxObjects)
    {
      return new CeafQueryLimit(action, maxObjects);
    }

    public ICeafQueryLimit CreateCeafQueryLimit(string limitXml)
    {
      return CeafQueryLimit.Create(limitXml);
    }

    #endregion
    #region ICeafQueryFilter

    public ICeafQueryBooleanFilter CreateBooleanFilter(string fieldName, bool value)
    {
      return new CeafQueryBooleanFilter(fieldName, value);
    }

    public ICeafQueryDateFilter CreateDateFilter(string fieldName, DateTime startDate, DateTime endDate)
    {
      return new CeafQueryDateFilter(fieldName, startDate, endDate);
    }

    public ICeafQueryIntegerFilter CreateIntegerFilter(string fieldName, IntegerFilterOperator op, int value1, int? value2)
    {
      return new CeafQueryIntegerFilter(fieldName, op, value1, value2);
    }

    public ICeafQueryPickListFilter CreatePickListFilter(string fieldName, string value)
    {
      return new CeafQueryPickListFilter(fieldName, value);
    }

    public ICeafQueryRelatedObjectFilter CreateRelatedObjectFilter(string fieldName, Guid relatedObjectId)
    {
      return new CeafQueryRelatedObjectFilter(fieldName, relatedObjectId);
    }

    /// <summary>
    /// An array of more than 10 ids makes the filter's constructor throw.
    /// </summary>
    public ICeafQueryRelatedObjectFilter CreateRelatedObjectFilter(string fieldName, Guid[] relatedObjectIds)
    {
      return new CeafQueryRelatedObjectFilter(fieldName, relatedObjectIds);
    }

    public ICeafQueryStringFilter CreateStringFilter(string fieldName, StringFilterOperator op, string value)
    {
      return new CeafQueryStringFilter(fieldName, op, value);
    }

    public ICeafQueryAuditFilter CreateAuditFilter(AuditFilterAction action, DateTime startDate, DateTime endDate)
    {
      return new CeafQueryAuditFilter(action, startDate, endDate);
    }

    public ICeafQueryBooleanFilter CreateBooleanFilter(string filterXml)
    {
      return CeafQueryBooleanFilter.Create(filterXml);
    }

    public ICeafQueryDateFilter CreateDateFilter(string filterXml)
    {
      return CeafQueryDateFilter.Create(filterXml);
    }

    public ICeafQueryIntegerFilter CreateIntegerFilter(string filterXml)
    {
      return CeafQueryIntegerFilter.Create(filterXml);
    }

    public ICeafQueryPickListFilter CreatePickListFilter(string filterXml)
    {
      return CeafQueryPickListFilter.Create(filterXml);
    }

    public ICeafQueryRelatedObjectFilter CreateRelatedObjectFilter(string filterXml)
    {
      return CeafQueryRelatedObjectFilter.Create(filterXml);
    }

    public ICeafQueryStringFilter CreateStringFilter(string filterXml)
    {
      return CeafQueryStringFilter.Create(filterXml);
    }

    public ICeafQueryAuditFilter CreateAuditFilter(string filterXml)
    {
      return CeafQueryAuditFilter.Create(filterXml);
    }

    #endregion
  }
}
