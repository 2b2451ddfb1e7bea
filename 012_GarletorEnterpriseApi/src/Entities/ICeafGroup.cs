using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// A specialized interface for a Ceaf group object.
    /// </summary>
    public interface ICeafGroup : ICeafEntityBase
    {
        /// <summary>
        /// Gets or sets the group members.
        /// </summary>
        ICeafUser[] GroupMembers { get; set; }

        /// <summary>
        /// Gets or sets the permission templates the group is an member of.
        /// </summary>
        ICeafPermission[] Permissions { get; set; }

        /// <summary>
        /// Gets or sets whether the group supports self registration or not.
        /// </summary>
        bool SupportsSelfRegistration { get; set; }
    }
}
