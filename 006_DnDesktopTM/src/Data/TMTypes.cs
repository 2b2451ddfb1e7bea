using System;

namespace DnDesktopTM.Data
{
    /// <summary>
    /// The state of a TM's index. A new connection has NoIndex; Opened is an index in use, Closed
    /// one that was in use and is opened again when needed.
    /// </summary>
    public enum TMState
    {
        Unknown,
        NoIndex,
        Indexing,
        Indexed,
        Opened,
        Closed,
        Invalid,
        Error
    }

    public enum TMType
    {
        TranslationMemory,
        ProjectTM
    }

    /// <summary>
    /// What a glossary is used for; the host's glossary flags have the same bits.
    /// </summary>
    [Flags]
    public enum TMGlossaryType
    {
        None = 0,
        AutoTranslation = 1,
        FuzzyMatch = 2,
        Concordance = 4,
        Terminology = 8,
        BlockedWords = 16
    }

    public enum TMJobType
    {
        FuzzyMatch,
        Concordance,
        Terminology,
        StoreTrans
    }

    public enum ProviderType
    {
        Glossary,
        ProjectTM
    }
}
