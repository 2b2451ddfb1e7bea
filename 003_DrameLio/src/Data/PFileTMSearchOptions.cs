using System;

namespace DrameLio.Data
{
    /// <summary>
    /// The bits of a translation memory's search option: what the memory is used for.
    /// </summary>
    [Flags]
    public enum PFileTMSearchOptions
    {
        forPreTranslation = 1,
        forFuzzyTranslation = 2,
        forConcordance = 4
    }
}
