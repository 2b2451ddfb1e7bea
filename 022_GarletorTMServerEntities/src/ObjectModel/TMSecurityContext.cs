using System;
using System.Security;
using BelroTec.Api.Security;
using BelroTec.Security;

namespace Garletor.TMServer.Entities.ObjectModel
{
	/// <summary>
	/// The organization, object type and object a permission on a TM object is checked against.
	/// </summary>
	public class TMSecurityContext
	{
		public TMSecurityContext(Guid organizationId, string objectType)
			: this(organizationId, objectType, Guid.Empty)
		{
		}

		public TMSecurityContext(Guid organizationId, string objectType, Guid objectId)
		{
			OrganizationId = organizationId;
			ObjectType = objectType;
			ObjectId = objectId;
		}

		public Guid OrganizationId { get; private set; }

		public string ObjectType { get; private set; }

		public Guid ObjectId { get; private set; }

		/// <summary>
		/// Throws when the current principal does not hold the role on this context.
		/// </summary>
		public void AssertPermission(string role)
		{
			IGarletorPrincipal principal = GarletorPrincipal.CurrentPrincipal;
			if (principal == null || !principal.IsInRole(OrganizationId, ObjectType, role, ObjectId))
			{
				throw new SecurityException(String.Format("Current user does not have '{0}' permission for objects of type '{1}' within the scope of organization '{2}'.", role, ObjectType, OrganizationId));
			}
		}
	}
}
