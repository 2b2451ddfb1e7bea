/*
 * Holds the search settings of a language pair and moves them to and from the attributes of one
 * SearchOptions element. The constructor sets the defaults for a new pair. Load replaces every
 * value from the element the reader stands on, without moving the reader, and Save writes the
 * whole element.
 */
using System;
using System.Xml;
using DrameLio.Contracts;

namespace DrameLio.Data
{
    /// <summary>
    /// Search settings of a language pair (element SearchOptions, its values as attributes).
    /// </summary>
    public class SetupSearch : ISetupSearch
    {
        /// <summary>
        /// These defaults last only for pairs not read from a file, because Load overwrites each
        /// property.
        /// </summary>
        public SetupSearch()
        {
            TranslationMinimumMatch = 50;
            TranslationMaximumHits = 5;
            SearchFuzzyMatches = true;
            ConcordanceMinimumMatch = 50;
            ConcordanceMaximumHits = 10;
            SearchMode = PESearchMode.BestMatchesFromAll;
        }

        public int TranslationMinimumMatch { get; set; }

        public int TranslationMaximumHits { get; set; }

        public bool SearchFuzzyMatches { get; set; }

        public int ConcordanceMinimumMatch { get; set; }

        public int ConcordanceMaximumHits { get; set; }

        public PESearchMode SearchMode { get; set; }

        public bool Load(XmlTextReader xmlTextReader)
        {
            // A missing numeric attribute reads as 0, not as the constructor's default.
            TranslationMinimumMatch = Convert.ToInt32(xmlTextReader.GetAttribute("translationMinimumMatch"));
            TranslationMaximumHits = Convert.ToInt32(xmlTextReader.GetAttribute("translationMaximumHits"));
            // Only the text "1" reads as true, which matches what Save writes; a missing attribute
            // or any other text gives false.
            SearchFuzzyMatches = xmlTextReader.GetAttribute("searchFuzzyMatches") == "1";
            ConcordanceMinimumMatch = Convert.ToInt32(xmlTextReader.GetAttribute("concordanceMinimumMatch"));
            ConcordanceMaximumHits = Convert.ToInt32(xmlTextReader.GetAttribute("concordanceMaximumHits"));
            // Parses the enum name that Save writes; a missing attribute makes Enum.Parse throw
            // ArgumentNullException.
            SearchMode = (PESearchMode)Enum.Parse(typeof(PESearchMode), xmlTextReader.GetAttribute("searchMode"));
            return true;
        }

        public bool Save(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("SearchOptions");
            xmlTextWriter.WriteAttributeString("translationMinimumMatch", TranslationMinimumMatch.ToString());
            xmlTextWriter.WriteAttributeString("translationMaximumHits", TranslationMaximumHits.ToString());
            xmlTextWriter.WriteAttributeString("searchFuzzyMatches", SearchFuzzyMatches ? "1" : "0");
            xmlTextWriter.WriteAttributeString("concordanceMinimumMatch", ConcordanceMinimumMatch.ToString());
            xmlTextWriter.WriteAttributeString("concordanceMaximumHits", ConcordanceMaximumHits.ToString());
            xmlTextWriter.WriteAttributeString("searchMode", SearchMode.ToString());
            xmlTextWriter.WriteEndElement();
            return true;
        }

        public object Clone()
        {
            // Every property holds a value type, so the shallow copy shares nothing with the
            // original.
            return MemberwiseClone();
        }
    }
}
