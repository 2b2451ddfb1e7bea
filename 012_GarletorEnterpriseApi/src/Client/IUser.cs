using System.Globalization;
using BelroTec.Api.Data;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Represents a server user.
    /// </summary>
    public interface IUser : IBusinessObjectProxy<ICeafUser>
    {
        /// <summary>
        /// Gets whether the user is a directory user or not.
        /// </summary>
        bool IsDirectoryUser { get; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <remarks> When first setting
        /// the username of a non directory user the username can not
        /// match an existing active user's username, otherwise an
        /// exception will be thrown. </remarks>
        string Username { get; set; }

        /// <summary>
        /// Gets or sets the e-mail address.
        /// </summary>
        string EmailAddress { get; set; }

        /// <summary>
        /// Gets or sets whether the account is enabled or not.
        /// </summary>
        bool AccountEnabled { get; set; }

        /// <summary>
        /// Gets or sets the locale.
        /// </summary>
        CultureInfo Locale { get; set; }

        /// <summary>
        /// Gets the directory name. If the user is not a directory user
        /// <see cref="IUser.IsDirectoryUser"/> the directory name will be an
        /// empty string.
        /// </summary>
        string DirectoryName { get; }

        /// <summary>
        /// Sets the password of the user.
        /// </summary>
        /// <param name="password">The new password.</param>
        /// <exception cref="SecurityException">
        /// Thrown if the user is not a directory user.
        /// </exception>
        void SetPassword(string password);
    }
}
