/*
 * Search settings for one language direction: minimum match and maximum hit counts, kept
 * separately for translation and concordance searches, a fuzzy-match switch and the search mode.
 */
using System;
using DrameLio.Data;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface to configure search settings for a language direction
    /// </summary>
    public interface ISetupSearch : IBaseSetup, ICloneable
    {
        int TranslationMinimumMatch
        {
            get;
            set;
        }

        int TranslationMaximumHits
        {
            get;
            set;
        }

        bool SearchFuzzyMatches
        {
            get;
            set;
        }

        int ConcordanceMinimumMatch
        {
            get;
            set;
        }

        int ConcordanceMaximumHits
        {
            get;
            set;
        }

        /// <summary>
        /// BestMatchesFromAll searches every TM; MatchesFromFirst takes results from the first TM
        /// that yields a match.
        /// </summary>
        PESearchMode SearchMode
        {
            get;
            set;
        }
    }
}
