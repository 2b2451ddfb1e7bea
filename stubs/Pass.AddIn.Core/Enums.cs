// Stand-in for the host library's enumerations (Pass.AddIn.Core): the members that the add-ins
// and the bridge use. An enumeration that the folders spell differently carries each spelling.
using System;

namespace Pass.AddIn.Core
{
    /// <summary>The kind of a log entry written through the application tools.</summary>
    public enum ATLogType
    {
        EnInformation = 0,
        EnWarning = 1,
        EnError = 2,
        EnCritical = 3,
        Information = EnInformation,
        Warning = EnWarning,
        Error = EnError,
        Critical = EnCritical,
        atlogInformation = EnInformation,
        atlogWarning = EnWarning,
        atlogError = EnError,
        atlogCritical = EnCritical
    }

    /// <summary>The host's parsing actions.</summary>
    public enum enmParsingTypes
    {
        /// <summary>Read the file and list its resources.</summary>
        EnParsingStandard = 0,
        /// <summary>Write the translated target file.</summary>
        EnTransforming = 1
    }

    public enum enmTagReasons
    {
        EnTagDefault = 0
    }

    public enum enmExpSettingsReasons
    {
        EnExpSettingsDefault = 0
    }

    public enum enmCtrlRectQueryType
    {
        EnCtrlRectDefault = 0
    }

    [Flags]
    public enum enmCtrlEditFlags
    {
        ected_Default = 0
    }

    [Flags]
    public enum TranslationType
    {
        None = 0,
        PreTranslate = 1,
        FuzzyMatch = 2,
        Concordance = 4,
        Terminology = 8,
        TermCheck = 16
    }

    [Flags]
    public enum PassoloEvent
    {
        NONE = 0,
        OBJECTUNLOCKED = 1,
        OBJECTCLOSED = 2
    }

    public enum PropSelectionType
    {
        EnStandard = 0,
        Array = 1,
        EnListInfo = 2
    }
}

namespace Pass.AddIn.Core
{
    /// <summary>The kind of service an add-in offers the host.</summary>
    public enum AddinType
    {
        NONE = 0,
        GLOSSARYPROVIDER = 1
    }
}
