namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Represents a user manager.
    /// </summary>
    public interface IUserManager
    {
        /// <summary>
        /// Gets this user manager's user manager extended password manager.
        /// </summary>
        IPasswordManager PasswordManager { get; }

        /// <summary>
        /// Gets this user managers's permission manager.
        /// </summary>
        IPermissionManager PermissionManager { get; }

        /// <summary>
        /// Gets a list of user objects.
        /// </summary>
        IUsers Users { get; }

        /// <summary>
        /// Gets a list of group objects.
        /// </summary>
        IGroups Groups { get; }

        /// <summary>
        /// Gets a list of permission template objects.
        /// </summary>
        IPermissionTemplates PermissionTemplates { get; }

        /// <summary>
        /// Returns whether a specific username is in use or not.
        /// </summary>
        /// <param name="userName">The username to check.</param>
        /// <returns>True if the username is in use, false otherwise.</returns>
        bool IsUsernameInUse(string userName);
    }
}
