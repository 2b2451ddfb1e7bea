/*
 * Values are powers of two, so each search kind has its own bit.
 */
namespace DrameLio.Data
{
    public enum PESearchType
    {
        Default = 0,
        PreTranslate = 1,
        FuzzyMatch = 2,
        Concordance = 4,
        Update = 8
    }
}
