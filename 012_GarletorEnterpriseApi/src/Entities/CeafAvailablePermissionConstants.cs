using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// Holds constants for the ceaf available permission type.
    /// </summary>
    public static class CeafAvailablePermissionConstants
    {
        /// <summary>
        /// The Ceaf object type string for this type.
        /// </summary>
        public const string CeafObjectType = "ap";

        /// <summary>
        /// Holds field name constants for the fields in the database for this type.
        /// </summary>
        public static class FieldNames
        {
            /// <summary>
            /// The field name of the permissions based on a character based list.
            /// </summary>
            public const string Permissions = "apPermissions";
        }
    }
}
