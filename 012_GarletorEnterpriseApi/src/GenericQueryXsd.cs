/*
 * Names used in the query XML under prefix cq: attributes, elements and fixed attribute values.
 * Several local names (guid, orgId, parentId, defName, count) also appear in GenericObjectXsd, and
 * only the two namespace URIs keep them apart.
 */
namespace Garletor.Enterprise.Api
{
    public static class GenericQueryXsd
    {
        #region Namespace
        public const string NamespaceUri = "http://schemas.vendor.example/2008/CeafQuery";
        public const string NamespacePrefix = "cq";
        #endregion

        #region XML Attributes
        public static class Attributes
        {            
            public const string Action = "action";
            public const string UniqueId = "guid";
            public const string SearchScope = "searchScope";
            public const string Count = "count";
            public const string Direction = "dir";
            public const string Name = "name";
            public const string Type = "type";
            /// <summary>
            /// IncludeValidation through IncludeTimestamps share their names with QueryOptions
            /// flags; QueryOptions has more flags than there are attributes here, IncludeDeleted
            /// for example.
            /// </summary>
            public const string IncludeValidation = "includeValidation";
            public const string IncludeTags = "includeTags";
            public const string IncludeAuditing = "includeAuditing";
            public const string ExcludeObjects = "excludeObjects";
            public const string IncludeDefinitions = "includeDefinitions";
            public const string ExcludeRelatedObjects = "excludeRelatedObjects";
            public const string IncludeParentData = "includeParentData";
            public const string IncludeUnassociatedRelatedObjects = "includeUnassociatedRelatedObjects";
            public const string IncludeTimestamps = "includeTimestamps";
            public const string CaseSensitive = "caseSensitive";
            public const string DefinitionName = "defName";
            public const string MaxNoOfObjects = "max";
            public const string MinValue = "minValue";
            public const string MaxValue = "maxValue";
            public const string Operator = "operator";
            public const string Value = "value";
            public const string Value1 = "value1";
            public const string Value2 = "value2";
            public const string ParentId = "parentId";
            public const string OrganizationId = "orgId";
        }
        #endregion

        #region XML Elements
        public static class Elements
        {            
            /// <summary>
            /// Root is Query, unlike the Data root of the object and deployment schemas.
            /// </summary>
            public const string Root = "Query";
            public const string Object = "obj";
            /// <summary>
            /// In queries an object type is an element named objType, the same string the object
            /// data uses as an attribute.
            /// </summary>
            public const string ObjectType = "objType";
            public const string Definition = "def";            
            public const string Limit = "limit";
            public const string RelatedObjectType = "relObjType";
            public const string ChildObjectType = "childObjType";
            public const string StringFilter = "stringFilter";
            public const string DateFilter = "dateFilter";
            public const string RelatedObjectFilter = "relatedObjectFilter";
            public const string PickListFilter = "picklistFilter";
            public const string BooleanFilter = "bitFilter";
            public const string IntegerFilter = "integerFilter";
            public const string AuditFilter = "auditFilter";
            /// <summary>
            /// Same string as the UniqueId attribute above, so guid can occur both as an element
            /// and as an attribute of a query.
            /// </summary>
            public const string UniqueId = "guid";
        }
        #endregion

        #region XML Attribute Values
        public static class Values
        {
            /// <summary>
            /// These four strings equal the names of the first four SearchScope members, which have
            /// no aliases, so SearchScope.ToString() yields them; the other members have no value
            /// here.
            /// </summary>
            public const string CurrentNode = "CurrentNode";
            public const string CurrentBranch = "CurrentBranch";
            public const string CurrentOrganization = "CurrentOrganization";
            public const string AvailableOrganizations = "AvailableOrganizations";
        }
        #endregion
    }
}
