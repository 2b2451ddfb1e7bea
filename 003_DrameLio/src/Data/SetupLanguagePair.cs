/*
 * Holds the settings of one language pair and moves them to and from a LanguagePair element, whose
 * children each part writes and reads itself. The settings are its cultures, its active flag, its
 * translation memories and its search, penalty, filter and update settings. Equality compares the
 * memories and update settings with their own operators, and the other three parts by the XML text
 * they save. Clone builds a new pair on the same cultures and clones each part, so the copy can be
 * edited without touching this pair.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using DrameLio.Contracts;
using DrameLio.Tools;

namespace DrameLio.Data
{
    /// <summary>
    /// Settings of one language pair: its translation memories and their search, penalty, filter
    /// and update settings (element LanguagePair with source, target and active attributes).
    /// </summary>
    public class SetupLanguagePair : ISetupLanguagePair
    {
        /// <summary>
        /// Without languages, both cultures are the invariant culture; Load sets the real ones from
        /// the file.
        /// </summary>
        public SetupLanguagePair()
            : this(CultureInfo.InvariantCulture, CultureInfo.InvariantCulture)
        {
        }

        public SetupLanguagePair(CultureInfo sourceLanguage, CultureInfo targetLanguage)
        {
            // Every part starts as a new default object, so a pair holds all five parts, and
            // Active is on.
            SourceLanguage = sourceLanguage;
            TargetLanguage = targetLanguage;
            Active = true;
            TranslationMemories = new SetupTranslationMemories();
            Search = new SetupSearch();
            Penalties = new SetupPenalties();
            Filters = new SetupFilters();
            Update = new SetupUpdate();
        }

        /// <summary>
        /// The memories and update settings are compared by their own operators (which leave out
        /// a memory's fields and users); search, penalties and filters by what they save.
        /// </summary>
        public static bool operator ==(SetupLanguagePair a, SetupLanguagePair b)
        {
            if (Object.ReferenceEquals(a, b))
                return true;

            // Casting to object keeps these null checks from calling this operator again; two
            // nulls were already equal through ReferenceEquals.
            if (((object)a == null) || ((object)b == null))
                return false;

            // Two pairs whose Search objects are different instances but save the same XML text
            // count as equal here.
            return a.Active == b.Active &&
                    a.GetLanguageDirection() == b.GetLanguageDirection() &&
                    (a.TranslationMemories as SetupTranslationMemories) == (b.TranslationMemories as SetupTranslationMemories) &&
                    (a.Update as SetupUpdate) == (b.Update as SetupUpdate) &&
                    ToXml(a.Search) == ToXml(b.Search) &&
                    ToXml(a.Penalties) == ToXml(b.Penalties) &&
                    ToXml(a.Filters) == ToXml(b.Filters);
        }

        public static bool operator !=(SetupLanguagePair a, SetupLanguagePair b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is SetupLanguagePair && this == (SetupLanguagePair)obj;
        }

        private static string ToXml(IBaseSetup setup)
        {
            // The text is built into a string without indentation, so two parts are equal when
            // every element and attribute they write is the same and in the same order.
            StringWriter text = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(text);
            setup.Save(writer);
            // Flush moves the writer's buffered output into the StringWriter before its text is
            // read.
            writer.Flush();
            return text.ToString();
        }

        #region ISetupLanguagePair Interface

        public bool Active { get; set; }

        public CultureInfo SourceLanguage { get; private set; }

        public CultureInfo TargetLanguage { get; private set; }

        public ISetupTranslationMemories TranslationMemories { get; set; }

        public ISetupSearch Search { get; set; }

        public ISetupPenalties Penalties { get; set; }

        public ISetupFilters Filters { get; set; }

        public ISetupUpdate Update { get; set; }

        public bool IsTranslationMemoryExist(string id)
        {
            return TranslationMemories.IsTranslationMemoryExist(id);
        }

        public bool IsAnyTMForUpdate()
        {
            // The memories return a memory for update or null, so any result other than null means
            // there is one.
            return TranslationMemories.IsAnyTranslationMemoryForUpdate() != null;
        }

        public bool IsMatchesOnlyFromFirstTM()
        {
            return Search.SearchMode == PESearchMode.MatchesFromFirst;
        }

        public int GetTranslationMemoryCount()
        {
            return TranslationMemories.GetTranslationMemoryCount();
        }

        public string GetLanguageDirection()
        {
            return PTools.GetLanguageDirection(SourceLanguage, TargetLanguage);
        }

        public ISetupTranslationMemory GetTranslationMemory(string id)
        {
            return TranslationMemories.GetTranslationMemory(id);
        }

        public ISetupTranslationMemory GetTranslationMemory(int index)
        {
            return TranslationMemories.GetTranslationMemory(index);
        }

        /// <summary>
        /// The memory is added under its Uri, its ID.
        /// </summary>
        public void AddTranslationMemory(ISetupTranslationMemory transMemory)
        {
            // The memory's Uri serves as its ID, the key that GetTranslationMemory(id) and
            // IsTranslationMemoryExist look up.
            TranslationMemories.AddTranslationMemory(transMemory.Uri, transMemory);
        }

        public void ClearLanguagePair()
        {
            // Only the memories are removed; the search, penalty, filter and update settings stay.
            TranslationMemories.RemoveAllTranslationMemories();
        }

        #endregion

        #region IBaseSetup Interface

        /// <summary>
        /// Reads the pair from the LanguagePair element the reader stands on up to its end.
        /// </summary>
        public bool Load(XmlTextReader xmlTextReader)
        {
            // A missing attribute makes GetCultureInfo throw ArgumentNullException, and an unknown
            // name makes it throw CultureNotFoundException.
            SourceLanguage = CultureInfo.GetCultureInfo(xmlTextReader.GetAttribute("source"));
            TargetLanguage = CultureInfo.GetCultureInfo(xmlTextReader.GetAttribute("target"));
            // Only the text 1 makes the pair active.
            Active = xmlTextReader.GetAttribute("active") == "1";
            if (xmlTextReader.IsEmptyElement)
            {
                return true;
            }
            // Children are matched by name, so they may come in any order, and a part with no
            // element in the file keeps what it held.
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.Element)
                {
                    // The memories' and the update's readers read on to their end tag, which an
                    // empty element does not have.
                    switch (xmlTextReader.Name)
                    {
                        case "TranslationMemories":
                            if (!xmlTextReader.IsEmptyElement)
                                TranslationMemories.Load(xmlTextReader);
                            break;
                        case "SearchOptions":
                            // The search, penalty and filter readers are called on empty elements
                            // too; the filters' reader returns at once on an empty element.
                            Search.Load(xmlTextReader);
                            break;
                        case "PenaltyOptions":
                            Penalties.Load(xmlTextReader);
                            break;
                        case "FilterOptions":
                            Filters.Load(xmlTextReader);
                            break;
                        case "UpdateOptions":
                            if (!xmlTextReader.IsEmptyElement)
                                Update.Load(xmlTextReader);
                            break;
                    }
                }
                // Each part's reader leaves the reader on its own end tag, so the loop goes on
                // with the next child until the pair's end tag.
                if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name.Equals("LanguagePair"))
                {
                    break;
                }
            }
            return true;
        }

        public bool Save(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("LanguagePair");
            // The cultures are written by their names, which Load passes back to GetCultureInfo.
            xmlTextWriter.WriteAttributeString("source", SourceLanguage.Name);
            xmlTextWriter.WriteAttributeString("target", TargetLanguage.Name);
            xmlTextWriter.WriteAttributeString("active", Active ? "1" : "0");
            TranslationMemories.Save(xmlTextWriter);
            Search.Save(xmlTextWriter);
            Penalties.Save(xmlTextWriter);
            Filters.Save(xmlTextWriter);
            Update.Save(xmlTextWriter);
            xmlTextWriter.WriteEndElement();
            return true;
        }

        public object Clone()
        {
            // The cultures are passed to the new pair as they are, while each part is copied
            // through its own Clone.
            SetupLanguagePair copy = new SetupLanguagePair(SourceLanguage, TargetLanguage);
            copy.Active = Active;
            copy.TranslationMemories = (ISetupTranslationMemories)TranslationMemories.Clone();
            copy.Search = (ISetupSearch)Search.Clone();
            copy.Penalties = (ISetupPenalties)Penalties.Clone();
            copy.Filters = (ISetupFilters)Filters.Clone();
            copy.Update = (ISetupUpdate)Update.Clone();
            return copy;
        }

        #endregion
    }
}
