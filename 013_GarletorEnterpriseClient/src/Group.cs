/*
 * Client objects for groups and permission templates, and the sets that list them for an
 * organization. Group and PermissionTemplate take their permission editing from PermissionSet,
 * each mapping EntityPermissions to its entity's Permissions array. Group also edits membership by
 * rebuilding the entity's GroupMembers array, treating a null array as empty and matching users by
 * id. Groups and PermissionTemplates enumerate through the organization with 200 and
 * SearchScope.IncludeSubGroups, and fetch one object by id with GetChildObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// A group of users with the permissions they share.
	/// </summary>
	public class Group : PermissionSet<ICeafGroup>, IGroup
	{
		public Group()
			: base(CeafGroupConstants.CeafObjectType)
		{
		}

		protected override ICeafPermission[] EntityPermissions
		{
			get { return Entity.Permissions; }
			set { Entity.Permissions = value; }
		}

		public ReadOnlyCollection<IUser> Members
		{
			get
			{
				// Each read wraps the current members in new User objects sharing this group's
				// Context and Connection, so a returned list is a snapshot that later member edits
				// do not change.
				return (Entity.GroupMembers ?? new ICeafUser[0])
					.Select(u => (IUser)new User(Context) { Entity = u, Connection = Connection })
					.ToList().AsReadOnly();
			}
		}

		public void AddMembers(ICollection<IUser> users)
		{
			if (users == null)
			{
				throw new ArgumentNullException("users");
			}
			var members = new List<ICeafUser>(Entity.GroupMembers ?? new ICeafUser[0]);
			// ContainsUser checks the array before the new one is assigned, so users already in
			// the group are skipped, but two entries with the same id in users are both added; a
			// null entry makes ContainsUser throw.
			members.AddRange(users.Where(u => !ContainsUser(u)).Select(u => u.Entity));
			// Assigning the whole array is what records the change on the entity.
			Entity.GroupMembers = members.ToArray();
		}

		public void AddMember(IUser user)
		{
			AddMembers(new[] { user });
		}

		public void RemoveMembers(ICollection<IUser> users)
		{
			if (users == null)
			{
				throw new ArgumentNullException("users");
			}
			// Keeps each member whose UniqueId matches no user in users; ids not in the group are
			// ignored, and an empty collection leaves membership unchanged.
			Entity.GroupMembers = (Entity.GroupMembers ?? new ICeafUser[0]).Where(m => !users.Any(u => u.Id == m.UniqueId)).ToArray();
		}

		public void RemoveMember(IUser user)
		{
			RemoveMembers(new[] { user });
		}

		/// <summary>
		/// Adds the template's permissions to the group's.
		/// </summary>
		public void ApplyPermissionTemplate(IPermissionTemplate permissionTemplate)
		{
			if (permissionTemplate == null)
			{
				throw new ArgumentNullException("permissionTemplate");
			}
			// Going through AddPermissions means permissions the group already holds, by object
			// type and name, are not added twice.
			AddPermissions(permissionTemplate.Permissions);
		}

		public bool ContainsUser(IUser user)
		{
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			return ContainsUser(user.Id);
		}

		public bool ContainsUser(Guid userId)
		{
			// A null member array counts as empty, so the answer is false.
			return (Entity.GroupMembers ?? new ICeafUser[0]).Any(m => m.UniqueId == userId);
		}

		public bool SupportsSelfRegistration
		{
			get { return Entity.SupportsSelfRegistration; }
			set { Entity.SupportsSelfRegistration = value; }
		}

		public IEnumerator<IUser> GetEnumerator()
		{
			// Enumerates the Members snapshot, building new User objects each time.
			return Members.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// A named set of permissions to apply to groups.
	/// </summary>
	public class PermissionTemplate : PermissionSet<ICeafPermissionTemplate>, IPermissionTemplate
	{
		public PermissionTemplate()
			: base(CeafPermissionTemplateConstants.CeafObjectType)
		{
		}

		protected override ICeafPermission[] EntityPermissions
		{
			get { return Entity.Permissions; }
			set { Entity.Permissions = value; }
		}
	}

	internal class Groups : ObjectSet<IGroup, ICeafGroup>, IGroups
	{
		public Groups(Organization organization)
			: base(organization, CeafGroupConstants.CeafObjectType)
		{
		}

		public override IEnumerator<IGroup> GetEnumerator()
		{
			// Because of yield, nothing is fetched until the first MoveNext, and each new
			// enumeration asks the organization again.
			foreach (IGroup g in Organization.GetEnumerator<Group, IGroup, ICeafGroup>(200, CeafObjectType, SearchScope.IncludeSubGroups))
			{
				yield return g;
			}
		}

		public IGroup GetGroup(Guid groupId)
		{
			// Returns null when the organization finds no group with that id.
			return Organization.GetChildObject<Group, IGroup, ICeafGroup>(groupId, CeafObjectType);
		}
	}

	internal class PermissionTemplates : ObjectSet<IPermissionTemplate, ICeafPermissionTemplate>, IPermissionTemplates
	{
		public PermissionTemplates(Organization organization)
			: base(organization, CeafPermissionTemplateConstants.CeafObjectType)
		{
		}

		public override IEnumerator<IPermissionTemplate> GetEnumerator()
		{
			foreach (IPermissionTemplate t in Organization.GetEnumerator<PermissionTemplate, IPermissionTemplate, ICeafPermissionTemplate>(200, CeafObjectType, SearchScope.IncludeSubGroups))
			{
				yield return t;
			}
		}

		public IPermissionTemplate GetPermissionTemplate(Guid permissionTemplateId)
		{
			return Organization.GetChildObject<PermissionTemplate, IPermissionTemplate, ICeafPermissionTemplate>(permissionTemplateId, CeafObjectType);
		}
	}
}
