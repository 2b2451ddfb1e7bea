using Garletor.Enterprise.Api.Entities;

using System.DirectoryServices.Protocols;

using BelroTec.Api.Data;

using Garletor.Enterprise.Api.Connection;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Defines the settings of a directory server.
    /// </summary>
    public interface IDirectoryServer : IBusinessObjectProxy<ICeafLdapServer>
    {
        /// <summary>
        /// Connection and search settings for the directory server. AuthenticationType and
        /// SearchScope use the System.DirectoryServices.Protocols types.
        /// </summary>
        string Server { get; set; }
        string Domain { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        string BaseDN { get; set; }
        string GroupFilter { get; set; }
        string UserFilter { get; set; }
        string UserFieldName { get; set; }
        string GroupMemberFieldName { get; set; }
        string DN { get; set; }
        AuthType AuthenticationType { get; set; }
        /// <summary>
        /// Fully qualified because the Garletor.Enterprise.Api.SearchScope enum has the same name.
        /// </summary>
        System.DirectoryServices.Protocols.SearchScope SearchScope { get; set; }
        IUserFieldMap UserFieldMap { get; set; }
        IGroupFieldMap GroupFieldMap { get; set; }
    }
}
