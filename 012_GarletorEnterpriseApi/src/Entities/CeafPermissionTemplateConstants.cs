using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// Constants for the ceaf permission template type.
    /// </summary>
    public static class CeafPermissionTemplateConstants
    {
        /// <summary>
        /// The Ceaf object type string for this type.
        /// </summary>
        public const string CeafObjectType = "pt";

        /// <summary>
        /// Holds field name constants for the fields in the database for this type.
        /// </summary>
        public static class FieldNames
        {
            /// <summary>
            /// The field name of the permissions.
            /// </summary>
            public const string Permissions = "ptPermissions";
        }
    }
}
