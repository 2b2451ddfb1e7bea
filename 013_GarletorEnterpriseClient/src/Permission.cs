using System;
using System.Collections.ObjectModel;
using System.Linq;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// A permission on an object type; its dependent permissions are resolved by id.
	/// </summary>
	internal class Permission : IPermission
	{
		private readonly Func<int, IPermission> _resolve;

		internal Permission(ICeafPermission ceafPermission, Func<int, IPermission> resolve)
		{
			CeafPermission = ceafPermission;
			_resolve = resolve;
		}

		/// <summary>
		/// Gets the permission as stored.
		/// </summary>
		internal ICeafPermission CeafPermission { get; private set; }

		public string ObjectType
		{
			get { return CeafPermission.ObjectType; }
		}

		public string Name
		{
			get { return CeafPermission.Name; }
		}

		public bool HasDependency
		{
			get { return CeafPermission.DependentPermissionIds.Length > 0; }
		}

		/// <summary>
		/// Gets the permissions this one depends on; ids that resolve to nothing are left out.
		/// </summary>
		public ReadOnlyCollection<IPermission> DependentPermissions
		{
			get
			{
				return CeafPermission.DependentPermissionIds.Select(_resolve).Where(p => p != null).ToList().AsReadOnly();
			}
		}
	}
}
