using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// A specialized interface for a Ceaf available permissions object.
    /// </summary>
    public interface ICeafAvailablePermissions : ICeafObjectProxy
    {
        /// <summary>
        /// Gets or sets the permissions.
        /// </summary>
        ICeafPermission[] Permissions { get; set; }
    }
}
