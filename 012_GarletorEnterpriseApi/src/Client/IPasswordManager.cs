using System;
using Garletor.Enterprise.Api.Client;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Changes a password using the old and new values. There is one overload by user id and one by
    /// IUser.
    /// </summary>
    public interface IPasswordManager
    {
        /// <summary>
        /// Change password.
        /// </summary>
        /// <param name="userId">The id of the user.</param>
        /// <param name="oldPassword">The current password.</param>
        /// <param name="newPassword">The new password.</param>
        void ChangePassword(Guid userId, string oldPassword, string newPassword);

        /// <summary>
        /// Change password.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="oldPassword">The current password.</param>
        /// <param name="newPassword">The new password.</param>
        void ChangePassword(IUser user, string oldPassword, string newPassword);
    }
}
