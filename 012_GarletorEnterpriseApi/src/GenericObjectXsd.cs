/*
 * Names used in the object data XML: a namespace with prefix cd, attribute local names, one
 * attribute value and element local names. GenericObjectXpath hard-codes several of the same
 * strings (Data, Object, Definition, objType, defName, guid, id), so a change here must be matched
 * there.
 */
namespace Garletor.Enterprise.Api
{
    public static class GenericObjectXsd
    {
        #region Namespace
        public const string NamespaceUri = "http://schemas.vendor.example/2008/CeafData";
        /// <summary>
        /// This is the same prefix that every GenericObjectXpath expression uses.
        /// </summary>
        public const string NamespacePrefix = "cd";
        #endregion

        #region XML Attributes
        public static class Attributes
        {            
            public const string Action = "action";
            public const string Array = "array";
            public const string Count = "count";
            public const string CurrentUser = "currentUser";
            public const string Date = "date";
            public const string Default = "default";
            /// <summary>
            /// Appears in the XPath templates both on an object's child nodes and on Definition
            /// elements.
            /// </summary>
            public const string DefinitionName = "defName";
            public const string DefinitionType = "defType";
            public const string Empty = "empty";
            public const string Id = "id";
            public const string Locale = "locale";
            public const string Localizable = "localizable";
            public const string LocalTextId = "ltid";
            public const string Message = "message";
            public const string UniqueId = "guid";
            public const string Key = "key";
            public const string Limit = "limit";
            public const string NetType = "netType";
            public const string New = "new";            
            /// <summary>
            /// In the XPath templates, the value 'mdf' of this attribute marks metadata definition
            /// objects.
            /// </summary>
            public const string ObjectType = "objType";
            public const string Order = "order";
            public const string OrganizationId = "orgId";
            public const string OrganizationUniqueId = "orgGuid";
            public const string ParentId = "parentId";
            public const string ParentUniqueId = "parentGuid";
            public const string PermissionId = "pid";
            public const string Pending = "pending";
            public const string Private = "private";
            public const string ReadOnly = "readonly";
            public const string RelatedObjectId = "rId";
            public const string RelatedObjectUniqueId = "rGuid";
            public const string Required = "required";
            public const string Static = "static";
            public const string System = "system";
            public const string Timestamp = "timestamp";
            public const string Total = "total";
            public const string Type = "type";
            public const string UserId = "userId";
            public const string Value = "value";
            public const string ValidationId = "vid";
            public const string RegularExpression = "regex";
            public const string FunctionName = "fn";
            /// <summary>
            /// ParamValue and ParamOrder hold the same strings as Value and Order, so these
            /// constants cannot be told apart by their values.
            /// </summary>
            public const string ParamName = "name";
            public const string ParamValue = "value";
            public const string ParamOrder = "order";

            public static class Values
            {
                /// <summary>
                /// A string constant, so an == comparison matches attribute text that is exactly
                /// "1"; spellings such as "true" would not equal it.
                /// </summary>
                public const string IsEmpty = "1";
            }
        }
        #endregion

        #region XML Elements
        public static class Elements
        {            
            /// <summary>
            /// Root and Object form the /cd:Data/cd:Object path that begins every
            /// GenericObjectXpath template.
            /// </summary>
            public const string Root = "Data";
            public const string Info = "Info";
            public const string Object = "Object";
            public const string Definition = "Definition";
            public const string ObjectType = "ObjectType";
            public const string RelatedObjectType = "RelatedObjectType";
            public const string String = "String";
            /// <summary>
            /// The Boolean element is named Bit, which matches the MetadataDefinitionType alias Bit
            /// for Boolean.
            /// </summary>
            public const string Boolean = "Bit";
            public const string Integer = "Integer";
            public const string Decimal = "Decimal";
            public const string Date = "Date";
            public const string Cost = "Cost";            
            public const string PickList = "PickList";
            public const string PickListOption = "PickListOption";
            public const string RelatedObject = "RelatedObject";
            public const string Custom = "Custom";
            public const string Validation = "Validation";
            /// <summary>
            /// The local name Param is also CeafCustomDataXsd.Elements.Parameter; only the
            /// namespace tells the two apart.
            /// </summary>
            public const string ValidationParameter = "Param";
            public const string Tag = "Tag";            
            public const string Audit = "Audit";
        }
        #endregion
    }
}
