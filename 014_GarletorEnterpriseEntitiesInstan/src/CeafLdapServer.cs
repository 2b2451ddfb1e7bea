using System;
using System.DirectoryServices.Protocols;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.ObjectModel;

namespace Garletor.Enterprise.Entities.Instance
{

    ///<summary>
    /// Represents a ceaf:ldap object.
    ///</summary>
    public class CeafLdapServer : CeafEntityBase, ICeafLdapServer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CeafLdapServer"/> class.
        /// </summary>
        public CeafLdapServer()
            : base("ldap")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafLdapServer"/> class.
        /// </summary>
        /// <param name="uniqueId">The unique id.</param>
        public CeafLdapServer(Guid uniqueId)
            : base("ldap", uniqueId)
        {
        }

        /// <summary>
        /// Gets or sets the DN.
        /// </summary>
        /// <value>The DN.</value>
        public string DN
        {
            get
            {
                return GetString("ldapDN");
            }
            set
            {
                SetProperty("ldapDN", value);
            }
        }

        /// <summary>
        /// Gets or sets the server.
        /// </summary>
        /// <value>The server.</value>
        public string Server
        {
            get
            {
                return GetString("ldapServer");
            }
            set
            {
                SetProperty("ldapServer", value);
            }
        }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>The domain.</value>
        public string Domain
        {
            get
            {
                return GetString("ldapDomain");
            }
            set
            {
                SetProperty("ldapDomain", value);
            }
        }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        public string Username
        {
            get
            {
                return GetString("ldapUsername");
            }
            set
            {
                SetProperty("ldapUsername", value);
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password
        {
            get
            {
                return GetString("ldapPassword");
            }
            set
            {
                SetProperty("ldapPassword", value);
            }
        }

        /// <summary>
        /// Gets or sets the base DN.
        /// </summary>
        /// <value>The base DN.</value>
        public string BaseDN
        {
            get
            {
                // The stored key is ldapOU, not a DN-named key. Keep the key when renaming the
                // property, or the value no longer round-trips.
                return GetString("ldapOU");
            }
            set
            {
                SetProperty("ldapOU", value);
            }
        }

        /// <summary>
        /// Gets or sets the group filter.
        /// </summary>
        /// <value>The group filter.</value>
        public string GroupFilter
        {
            get
            {
                return GetString("ldapGroupFilter");
            }
            set
            {
                SetProperty("ldapGroupFilter", value);
            }
        }

        /// <summary>
        /// Gets or sets the user filter.
        /// </summary>
        /// <value>The user filter.</value>
        public string UserFilter
        {
            get
            {
                return GetString("ldapUserFilter");
            }
            set
            {
                SetProperty("ldapUserFilter", value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the user field.
        /// </summary>
        /// <value>The name of the user field.</value>
        public string UserFieldName
        {
            get
            {
                return GetString("ldapUserFieldName");
            }
            set
            {
                SetProperty("ldapUserFieldName", value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the group member field.
        /// </summary>
        /// <value>The name of the group member field.</value>
        public string GroupMemberFieldName
        {
            get
            {
                // The key has no FieldName suffix, unlike ldapUserFieldName.
                return GetString("ldapGroupMember");
            }
            set
            {
                SetProperty("ldapGroupMember", value);
            }
        }

        /// <summary>
        /// Gets or sets the type of the authentication.
        /// </summary>
        /// <value>The type of the authentication.</value>
        public AuthType AuthenticationType
        {
            get
            {
                // Enum.Parse ignores case, so a stored "subtree" or "SUBTREE" still maps to a
                // member. A missing picklist value throws ArgumentNullException, and a name that
                // is not an AuthType member throws ArgumentException.
                return (AuthType)Enum.Parse(typeof(AuthType), GetPickListValue("ldapAuthType"), true);
            }
            set
            {
                // Stores the member name rather than the number, so the getter can parse it back.
                // Enum.GetName returns null for a value that is not a single defined member.
                SetPickListValue("ldapAuthType", Enum.GetName(typeof(AuthType), value));
            }
        }

        /// <summary>
        /// Gets or sets the type of the search scope.
        /// </summary>
        /// <value>The type of the search scope.</value>
        public SearchScope SearchScope
        {
            get
            {
                // Same parsing rules as AuthenticationType: the match ignores case, and a null or
                // unknown name throws.
                return (SearchScope)Enum.Parse(typeof(SearchScope), GetPickListValue("ldapSearchScope"), true);
            }
            set
            {
                // Writes the member name, for example "Subtree", which the getter above parses
                // back.
                SetPickListValue("ldapSearchScope", Enum.GetName(typeof(SearchScope), value));
            }
        }

        /// <summary>
        /// Gets the group field map.
        /// </summary>
        /// <value>The group field map.</value>
        public ICeafGroupFieldMap GroupFieldMap
        {
            get
            {
                return GetRelatedObject<ICeafGroupFieldMap>("ldapGroupFieldMap");
            }
            set
            {
                // The value must also be an ICeafObjectProxy, or the cast throws
                // InvalidCastException. A null value passes the cast unchanged.
                AddRelatedObject("ldapGroupFieldMap", (ICeafObjectProxy)value);
            }
        }

        /// <summary>
        /// Gets the user field map.
        /// </summary>
        /// <value>The user field map.</value>
        public ICeafUserFieldMap UserFieldMap
        {
            get
            {
                return GetRelatedObject<ICeafUserFieldMap>("ldapUserFieldMap");
            }
            set
            {
                // Same rule as GroupFieldMap: the value must also be an ICeafObjectProxy.
                AddRelatedObject("ldapUserFieldMap", (ICeafObjectProxy)value);
            }
        }
    }
}
