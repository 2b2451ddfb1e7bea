/*
 * Reads the server's available permissions on first use and answers every query from that cached
 * list. _getAvailable fetches the available-permissions objects under the current identity's
 * parent, flattens each object's permissions into Permission wrappers whose resolver is Find, and
 * stores the list. The public members filter it with case-sensitive string equality. Nothing
 * clears the cache, so this instance does not see permissions added on the server later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// The permissions available on the server, read once from its available-permissions objects.
	/// </summary>
	internal class PermissionManager : OrganizationBase, IPermissionManager
	{
		private List<Permission> _available;

		internal PermissionManager(Organization organization)
			: base(organization)
		{
		}

		public ReadOnlyCollection<IPermission> AvailablePermissions
		{
			get { return _getAvailable().Cast<IPermission>().ToList().AsReadOnly(); }
		}

		public ReadOnlyCollection<IPermission> AvailablePermissionsByName(string permissionName)
		{
			return _getAvailable().Where(p => p.Name == permissionName).Cast<IPermission>().ToList().AsReadOnly();
		}

		public ReadOnlyCollection<IPermission> AvailablePermissionsByObjectType(string objectType)
		{
			return _getAvailable().Where(p => p.ObjectType == objectType).Cast<IPermission>().ToList().AsReadOnly();
		}

		public bool PermissionExists(string objectType, string permissionName)
		{
			return _getAvailable().Any(p => p.ObjectType == objectType && p.Name == permissionName);
		}

		/// <summary>
		/// Gets the available permission with the id, or null.
		/// </summary>
		internal IPermission Find(int permissionId)
		{
			// If two entries share an id, the first in load order is returned.
			return _getAvailable().FirstOrDefault(p => p.CeafPermission.PermissionId == permissionId);
		}

		private List<Permission> _getAvailable()
		{
			// Null marks not yet loaded; an empty result still stores an empty list, so the server
			// is not asked again.
			if (_available == null)
			{
				var available = new List<Permission>();
				var connection = Organization.Connection;
				ICeafObjectCollection objects;
				using (var provider = connection.CreateInstanceProvider<IObjectProvider>())
				{
					objects = provider.GetObjectCollection(connection.CurrentIdentity.ParentGuid,
						connection.CurrentIdentity.ParentGuid,
						CeafManagers.QueryManager.CreateQuery(SearchScope.Parent, QueryOptions.None, CeafAvailablePermissionConstants.CeafObjectType));
				}
				if (objects != null)
				{
					var enm = objects.GetEnumerator<ICeafAvailablePermissions>(CeafAvailablePermissionConstants.CeafObjectType);
					while (enm.MoveNext())
					{
						// Find is given as each permission's resolver; it is only called when
						// DependentPermissions is read, by which time _available is set and Find
						// reads the cached list.
						available.AddRange(enm.Current.Permissions.Select(p => new Permission(p, Find)));
					}
				}
				_available = available;
			}
			return _available;
		}
	}
}
