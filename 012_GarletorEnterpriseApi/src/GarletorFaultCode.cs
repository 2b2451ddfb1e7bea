namespace Garletor.Enterprise.Api
{
    /// <summary>
    /// Defines constant fault code values.
    /// </summary>
    public static class GarletorFaultCode
    {
        /// <summary>
        /// The supplied username is already in use in the database
        /// </summary>
        public const string UsernameInUse = "db_username_in_use";

        /// <summary>
        /// An admin user cannot be deleted
        /// </summary>
        public const string AdminUsersNotRemovable = "db_admin_users_not_removable";

        /// <summary>
        /// Either username or password is missing from a user
        /// </summary>
        public const string UserMissingUsernameOrPassword = "db_user_username_or_pass_missing";
    }
}
