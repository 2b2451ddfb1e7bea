/*
 * Business object that carries permissions; callers get the list read-only, so it changes only
 * through the add, remove and reset methods.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Defines a business object which holds a set of permissions.
    /// </summary>
    public interface IPermissionSet<T> : IBusinessObjectProxy<T>
        where T : ICeafObjectProxy
    {
        ReadOnlyCollection<IPermission> Permissions { get; }

        void AddPermission(IPermission permission);

        void AddPermissions(ICollection<IPermission> permissions);

        void RemovePermission(IPermission permission);

        void RemovePermissions(ICollection<IPermission> permissions);

        void ResetPermissions();

        bool Contains(IPermission permission);

        /// <summary>
        /// Tests by the object type and name pair that IPermission exposes, without needing an
        /// IPermission instance.
        /// </summary>
        bool Contains(string objectType, string permissionName);
    }
}
