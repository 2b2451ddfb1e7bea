/*
 * Permission editing shared by groups and permission templates. Subclasses map EntityPermissions
 * to their entity's array, and each edit reads that array, builds a new one and assigns it back,
 * which is what stores the change. Adding, removing and checking match permissions by object type
 * plus name, not by id. Permissions wraps each entry with the scope's PermissionManager.Find, so
 * dependencies resolve against the server's available list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// A business object that holds a set of permissions (a group or a permission template).
	/// </summary>
	public abstract class PermissionSet<T> : BusinessObjectProxy<T>, IPermissionSet<T> where T : ICeafObjectProxy
	{
		protected PermissionSet(string objectType)
			: base(objectType)
		{
		}

		/// <summary>
		/// Gets or sets the permissions as the entity keeps them.
		/// </summary>
		protected abstract ICeafPermission[] EntityPermissions { get; set; }

		public ReadOnlyCollection<IPermission> Permissions
		{
			get
			{
				// The cast requires the scope's permission manager to be this library's
				// PermissionManager; any other implementation throws InvalidCastException.
				var manager = (PermissionManager)OrganizationScope.UserManager.PermissionManager;
				return EntityPermissions.Select(p => (IPermission)new Permission(p, manager.Find)).ToList().AsReadOnly();
			}
		}

		public void AddPermission(IPermission permission)
		{
			AddPermissions(new[] { permission });
		}

		/// <summary>
		/// Adds the permissions that the set does not hold yet.
		/// </summary>
		public void AddPermissions(ICollection<IPermission> permissions)
		{
			if (permissions == null)
			{
				throw new ArgumentNullException("permissions");
			}
			// Checks run against this growing copy, so a permission repeated in the argument is
			// added only once.
			var current = new List<ICeafPermission>(EntityPermissions);
			foreach (IPermission permission in permissions)
			{
				if (!Contains(current, permission.ObjectType, permission.Name))
				{
					// Only Permission objects can be added: another IPermission implementation
					// fails this cast, and a null entry throws earlier when its ObjectType is
					// read.
					current.Add(((Permission)permission).CeafPermission);
				}
			}
			EntityPermissions = current.ToArray();
		}

		public void RemovePermission(IPermission permission)
		{
			RemovePermissions(new[] { permission });
		}

		public void RemovePermissions(ICollection<IPermission> permissions)
		{
			if (permissions == null)
			{
				throw new ArgumentNullException("permissions");
			}
			// Removes every stored entry matching any given object type and name; entries not held
			// are ignored.
			EntityPermissions = EntityPermissions.Where(p => !permissions.Any(r => r.ObjectType == p.ObjectType && r.Name == p.Name)).ToArray();
		}

		public void ResetPermissions()
		{
			// An empty array rather than null keeps Contains and Permissions working after a
			// reset.
			EntityPermissions = new ICeafPermission[0];
		}

		public bool Contains(IPermission permission)
		{
			if (permission == null)
			{
				throw new ArgumentNullException("permission");
			}
			return Contains(permission.ObjectType, permission.Name);
		}

		public bool Contains(string objectType, string permissionName)
		{
			return Contains(EntityPermissions, objectType, permissionName);
		}

		private static bool Contains(IEnumerable<ICeafPermission> permissions, string objectType, string permissionName)
		{
			return permissions.Any(p => p.ObjectType == objectType && p.Name == permissionName);
		}
	}
}
