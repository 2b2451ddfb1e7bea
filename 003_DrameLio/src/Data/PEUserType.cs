namespace DrameLio.Data
{
    /// <summary>
    /// Used by ISetupUpdate.UpdateUserType. PassoloUser is 0, which makes it the default.
    /// </summary>
    public enum PEUserType
    {
        PassoloUser,        // User name currently logged on to Studio
        WindowsUser,        // Windows user
    }
}
