using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// Constants for the ceaf user type.
    /// </summary>
    public static class CeafUserConstants
    {
        /// <summary>
        /// The Ceaf object type string for this type.
        /// </summary>
        public const string CeafObjectType = "usr";

        /// <summary>
        /// Holds field name constants for the fields in the database for this type.
        /// </summary>
        public static class FieldNames
        {
            /// <summary>
            /// The username key name.
            /// </summary>
            public const string Username = "usrUsername";

            /// <summary>
            /// The password key name.
            /// </summary>
            public const string Password = "usrPassword";

            /// <summary>
            /// The locale key name.
            /// </summary>
            public const string Locale = "usrLocale";

            /// <summary>
            /// The e-mail key name.
            /// </summary>
            public const string Email = "usrEmail";

            /// <summary>
            /// The password expiry date key name.
            /// </summary>
            public const string PasswordExpiryDate = "usrPasswordExpires";

            /// <summary>
            /// The account enabled key name.
            /// </summary>
            public const string AccountEnabled = "usrEnabled";

            /// <summary>
            /// Name of field which holds the DN of a active directory user.
            /// </summary>
            public const string LdapDN = "usrLdapDN";
        }
    }
}
