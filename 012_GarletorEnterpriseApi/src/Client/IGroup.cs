using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Represents a group which maintains a list of permissions applied to users which
    /// are members of the group.
    /// </summary>
    public interface IGroup : IPermissionSet<ICeafGroup>, IEnumerable<IUser>
    {
        /// <summary>
        /// A read-only view. Change membership with the Add and Remove methods.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<IUser> Members { get; }
        
        void AddMembers(ICollection<IUser> users);

        void AddMember(IUser user);

        void RemoveMembers(ICollection<IUser> users);

        void RemoveMember(IUser user);

        void ApplyPermissionTemplate(IPermissionTemplate permissionTemplate);

        bool ContainsUser(IUser user);

        /// <summary>
        /// An overload that checks membership by user id alone.
        /// </summary>
        bool ContainsUser(System.Guid userId);

        bool SupportsSelfRegistration { get; set; }
    }
}
