using System.DirectoryServices.Protocols;
using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// A specialized interface for a Ceaf LDAP server object.
    /// </summary>
    public interface ICeafLdapServer : ICeafEntityBase
    {
        /// <summary>
        /// Gets or sets the server.
        /// </summary>
        string Server { get; set; }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        string Domain { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Gets or sets the based dn.
        /// </summary>
        string BaseDN { get; set; }

        /// <summary>
        /// Gets or sets the group filter.
        /// </summary>
        string GroupFilter { get; set; }

        /// <summary>
        /// Gets or sets the user filter.
        /// </summary>
        string UserFilter { get; set; }

        /// <summary>
        /// Gets or sets the user field name in the LDAP server.
        /// </summary>
        string UserFieldName { get; set; }

        /// <summary>
        /// Gets or sets the group member field name in
        /// the LDAP server that is used to check what
        /// groups a user belongs to.
        /// </summary>
        string GroupMemberFieldName { get; set; }

        /// <summary>
        /// Gets or sets the dn.
        /// </summary>
        string DN { get; set; }

        /// <summary>
        /// Gets or sets the authentication type.
        /// </summary>
        AuthType AuthenticationType { get; set; }

        /// <summary>
        /// Gets or sets the search scope.
        /// </summary>
        System.DirectoryServices.Protocols.SearchScope SearchScope { get; set; }

        /// <summary>
        /// Gets or sets the ldap server user field map.
        /// </summary>
        /// <remarks> Overrides the system
        /// defined user field map for this specific
        /// ldap server.
        /// </remarks>
        ICeafUserFieldMap UserFieldMap { get; set; }

        /// <summary>
        /// Gets or sets the ldap server group field map.
        /// </summary>
        /// <remarks> Overrides the system
        /// defined group field map for this specific
        /// ldap server.
        /// </remarks>
        ICeafGroupFieldMap GroupFieldMap { get; set; }
    }
}
