/*
 * Chooses the scope to save: all pairs, active pairs or complete settings.
 */
namespace DrameLio.Data
{
    public enum PEExportSaveOptions
    {
        AllLanguagePairs,
        ActiveLanguagePairs,
        TotalSettings,
    }
}
