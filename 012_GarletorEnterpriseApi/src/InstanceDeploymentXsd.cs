/*
 * Names for the deployment XML under prefix cfg. Here the URI constant is spelled NamespaceURI,
 * unlike NamespaceUri in the other schema classes.
 */
namespace Garletor.Enterprise.Api
{
    public static class InstanceDeploymentXsd
    {
        public const string NamespaceURI = "http://schemas.vendor.example/2008/CeafDeployment";
        public const string NamespacePrefix = "cfg";

        #region XML Attributes
        public static class Attributes
        {            
            public const string DefaultValue = "defValue";
            public const string Output = "output";
            public const string Attribute = "attribute";            
            public const string TempId = "tempId";
            public const string TempIdRef = "tempIdRef";
        }
        #endregion

        #region XML Elements
        public static class Elements
        {            
            /// <summary>
            /// Root local name Data is the same as in GenericObjectXsd; only the namespace
            /// distinguishes a deployment document from an object data document.
            /// </summary>
            public const string Root = "Data";
            public const string DataSection = "DataSection";
            public const string ObjectTypeDef = "ObjectTypeDef";
            public const string LookUp = "LookUp";
        }
        #endregion
    }
}
