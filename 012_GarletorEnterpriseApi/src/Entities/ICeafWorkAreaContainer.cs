using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// Represents a work area container identified by id.
    /// </summary>
    public interface ICeafWorkAreaContainer : ICeafEntityBase
    {
        /// <summary>
        /// Gets or sets the containers root folder.
        /// </summary>
        string RootFolder { get; set; }

        /// <summary>
        /// Gets the work area template.
        /// </summary>
        ICeafWorkAreaTemplate WorkAreaTemplate { get; }
    }
}
