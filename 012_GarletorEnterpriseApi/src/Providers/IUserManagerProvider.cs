/*
 * An object provider for user accounts: password change and reset, enabling and disabling
 * accounts, self-registration, permission lookup, and LDAP directory search and import.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using BelroTec.Api.DataContract.Ldap;
    using Garletor.Enterprise.Api.Entities;
    using System;
    using System.Xml.XPath;

    public interface IUserManagerProvider : IObjectProvider, IInstanceProvider, IMessageProvider, IProviderBase<Garletor.Enterprise.Api.Services.IMessageService>, IDisposable
    {
        void ChangePassword(String userName, String oldPassword, String newPassword);

        void DisableUserAccounts(ICeafUser[] users);

        void EnableUserAccounts(ICeafUser[] users);

        /// <summary>
        /// Directory lookups come in pairs, an IXPathNavigable form with an Xml suffix and an
        /// LdapResultsEntity form, each scoped by organization id.
        /// </summary>
        IXPathNavigable FindLdapGroupsXml(Guid organizationId, string searchText);

        LdapResultsEntity FindLdapGroups(Guid organizationId, string searchText);

        IXPathNavigable FindLdapUsersXml(Guid organizationId, string searchText);

        LdapResultsEntity FindLdapUsers(Guid organizationId, string searchText);

        GroupToken[] GetSelfRegistrationGroups(String instance);

        string GetUserPermissions(Guid userId);

        /// <summary>
        /// The one-argument form has no refreshCache flag. Both forms return permissions as a
        /// string.
        /// </summary>
        string GetUserPermissions(Guid userId, bool refreshCache);

        IXPathNavigable GetLdapGroupMembersXml(Guid organizationId, string groupDN);

        LdapResultsEntity GetLdapGroupMembers(Guid organizationId, string groupDN);
                        
        /// <summary>
        /// Imports take distinguished names as strings: either a group DN with its member DNs, or a
        /// list of user DNs.
        /// </summary>
        void ImportLdapGroup(Guid organizationId, string groupDN, string[] groupMemberDNs);

        void ImportLdapUsers(Guid organizationId, string[] userDNs);

        bool IsUsernameInUse(string userName);

        IXPathNavigable GetLdapGroupsXml(Guid organizationId);

        LdapResultsEntity GetLdapGroups(Guid organizationId);

        IXPathNavigable GetLdapUsersXml(Guid organizationId);

        LdapResultsEntity GetLdapUsers(Guid organizationId);

        /// <summary>
        /// Marked Obsolete, so calls compile with a warning.
        /// </summary>
        [Obsolete]
        void FlagPasswordForReset(ICeafUser[] users);

        /// <summary>
        /// Registration and forgotten-password reset both take an instance name, and
        /// GetSelfRegistrationGroups returns GroupToken values for an instance.
        /// </summary>
        void RegisterUser(String instance, ICeafUser user, System.Guid groupId);

        string ResetForgottenPassword(String instance, string userName, string emailAddress);
    }
}
