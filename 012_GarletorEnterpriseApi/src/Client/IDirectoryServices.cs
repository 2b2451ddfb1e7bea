using BelroTec.Api.DataContract.Ldap;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Provides an interface for managing ldap directory information.
    /// </summary>
    public interface IDirectoryServices
    {
        /// <summary>
        /// Field maps and servers are exposed as typed object sets.
        /// </summary>
        IUserFieldMaps UserFieldMaps { get; }
        IGroupFieldMaps GroupFieldMaps { get; }
        IDirectoryServers DirectoryServers { get; }

        /// <summary>
        /// Gets a list of all groups and their lookup values
        /// </summary>
        /// <returns><see cref="LdapResultsEntity"/> containing all groups from the LDAP server</returns>
        LdapResultsEntity GetLdapGroups();

        /// <summary>
        /// Gets a list of all users and their lookup values.
        /// </summary>
        /// <returns>a <see cref="LdapResultsEntity"/> containing all users from a LDAP server.</returns>
        LdapResultsEntity GetLdapUsers();

        /// <summary>
        /// Performs a search for groups from the ldap directory.
        /// </summary>
        /// <param name="searchText">The test which should be searched for.</param>
        /// <returns>A <see cref="LdapResultsEntity"/> containing the results of the search.</returns>
        LdapResultsEntity FindLdapGroups(string searchText);

        /// <summary>
        /// Performs a search for users from the ldap directory.
        /// </summary>
        /// <param name="searchText">The text which should be searched for.</param>
        /// <returns>A <see cref="LdapResultsEntity"/> containing the results of the search.</returns>
        LdapResultsEntity FindLdapUsers(string searchText);

        /// <summary>
        /// Obtains the set of members which comprise the specified principal identified by its distinguished name parameter.
        /// </summary>
        /// <param name="groupDN">The distinguished name of the principal of which members should be queried.</param>
        /// <returns>A <see cref="LdapResultsEntity"/> containing the results of the search.</returns>
        LdapResultsEntity GetLdapGroupMembers(string groupDN);

        /// <summary>
        /// Imports a set of users based on the distinguished names of the users to create.
        /// </summary>
        /// <param name="userDNs">An array containing distinguished names of users to import into the database.</param>
        void ImportLdapUsers(string[] userDNs);

        /// <summary>
        /// Imports a group based on its distinguished name and the distinguished names of its constituent group members.
        /// </summary>
        /// <param name="groupDN">The distinguished name of the group to import.</param>
        /// <param name="groupMemberDNs">The distinguished names of the group members.</param>
        void ImportLdapGroup(string groupDN, string[] groupMemberDNs);
    }
}
