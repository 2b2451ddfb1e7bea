using Garletor.Enterprise.Api;

namespace Garletor.Enterprise.Entities.Instance
{
    /// <summary>
    /// Names of the custom data XML that the entities keep in their custom properties.
    /// </summary>
    internal static class CeafCustomData
    {
        public const string CeafXmlNsPrefix = CeafCustomDataXsd.NamespacePrefix;
        public const string CeafXmlNsUri = CeafCustomDataXsd.NamespaceUri;
        public const string CeafPermissionObjectTypeElement = CeafCustomDataXsd.Elements.ObjectType;
    }

    /// <summary>
    /// Identifiers of the entities' XML.
    /// </summary>
    internal static class CeafEntityIdentifiers
    {
        public const string Namespace = CeafCustomDataXsd.NamespaceUri;
    }
}
