using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// A named set of permissions that can be applied to groups.
    /// </summary>
    public interface IPermissionTemplate : IPermissionSet<ICeafPermissionTemplate>
    {
    }
}
