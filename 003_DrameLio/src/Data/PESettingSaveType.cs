/*
 * Distinct bits; for example, 1|4 = 5 selects language pairs and options.
 */
namespace DrameLio.Data
{
    public enum PESettingSaveType
    {
        LanguagePairs = 1,
        ServerSettings = 2,
        Options = 4,
    }
}
