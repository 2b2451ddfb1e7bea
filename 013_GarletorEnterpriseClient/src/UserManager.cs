/*
 * Groups the user-related services of one organization: password and permission managers and the
 * user, group and permission template collections. Each one is built from the organization on
 * first access and kept for later calls. IsUsernameInUse asks a server-side provider.
 */
using System;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Providers;
using log4net;

namespace Garletor.Enterprise.Client
{
	internal class UserManager : OrganizationBase, IUserManager
	{
		private readonly ILog _log = LogManager.GetLogger(typeof(UserManager));
		/// <summary>
		/// These cached members stay null until their property is first read and are then reused.
		/// </summary>
		private PasswordManager _passwordManager;
		private PermissionManager _permissionManager;
		private IUsers _users;
		private IGroups _groups;
		private IPermissionTemplates _permissionTemplates;

		internal UserManager(Organization parent)
			: base(parent)
		{
		}

		public IPasswordManager PasswordManager
		{
			get
			{
				if (_passwordManager == null)
				{
                    _passwordManager = new PasswordManager(Organization);
				}

				return _passwordManager;
			}
		}

		public IPermissionManager PermissionManager
		{
			get
			{
				if (_permissionManager == null)
				{
                    _permissionManager = new PermissionManager(Organization);
				}

				return _permissionManager;
			}
		}

		public IUsers Users
		{
			get
			{
				if (_users == null)
				{
                    _users = new Users(Organization);
				}

				return _users;
			}
		}

		public IGroups Groups
		{
			get 
			{
				if (_groups == null)
				{
                    _groups = new Groups(Organization);
				}

				return _groups;
			}
		}

		public IPermissionTemplates PermissionTemplates
		{
			get 
			{
				if (_permissionTemplates == null)
				{
					_permissionTemplates = new PermissionTemplates(Organization);
				}

				return _permissionTemplates;
			}
		}

		public bool IsUsernameInUse(string userName)
		{
			// Null and empty names both throw ArgumentNullException before any server call.
			if (string.IsNullOrEmpty(userName))
			{
				throw new ArgumentNullException("userName");
			}

            // A provider is created for each call and disposed by the using block once the answer
            // is returned.
            using (IUserManagerProvider proxy = Organization.Connection.CreateInstanceProvider<IUserManagerProvider>())
			{
				return proxy.IsUsernameInUse(userName);
			}
		}
	}
}
