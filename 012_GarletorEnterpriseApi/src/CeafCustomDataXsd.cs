/*
 * Holds the XML names of the custom-data schema: a namespace URI with its prefix, plus attribute
 * and element local names in nested classes. Picklist and PicklistOption read and write their XML
 * through these constants, so changing a value here changes both what they emit and what they
 * accept.
 */
namespace Garletor.Enterprise.Api
{
    public static class CeafCustomDataXsd
    {
        public const string NamespaceUri = "http://schemas.vendor.example/2008/CeafCustomData";
        /// <summary>
        /// Prefix passed to XmlWriter.WriteStartElement; readers match on NamespaceUri, so a
        /// document that binds another prefix to the same URI still parses.
        /// </summary>
        public const string NamespacePrefix = "ceaf";
        

        public static class Attributes
        {
            public const string Allow = "allow";
            public const string Array = "array";
            public const string Count = "count";
            /// <summary>
            /// PicklistOption writes "1" for a default option, but when reading it treats any
            /// non-empty value of this attribute as true; Selected works the same way.
            /// </summary>
            public const string Default = "default";
            public const string LocalTextId = "ltid";
            public const string Identifier = "identifier";
            public const string Name = "name";
            public const string PermissionId = "pid";
            public const string Type = "type";
            public const string Salt = "salt";
            public const string Selected = "selected";
            public const string HashedPassword = "passwordHash";
            public const string Value = "value";
            public const string XmlSerializable = "xmlSerializable";
        }

        public static class Elements
        {
            public const string Dependent = "Dependent";
            public const string ObjectTypeStatistics = "ObjTypeStats";
            public const string ObjectType = "ObjectType";
            public const string Option = "Option";
            public const string Parameters = "Params";
            public const string Parameter = "Param";
            public const string ParameterDefinitions = "ParamDefs";
            public const string ParameterDefinition = "ParamDef";
            public const string Permissions = "Permissions";
            public const string Permission = "Permission";
            public const string Picklist = "Picklist";
            public const string User = "User";
        }

    }
}
