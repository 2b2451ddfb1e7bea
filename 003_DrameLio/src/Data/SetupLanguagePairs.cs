using System;
using System.Collections.Generic;
using System.Xml;
using DrameLio.Contracts;
using DrameLio.Tools;

namespace DrameLio.Data
{
    /// <summary>
    /// The language pairs of the settings, in the order they were added, keyed by language
    /// direction (element LanguagePairs). The memories of all pairs together are indexed pair by
    /// pair, as the host's connection list shows them.
    /// </summary>
    public class SetupLanguagePairs : ISetupLanguagePairs
    {
        private KeyedList<string, ISetupLanguagePair> _languagePairs = new KeyedList<string, ISetupLanguagePair>();

        public bool IsLanguagePairExist(string languageDirection)
        {
            return _languagePairs.ContainsKey(languageDirection);
        }

        public int GetLanguagePairCount()
        {
            return _languagePairs.Count;
        }

        public int GetTranslationMemoryCount()
        {
            int count = 0;
            foreach (KeyValuePair<string, ISetupLanguagePair> pair in _languagePairs)
            {
                count += pair.Value.GetTranslationMemoryCount();
            }
            return count;
        }

        public int GetLanguagePairIndex(string languageDirection)
        {
            return _languagePairs.IndexOfKey(languageDirection);
        }

        public string GetLanguagePairKey(int index)
        {
            return _languagePairs[index].Key;
        }

        public ISetupLanguagePair GetLanguagePair(int index)
        {
            return _languagePairs.GetValue(index);
        }

        /// <summary>
        /// Null when no pair has the direction.
        /// </summary>
        public ISetupLanguagePair GetLanguagePair(string languageDirection)
        {
            ISetupLanguagePair languagePair;
            _languagePairs.TryGetValue(languageDirection, out languagePair);
            return languagePair;
        }

        /// <summary>
        /// The memory at the index counted over the memories of all pairs; null past the last.
        /// </summary>
        public ISetupTranslationMemory GetTranslationMemory(int index)
        {
            foreach (KeyValuePair<string, ISetupLanguagePair> pair in _languagePairs)
            {
                if (index < pair.Value.GetTranslationMemoryCount())
                {
                    return pair.Value.GetTranslationMemory(index);
                }
                index -= pair.Value.GetTranslationMemoryCount();
            }
            return null;
        }

        /// <summary>
        /// The memory with the ID in the first pair that has it; null when none has.
        /// </summary>
        public ISetupTranslationMemory GetTranslationMemory(string id)
        {
            foreach (KeyValuePair<string, ISetupLanguagePair> pair in _languagePairs)
            {
                if (pair.Value.IsTranslationMemoryExist(id))
                {
                    return pair.Value.GetTranslationMemory(id);
                }
            }
            return null;
        }

        /// <summary>
        /// A pair whose direction is already there is not added.
        /// </summary>
        public bool AddLangaugePair(ISetupLanguagePair languagePair)
        {
            string languageDirection = languagePair.GetLanguageDirection();
            if (IsLanguagePairExist(languageDirection))
            {
                return false;
            }
            _languagePairs.Add(languageDirection, languagePair);
            return true;
        }

        public bool RemoveLanguagePair(string languageDirection)
        {
            return _languagePairs.Remove(languageDirection);
        }

        public void ClearLanguagePairs()
        {
            _languagePairs.Clear();
        }

        /// <summary>
        /// Reads the LanguagePair elements up to the end of the LanguagePairs element the reader
        /// stands on.
        /// </summary>
        public bool Load(XmlTextReader xmlTextReader)
        {
            if (xmlTextReader.IsEmptyElement)
            {
                return true;
            }
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.Name.Equals("LanguagePair"))
                {
                    ISetupLanguagePair languagePair = new SetupLanguagePair();
                    languagePair.Load(xmlTextReader);
                    AddLangaugePair(languagePair);
                }
                if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name.Equals("LanguagePairs"))
                {
                    break;
                }
            }
            return true;
        }

        public bool Save(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("LanguagePairs");
            foreach (KeyValuePair<string, ISetupLanguagePair> pair in _languagePairs)
            {
                pair.Value.Save(xmlTextWriter);
            }
            xmlTextWriter.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Reads the first LanguagePairs element of the file.
        /// </summary>
        public bool Load(string filePath)
        {
            using (XmlTextReader reader = new XmlTextReader(filePath))
            {
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("LanguagePairs"))
                    {
                        return Load(reader);
                    }
                }
            }
            return false;
        }

        public bool Save(string filePath)
        {
            using (XmlTextWriter writer = new XmlTextWriter(filePath, null))
            {
                writer.Formatting = Formatting.Indented;
                return Save(writer);
            }
        }

        public object Clone()
        {
            SetupLanguagePairs copy = new SetupLanguagePairs();
            foreach (KeyValuePair<string, ISetupLanguagePair> pair in _languagePairs)
            {
                copy.AddLangaugePair((ISetupLanguagePair)pair.Value.Clone());
            }
            return copy;
        }
    }
}
