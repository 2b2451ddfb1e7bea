/*
 * Read-only view of one permission, identified by object type and name, together with the
 * permissions it depends on.
 */
using System.Collections.ObjectModel;
using System.Security;
using System.Security.Permissions;

using BelroTec.Api.Security;

using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Client
{
    public interface IPermission
    {
        string ObjectType { get; }

        string Name { get; }
        
        bool HasDependency { get; }

        /// <summary>
        /// Exposed read-only, so callers cannot change a permission's dependencies.
        /// </summary>
        ReadOnlyCollection<IPermission> DependentPermissions { get; }
    }
}
