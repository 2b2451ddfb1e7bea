namespace DrameLio.Data
{
    /// <summary>
    /// The parts of the settings that AddinSetup.Save(filePath, options) writes; the values are
    /// those of PESettingSaveType.
    /// </summary>
    public enum SaveType
    {
        LanguagePairInfo = 1,
        SetupOptions = 4
    }

    /// <summary>
    /// Save options of the exports: limited settings are the language pairs without the options.
    /// </summary>
    public static class PESaveOptions
    {
        public const int LimitedSettings = (int)SaveType.LanguagePairInfo;
    }
}
