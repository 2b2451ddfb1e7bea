namespace DrameLio.Data
{
    /// <summary>
    /// Declaration order makes Administrator 0, the value an unset field holds, and ReadOnly 3.
    /// </summary>
    public enum PETranslationMemoryFileAccessMode
    {
        Administrator,  // Read write maintenance access is normally only available to TM administrators - add and remove TUs, change the settings, etc
        Maintenance,    // Maintenance access is provided for read write or read only access via .sdltm file connections
        ReadWrite,      // Full read write access
        ReadOnly        // Default: Read only access is the default permitted access
    }
}
