using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// Constants for the ceaf organization type.
    /// </summary>
    public static class CeafOrganizationConstants
    {
        /// <summary>
        /// The Ceaf object type string for this type.
        /// </summary>
        public const string CeafObjectType = "org";

        /// <summary>
        /// Holds field name constants for the fields in the database for this type.
        /// </summary>
        public static class FieldNames
        {
            /// <summary>
            /// The name of the ldap server field in the database.
            /// </summary>
            public const string LdapServer = "orgLdapConfig";

            /// <summary>
            /// The name of the archive time span field in the database.
            /// </summary>
            public const string ArchiveTimeSpan = "orgArchiveTimeSpan";

            /// <summary>
            /// The name of the archive work area field in the database.
            /// </summary>
            public const string ArchiveWorkArea = "orgArchiveWorkArea";

            /// <summary>
            /// The name of the archive object type field in the database.
            /// </summary>
            public const string ArchiveObjectTypes = "orgArchiveObjectTypes";

            /// <summary>
            /// The name of the object type statistics field in the database.
            /// </summary>
            public const string ObjectTypeStats = "orgObjTypeStats";

            /// <summary>
            /// The name of the allow anonymous field in the database.
            /// </summary>
            public const string AllowAnonymous = "orgAllowAnon";
        }
    }
}
