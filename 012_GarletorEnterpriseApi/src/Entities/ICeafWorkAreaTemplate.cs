using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// Represents a work area template.
    /// </summary>
    public interface ICeafWorkAreaTemplate : ICeafEntityBase
    {
        /// <summary>
        /// Gets or sets the list of dynamic folder names.
        /// </summary>
        string[] DynamicFolders { get; set; }
    }
}
