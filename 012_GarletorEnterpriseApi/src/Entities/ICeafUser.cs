using System;
using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// A specialized interface for a Ceaf user object.
    /// </summary>
    public interface ICeafUser : ICeafEntityBase
    {
        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        string Username { get; set; }

        /// <summary>
        /// Gets or sets the e-mail address.
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// Gets or sets the date and time for next password expiration.
        /// </summary>
        DateTime PasswordExpiryDate { get; set; }

        /// <summary>
        /// Gets or sets whether the account is enabled or not.
        /// </summary>
        bool AccountEnabled { get; set; }

        /// <summary>
        /// Gets or sets the DN of user if a user is a direactory user.
        /// </summary>
        string LdapDN { get; set; }

        /// <summary>
        /// Gets or sets the user locale.
        /// </summary>
        ICeafLanguage Locale { get; set; }

        /// <summary>
        /// Sets the password in plain text format.
        /// </summary>
        /// <param name="password">The new password.</param>
        void SetPassword(string password);
    }
}
