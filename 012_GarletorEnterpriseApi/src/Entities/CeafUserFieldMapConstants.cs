using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// Constants for the ceaf user field map type.
    /// </summary>
    public static class CeafUserFieldMapConstants
    {
        /// <summary>
        /// The Ceaf object type string for this type.
        /// </summary>
        public const string CeafObjectType = "ufm";

        /// <summary>
        /// Holds field name constants for the fields in the database for this type.
        /// </summary>
        public static class FieldNames
        {
            /// <summary>
            /// The name of the ldap guid field in the database.
            /// </summary>
            public const string LdapGuidField = "ufm_guid";

            /// <summary>
            /// The name of the ldap name field in the database.
            /// </summary>
            public const string LdapNameField = "ufm_objName";

            /// <summary>
            /// The name of the ldap description field in the database.
            /// </summary>
            public const string LdapDescriptionField = "ufm_objDesc";

            /// <summary>
            /// The name of the ldap username field in the database.
            /// </summary>
            public const string LdapUserNameField = "ufm_usrUsername";

            /// <summary>
            /// The name of the ldap e-mail address field in the database.
            /// </summary>
            public const string LdapEmailField = "ufm_usrEmail";
        }
    }
}
