// Stand-in for the language platform's unit streams (Garletor.LanguagePlatform.IO.Streams): the events a
// reader of translation units gives and a writer takes.
using System.Globalization;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.LanguagePlatform.IO.Streams
{
    public abstract class Event
    {
    }

    /// <summary>The start of the input; readers of a format give a derived event with the header.</summary>
    public class StartOfInputEvent : Event
    {
    }

    public class EndOfInputEvent : Event
    {
    }

    public class TUEvent : Event
    {
        public TUEvent(TranslationUnit translationUnit)
        {
            TranslationUnit = translationUnit;
        }

        public TranslationUnit TranslationUnit { get; private set; }
    }

    public class CommentEvent : Event
    {
        public CommentEvent(string comment)
        {
            Comment = comment;
        }

        public string Comment { get; private set; }
    }

    /// <summary>The language direction a stream is read for.</summary>
    public class TUStreamContext
    {
        public TUStreamContext(CultureInfo sourceCulture, CultureInfo targetCulture)
        {
            SourceCulture = sourceCulture;
            TargetCulture = targetCulture;
        }

        public CultureInfo SourceCulture { get; private set; }

        public CultureInfo TargetCulture { get; private set; }
    }
}
