/*
 * Collects string keys for LDAP server objects: an object type name, two import permission names
 * and the field names for server, credential, search and mapping settings.
 */
namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// LDAP object contract.
    /// </summary>
    public static class CeafLdapServerConstants
    {
        /// <summary>
        /// The object type for Ceaf ldap serving objects.
        /// </summary>
        public const string CeafObjectType = "ldap";

        public static class ImportPermissions
        {
            /// <summary>
            /// Unlike the other values, these are static fields, not constants, so code can
            /// reassign them at run time and they cannot appear in attribute arguments or switch
            /// case labels.
            /// </summary>
            public static string ImportLdapGroup = "importGroup";
            public static string ImportLdapUsers = "importUser";
        }

        public static class FieldNames
        {
            /// <summary>
            /// Constant values are copied into calling assemblies at compile time, so changing one
            /// needs those callers rebuilt.
            /// </summary>
            public const string Server = @"ldapServer";
            public const string Domain = @"ldapDomain";
            public const string Username = @"ldapUsername";
            public const string Password = @"ldapPassword";
            public const string OU = @"ldapOU";
            public const string GroupFilter = @"ldapGroupFilter";
            public const string UserFilter = @"ldapUserFilter";
            public const string UserFieldName = @"ldapUserFieldName";
            public const string GroupMember = @"ldapGroupMember";
            public const string DN = @"ldapDN";
            public const string AuthType = @"ldapAuthType";
            public const string SearchScope = @"ldapSearchScope";
            public const string UserFieldMap = @"ldapUserFieldMap";
            public const string GroupFieldMap = @"ldapGroupFieldMap";

        }
    }
}
