// Stand-in for the language platform's translation provider contract (Garletor.LanguagePlatform.TranslationMemory):
// something that finds translations for segments and stores new ones.
using Garletor.LanguagePlatform.Core;

namespace Garletor.LanguagePlatform.TranslationMemory
{
    public enum TranslationMethod
    {
        TranslationMemory
    }

    public class ProviderStatusInfo
    {
        public ProviderStatusInfo(bool available, string statusMessage)
        {
            Available = available;
            StatusMessage = statusMessage;
        }

        public bool Available { get; private set; }

        public string StatusMessage { get; private set; }
    }

    public interface ITranslationProvider
    {
        /// <summary>Identifies the provider (a memory's file path or id).</summary>
        string Uri { get; }

        string Name { get; }

        LanguagePair LanguageDirection { get; }

        ProviderStatusInfo StatusInfo { get; }

        /// <summary>The units nearest the segment (or holding its words, in a concordance mode).</summary>
        SearchResults SearchSegment(SearchSettings settings, Segment segment);

        SearchResults[] SearchSegments(SearchSettings settings, Segment[] segments);

        /// <summary>A concordance search of the text (or a fuzzy search of it in the other modes).</summary>
        SearchResults SearchText(SearchSettings settings, string segment);

        SearchResults SearchTranslationUnit(SearchSettings settings, TranslationUnit tu);

        ImportResult AddTranslationUnit(TranslationUnit tu, ImportSettings settings);

        ImportResult[] AddTranslationUnits(TranslationUnit[] tus, ImportSettings settings);

        ImportResult UpdateTranslationUnit(TranslationUnit tu);

        ImportResult[] UpdateTranslationUnits(TranslationUnit[] tus);
    }
}
