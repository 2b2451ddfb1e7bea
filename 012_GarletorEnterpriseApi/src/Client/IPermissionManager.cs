/*
 * Read-only lookups over the available permissions: all of them, by name, by object type, or an
 * existence check on an object type and name pair.
 */
using System.Collections.ObjectModel;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Provides access to the available permissions.
    /// </summary>
    public interface IPermissionManager
    {
        ReadOnlyCollection<IPermission> AvailablePermissions { get; }

        ReadOnlyCollection<IPermission> AvailablePermissionsByName(string permissionName);

        ReadOnlyCollection<IPermission> AvailablePermissionsByObjectType(string objectType);

        bool PermissionExists(string objectType, string permissionName);
    }
}
