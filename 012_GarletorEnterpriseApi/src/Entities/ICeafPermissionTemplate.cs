using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// A specialized interface for a Ceaf permission template object.
    /// </summary>
    public interface ICeafPermissionTemplate : ICeafEntityBase
    {
        /// <summary>
        /// Gets or sets the assigned permissions.
        /// </summary>
        ICeafPermission[] Permissions { get; set; }
    }
}
