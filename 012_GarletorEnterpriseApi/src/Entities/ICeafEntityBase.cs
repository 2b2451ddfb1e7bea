using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// A specionsed interface for the base of server entities, which holds commonly used properties for server entities.
    /// </summary>      
    public interface ICeafEntityBase : ICeafObjectProxy
    {
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the name of the entity.
        /// </summary>
        string Name { get; set; }
    }
}
