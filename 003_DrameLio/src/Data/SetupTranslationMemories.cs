/*
 * Keeps an ordered list of translation-memory setups, each reachable by a string key or by its
 * position, so the order can be changed and is kept when the list is written out. Load reads each
 * TranslationMemory element, hands the rest of it to a new SetupTranslationMemory and stops at the
 * TranslationMemories end tag. Save writes the entries back in list order under that same wrapper
 * element. Equality compares two collections position by position, and Clone copies each entry
 * through its own Clone.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DrameLio.Contracts;
using DrameLio.Tools;

namespace DrameLio.Data
{
    public class SetupTranslationMemories : ISetupTranslationMemories
    {
        /// <summary>
        /// Insertion order is significant: index access, MoveUp/MoveDown, equality and Save all
        /// follow it.
        /// </summary>
        private KeyedList<string, ISetupTranslationMemory> _translationMemories;

        public SetupTranslationMemories()
        {
            _translationMemories = new KeyedList<string, ISetupTranslationMemory>();
        }

        /// <summary>
        /// Order-sensitive: collections holding the same entries in different orders, such as [A,B]
        /// and [B,A], compare unequal because entries are matched by index.
        /// </summary>
        public static bool operator ==(SetupTranslationMemories a, SetupTranslationMemories b)
        {
            if (Object.ReferenceEquals(a, b))
                return true;

            if (((object)a == null) || ((object)b == null))
                return false;

            if (a.GetTranslationMemoryCount() != b.GetTranslationMemoryCount())
                return false;

            for (int i = 0; i < a.GetTranslationMemoryCount(); i++)
            {
                SetupTranslationMemory tmA = a.GetTranslationMemory(i) as SetupTranslationMemory;
                SetupTranslationMemory tmB = b.GetTranslationMemory(i) as SetupTranslationMemory;

                // Uses SetupTranslationMemory's operator, which compares the scalar settings only
                // and not field definitions or users.
                if (tmA != tmB)
                    return false;
            }

            return true;
        }

        public static bool operator !=(SetupTranslationMemories a, SetupTranslationMemories b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The runtime types must match exactly, so an instance of a derived class never equals a
        /// base instance here.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (this.GetType() != obj.GetType())
                return false;

            SetupTranslationMemories p = obj as SetupTranslationMemories;
            if ((object)p == null)
                return false;

            if (this.GetTranslationMemoryCount() != p.GetTranslationMemoryCount())
                return false;

            for (int i = 0; i < this.GetTranslationMemoryCount(); i++)
            {
                SetupTranslationMemory tmA = this.GetTranslationMemory(i) as SetupTranslationMemory;
                SetupTranslationMemory tmB = p.GetTranslationMemory(i) as SetupTranslationMemory;

                if (tmA != tmB)
                    return false;
            }

            return true;
        }

        public int GetTranslationMemoryCount()
        {
            return _translationMemories.Count;
        }

        /// <summary>
        /// A null or empty id throws instead of returning false.
        /// </summary>
        public bool IsTranslationMemoryExist(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException();

            return _translationMemories.ContainsKey(id);
        }

        /// <summary>
        /// Returns the first entry in list order whose IsForUpdate is true, or null when none is.
        /// </summary>
        public ISetupTranslationMemory IsAnyTranslationMemoryForUpdate()
        {
            foreach (KeyValuePair<string, ISetupTranslationMemory> item in _translationMemories)
            {
                if (item.Value.IsForUpdate())
                    return item.Value;
            }
            return null;
        }

        /// <summary>
        /// A name that is already present is silently ignored, so the first entry added under a key
        /// keeps both its value and its position.
        /// </summary>
        public void AddTranslationMemory(string name, ISetupTranslationMemory translationMemory)
        {
            if (string.IsNullOrEmpty(name) || translationMemory == null)
                throw new ArgumentNullException();
            if (!_translationMemories.ContainsKey(name))
                _translationMemories.Add(name, translationMemory);
        }

        public ISetupTranslationMemory GetTranslationMemory(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException();

            ISetupTranslationMemory tm = null;
            // A missing key leaves tm at null, so unknown ids return null rather than throwing.
            if (_translationMemories.ContainsKey(id))
                _translationMemories.TryGetValue(id, out tm);

            return tm;
        }

        /// <summary>
        /// Valid indexes run from 0 to Count-1.
        /// </summary>
        public ISetupTranslationMemory GetTranslationMemory(int index)
        {
            if (index < 0 || index >= GetTranslationMemoryCount())
                throw new IndexOutOfRangeException();

            return _translationMemories.GetValue(index);
        }

        public void RemoveTranslationMemory(int index)
        {
            if (index < 0 || index >= GetTranslationMemoryCount())
                throw new IndexOutOfRangeException();

            _translationMemories.RemoveAt(index);
        }

        public void RemoveAllTranslationMemories()
        {
            _translationMemories.Clear();
        }

        /// <summary>
        /// Swaps the entry with its predecessor by removing it and reinserting one place earlier;
        /// for example MoveUp(2) on [A,B,C] gives [A,C,B]. Index 0 and a one-entry list return
        /// false with no change.
        /// </summary>
        public bool MoveUpTranslationMemory(int index)
        {
            if ((index < 1) || (GetTranslationMemoryCount() == 1))
                return false;

            KeyValuePair<string, ISetupTranslationMemory> tmInfo = _translationMemories[index];
            _translationMemories.RemoveAt(index);
            _translationMemories.Insert(index-1, tmInfo);
            return true;
        }

        /// <summary>
        /// Mirror of MoveUp: MoveDown(0) on [A,B,C] gives [B,A,C]. The last index, a negative index
        /// or a one-entry list return false.
        /// </summary>
        public bool MoveDownTranslationMemory(int index)
        {
            int count = GetTranslationMemoryCount();
            if ((index == (count - 1)) || (index < 0) || (count == 1))
                return false;

            KeyValuePair<string, ISetupTranslationMemory> tmInfo = _translationMemories[index];
            _translationMemories.RemoveAt(index);
            _translationMemories.Insert(index + 1, tmInfo);
            return true;
        }

        /// <summary>
        /// Expects the reader to be inside the TranslationMemories element. TranslationMemory
        /// elements without a name attribute are not loaded. Each loaded entry reads its own
        /// children up to its end tag, so this loop resumes after it.
        /// </summary>
        public bool Load(XmlTextReader xmlTextReader)
        {
            bool bRetVal = true;

            while (xmlTextReader.Read())
            {
                switch (xmlTextReader.NodeType)
                {
                    case XmlNodeType.Element:

                        if (xmlTextReader.Name == "TranslationMemory")
                        {
                            string fileName = xmlTextReader.GetAttribute("name");
                            if (!string.IsNullOrEmpty(fileName))
                            {
                                SetupTranslationMemory tms = new SetupTranslationMemory(fileName);
                                tms.Load(xmlTextReader);
                                // The entry is keyed by the Uri it read from TMUri, not by its
                                // name attribute.
                                _translationMemories.Add(tms.Uri, tms);
                            }
                        }
                        break;
                }

                // Exit the while loop.
                if (xmlTextReader.NodeType == XmlNodeType.EndElement &&
                    xmlTextReader.Name.Equals("TranslationMemories"))
                {
                    break;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// An empty collection still writes the wrapper element, so Load always finds its closing
        /// tag.
        /// </summary>
        public bool Save(XmlTextWriter xmlTextWriter)
        {
            bool bRetVal = true;

            xmlTextWriter.WriteStartElement("TranslationMemories");

            foreach (KeyValuePair<string, ISetupTranslationMemory> tm in _translationMemories)
            {
                tm.Value.Save(xmlTextWriter);
            }
            
            xmlTextWriter.WriteEndElement();

            return bRetVal;
        }

        /// <summary>
        /// Each entry is cloned and added under its existing key in the same order, so the copy
        /// holds its own entry objects.
        /// </summary>
        public object Clone()
        {
            ISetupTranslationMemories copyTMs = new SetupTranslationMemories();
            foreach (KeyValuePair<string, ISetupTranslationMemory> tm in _translationMemories)
            {
                copyTMs.AddTranslationMemory(tm.Key, (ISetupTranslationMemory)tm.Value.Clone());
            }
            return copyTMs;
        }
    }
}
