/*
 * Handles user and account administration: permissions, password changes, self-registration,
 * enabling or disabling accounts, object-type definition queries, and browsing and importing LDAP
 * users and groups. Each operation sends a named request through the inherited Query or Execute
 * call. The reply body is read into an XML string, an XPathDocument, a bool, an object collection,
 * or an LdapResultsEntity, depending on the method. The LDAP lookups come in pairs that send the
 * same request; one pair member returns raw XML and the other returns an LdapResultsEntity.
 * Account enabling and disabling change the given user objects and store them with the inherited
 * Save.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.ServiceModel.Channels;
using BelroTec.Security;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.DataContract.Instance;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Api.Services;
using Garletor.Enterprise.Messaging;
using BelroTec.Api.DataContract.Ldap;

namespace Garletor.Enterprise.Providers
{
	public class UserManagerProvider : ObjectProvider, IUserManagerProvider
	{
		public string GetUserPermissions(Guid userId)
		{
			// Uses any cached permissions; pass refreshCache true to request fresh ones.
			return GetUserPermissions(userId, false);
		}

		public string GetUserPermissions(Guid userId, bool refreshCache)
		{
			PermissionRequest permissionRequest = new PermissionRequest(userId);
			permissionRequest.RefreshCache = refreshCache;

			Message message = Query("getinstanceuserpermissions", null, null, permissionRequest);
			XmlDocument doc = new XmlDocument();
			// The body is loaded into a full XmlDocument only to return it as a string through
			// OuterXml.
			doc.Load(message.GetReaderAtBodyContents());
			return doc.OuterXml;
		}

		public void ChangePassword(string userName, string oldPassword, string newPassword)
		{
			if (string.IsNullOrEmpty(userName))
			{
				throw new ArgumentNullException("userName");
			}
			
			if (string.IsNullOrEmpty(oldPassword))
			{
				throw new ArgumentNullException("oldPassword");
			}
			
			if (string.IsNullOrEmpty(newPassword))
			{
				throw new ArgumentNullException("newPassword");
			}

			// A new random salt is made for each change. Only the salted hash of the new password
			// and the salt leave this method, so the plain new password is never put in the
			// request.
			int salt = Password.CreateRandomSalt();
			Password pass = new Password(newPassword, salt);
									
			Api.DataContract.Instance.PasswordChange passwordChange = new Api.DataContract.Instance.PasswordChange();
			passwordChange.Username = userName;
			// The old password is sent as given.
			passwordChange.OldPassword = oldPassword;
			passwordChange.PasswordHash = pass.ComputeSaltedHash();
			passwordChange.Salt = salt;

			// The reply is ignored; a rejected change can only surface as an exception from Query.
			Query("ceaf:changepwd", null, null, passwordChange);
		}

		public bool IsUsernameInUse(string userName)
		{
			if (string.IsNullOrEmpty(userName))
			{
				throw new ArgumentNullException("userName");
			}

			Message message = Query("isusernameinuse", null, null, userName);
			// The reply body is deserialized directly as a bool.
			return message.GetBody<bool>();
		}

		public GroupToken[] GetSelfRegistrationGroups(string instance)
		{
			if (string.IsNullOrEmpty(instance))
			{
				throw new ArgumentNullException("instance");
			}

			List<GroupToken> result = new List<GroupToken>();

			Message message = Query("ceaf:getselfreggroups", null, null, instance);

			ICeafObjectCollection collection = CeafObjectModelManager.CreateCeafObjectCollection();
			collection.ReadXml(message.GetReaderAtBodyContents());

			// Only objects of the Group type are mapped into tokens; a reply with no groups yields
			// an empty array, not null.
			ICeafGroup[] groups = collection.GetObjects<ICeafGroup>(CeafObjectTypeName.Group);
			foreach (ICeafGroup group in groups)
			{
				result.Add(new GroupToken() { Name = group.Name, Id = group.UniqueId, OrganizationId = group.OrganizationGuid });
			}

			return result.ToArray();
		}

		public void RegisterUser(string instance, ICeafUser user, Guid groupId)
		{
			if (string.IsNullOrEmpty(instance))
			{
				throw new ArgumentNullException("instance");
			}

			if (user == null)
			{
				throw new ArgumentNullException("user");
			}

			// Guid.Empty counts as a missing group, so it gets the same ArgumentNullException as a
			// null argument.
			if (Guid.Empty.Equals(groupId))
			{
				throw new ArgumentNullException("groupId");
			}

			UserRegistrationData userReg = new UserRegistrationData
			{
				Instance = instance,
				GroupId = groupId,
				UserXml = user.ToXml()
			};

			try
			{
				Execute("ceaf:reguser", null, null, userReg);
			}
			catch (System.ServiceModel.FaultException<PlatformServiceFault> fault)
			{
				// Only the service fault code "db_username_in_use" becomes
				// GarletorUserExistsException, with the fault kept as the inner exception. Every
				// other fault is rethrown unchanged with its stack trace.
				if (fault.Code.Name == "db_username_in_use")
				{
					throw new GarletorUserExistsException(fault.Message, fault);
				}
				else
				{
					throw;
				}
			}
		}

		public string ResetForgottenPassword(string instance, string userName, string emailAddress)
		{
			throw new NotSupportedException("The method or operation is not implemented.");
		}

		public void DisableUserAccounts(ICeafUser[] users)
		{
			this._modifyUserAccounts(users, false);
		}

		public void EnableUserAccounts(ICeafUser[] users)
		{
			this._modifyUserAccounts(users, true);
		}

		[Obsolete]
		public void FlagPasswordForReset(ICeafUser[] users)
		{
			throw new NotSupportedException("The method or operation is not implemented.");
		}

		public void FlagPasswordForReset(System.Guid[] userIds)
		{
			throw new NotSupportedException("The method or operation is not implemented.");
		}

		public override IXPathNavigable GetDefinitionXml(Guid organizationId, string objectType)
		{
			ICeafQuery query = CeafQueryManager.CreateObjectTypeDefinitionQuery(organizationId, objectType);

			// Groups also need the ProcTemplate and AdminPermSetting definitions, and ProcTemplate
			// needs AdminPermSetting. Any other type is queried alone.
			switch (objectType)
			{
				case CeafObjectTypeName.Group:
					query.AddObjectType(CeafQueryManager.CreateCeafObjectType(CeafObjectTypeName.ProcTemplate, QueryOptions.None));
					query.AddObjectType(CeafQueryManager.CreateCeafObjectType(CeafObjectTypeName.AdminPermSetting, QueryOptions.None));
					break;
				case CeafObjectTypeName.ProcTemplate:
					query.AddObjectType(CeafQueryManager.CreateCeafObjectType(CeafObjectTypeName.AdminPermSetting, QueryOptions.None));
					break;
			}

			return GetObjectXml(organizationId, organizationId, query);
		}

		public override IXPathNavigable GetDefinitionAndObjectXml(Guid organizationId, string objectType, Guid objectId)
		{
			// Unlike GetDefinitionXml, this query is tied to the single object objectId.
			ICeafQuery query = CeafQueryManager.CreateObjectTypeDefinitionQuery(objectType, new Guid[] { objectId });
			switch (objectType)
			{
				case CeafObjectTypeName.Group:
					// The permission-related definitions are added for a group only when the
					// caller holds ViewPermissions on groups in this organization. Without it, the
					// group's own definition and data still return.
					if (CurrentPrincipal.IsInRole(organizationId, objectType, CeafPermissionTypes.ViewPermissions))
					{
						query.AddObjectType(CeafQueryManager.CreateCeafObjectType(CeafObjectTypeName.ProcTemplate, QueryOptions.None));
						query.AddObjectType(CeafQueryManager.CreateCeafObjectType(CeafObjectTypeName.AdminPermSetting, QueryOptions.None));
					}
					break;
				case CeafObjectTypeName.ProcTemplate:
					query.AddObjectType(CeafQueryManager.CreateCeafObjectType(CeafObjectTypeName.AdminPermSetting, QueryOptions.None));
					break;
				case CeafObjectTypeName.Org:
					// An organization is searched at folder scope.
					query.SearchScope = SearchScope.Folder;
					break;
			}

			return GetObjectXml(organizationId, organizationId, query);
		}

		public IXPathNavigable GetLdapGroupsXml(Guid organizationId)
		{
			return this._getLdapDataXml(organizationId, CeafObjectTypeName.Group, null);
		}

		public IXPathNavigable GetLdapUsersXml(Guid organizationId)
		{
			return this._getLdapDataXml(organizationId, CeafObjectTypeName.User, null);
		}

		public IXPathNavigable FindLdapGroupsXml(Guid organizationId, string searchText)
		{
			return this._getLdapDataXml(organizationId, CeafObjectTypeName.Group, searchText);
		}

		public IXPathNavigable FindLdapUsersXml(Guid organizationId, string searchText)
		{
			return this._getLdapDataXml(organizationId, CeafObjectTypeName.User, searchText);
		}

		public IXPathNavigable GetLdapGroupMembersXml(Guid organizationId, string groupDN)
		{
			Message message = this.Query("getldapgroupmembers", null, null, new LdapGroupMembersRequest(organizationId, groupDN));
			return new XPathDocument(message.GetReaderAtBodyContents());
		}

		public void ImportLdapUsers(Guid organizationId, string[] userDNs)
		{
			// An empty array is rejected like null, so an import always names at least one user.
			if (userDNs == null || userDNs.Length == 0)
			{
				throw new ArgumentNullException("userDNs");
			}

			this.Execute("importldapusers", null, null, new LdapUserImportRequest(organizationId, userDNs));
		}

		public void ImportLdapGroup(Guid organizationId, string groupDN, string[] groupMemberDNs)
		{
			LdapGroupImportRequest request = new LdapGroupImportRequest(organizationId, groupDN);
			// The member list is passed on as given, with no check.
			request.UserDNs = groupMemberDNs;

			this.Execute("importldapgroup", null, null, request);
		}

		public LdapResultsEntity GetLdapGroups(Guid organizationId)
		{
			return this._getLdapData(organizationId, CeafObjectTypeName.Group, null);
		}

		public LdapResultsEntity GetLdapUsers(Guid organizationId)
		{
			return this._getLdapData(organizationId, CeafObjectTypeName.User, null);
		}

		public LdapResultsEntity FindLdapGroups(Guid organizationId, string searchText)
		{
			return this._getLdapData(organizationId, CeafObjectTypeName.Group, searchText);
		}

		public LdapResultsEntity FindLdapUsers(Guid organizationId, string searchText)
		{
			return this._getLdapData(organizationId, CeafObjectTypeName.User, searchText);
		}

		public LdapResultsEntity GetLdapGroupMembers(Guid organizationId, string groupDN)
		{
			Message message = this.Query("getldapgroupmembers", null, null, new LdapGroupMembersRequest(organizationId, groupDN));

			return new LdapResultsEntity(message.GetReaderAtBodyContents());
		}

		#region Helper Methods

		private void _modifyUserAccounts(ICeafUser[] users, bool enableAccount)
		{
			// The collection is sized to the array up front.
			ICeafObjectCollection ceafCollection = CeafObjectModelManager.CreateCeafObjectCollection(users.Length);
			foreach (ICeafUser user in users)
			{
				// The caller's own user objects are changed. They keep the new AccountEnabled
				// value even if the following Save fails.
				user.AccountEnabled = enableAccount;
				ceafCollection.Add(user);
			}

			// All users are stored in one Save call.
			this.Save(ceafCollection);
		}

		private IXPathNavigable _getLdapDataXml(Guid organizationId, string objectType, string searchText)
		{
			LdapSearchRequest request = new LdapSearchRequest(organizationId, objectType);
			// A null or empty search text leaves SearchText unset, so the Get… methods and the
			// Find… methods with empty text send the same request.
			if (!string.IsNullOrEmpty(searchText))
			{
				request.SearchText = searchText;
			}

			Message message = this.Query("getldapdata", null, null, request);
			return new XPathDocument(message.GetReaderAtBodyContents());
		}

		private LdapResultsEntity _getLdapData(Guid organizationId, string objectType, string searchText)
		{
			LdapSearchRequest request = new LdapSearchRequest(organizationId, objectType);
			if (!string.IsNullOrEmpty(searchText))
			{
				request.SearchText = searchText;
			}

			// This is the same "getldapdata" request as _getLdapDataXml; only the wrapping of the
			// reply differs.
			Message message = this.Query("getldapdata", null, null, request);

			return new LdapResultsEntity(message.GetReaderAtBodyContents());
		}

		#endregion
	}
}
