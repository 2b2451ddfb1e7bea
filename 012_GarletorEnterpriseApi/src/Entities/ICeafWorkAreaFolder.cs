using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// A specialized interface for a work area folder that holds an indicator if it is a system dynamic folder or not.
    /// </summary>
    public interface ICeafWorkAreaFolder : ICeafEntityBase
    {
        /// <summary>
        /// Gets or sets whether the dynamic folder is a system folder or not. If <c>True</c> the folder represents a system folder and not a custom folder.
        /// </summary>
        bool IsSystem { get; set; }
    }
}
