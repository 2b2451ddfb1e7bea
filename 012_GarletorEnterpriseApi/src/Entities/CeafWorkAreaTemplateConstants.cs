using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// Holds constants for the ceaf work area template type.
    /// </summary>
    public static class CeafWorkAreaTemplateConstants
    {
        /// <summary>
        /// The Ceaf object type string for this type.
        /// </summary>
        public const string CeafObjectType = "wat";

        /// <summary>
        /// Holds field name constants for the fields in the database for this type.
        /// </summary>
        public static class FieldNames
        {
            /// <summary>
            /// The name of the dynamic folders field in the database.
            /// </summary>
            public const string PropertyDynamicFolders = "watDynamicFolders";
        }
    }
}
