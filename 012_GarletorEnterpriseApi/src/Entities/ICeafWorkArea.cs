using System.Linq;
using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// A specialized interface for a Ceaf work area object.
    /// </summary>
    public interface ICeafWorkArea : ICeafEntityBase
    {
        /// <summary>
        /// Gets or sets the root folder.
        /// </summary>
        string RootFolder { get; set; }

        /// <summary>
        /// Gets the full path used to hold the work area root folder for this work area (from <see cref="RootFolder"/>).
        /// </summary>
        string FullPath { get; }

        /// <summary>
        /// Gets or sets the work area template.
        /// </summary>
        ICeafWorkAreaTemplate WorkAreaTemplate { get; set; }
    }
}
