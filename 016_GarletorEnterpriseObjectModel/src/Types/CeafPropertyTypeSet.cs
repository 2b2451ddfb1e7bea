/*
 * Keeps properties grouped by name, compared without case through an upper-cased key, with each
 * name holding an Entry whose list carries one value or, when there are several, an array. Append
 * accumulates values as existing data, while Add with isNew replaces the list and marks the entry
 * new. Each Entry listens to its items' Modified event to mark itself modified. Lookups, Count,
 * CopyTo and enumeration walk the entries' lists, and WriteXml writes them out, optionally only
 * the entries that are new or modified.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel.Types
{
    internal class CeafPropertyTypeSet<T> : ICollection<T>, IXmlSerializable where T : ICeafPropertyBase
    {
        #region Entry Class

        /// <summary>
        /// Holds every value for one name. IsModified turns true on the first Modified event from
        /// any held item and nothing here turns it back; IsArray means two or more values.
        /// </summary>
        private class Entry
        {
            #region Public Members

            public List<T> Items { get; private set; }

            public bool IsModified { get; private set; }

            public bool IsNew { get; private set; }

            public bool IsArray
            {
                get
                {
                    return Items != null && Items.Count > 1;
                }
            }

            public bool IsEmpty
            {
                get
                {
                    return Items == null || Items.Count == 0;
                }
            }

            public void Set(IEnumerable<T> items)
            {
                Set(items, true);
            }

            /// <summary>
            /// Replaces the whole list with items and sets IsNew to isNew outright, so it can also
            /// clear the flag; each item gets the Modified handler.
            /// </summary>
            public void Set(IEnumerable<T> items, bool isNew)
            {
                if (items == null)
                    throw new ArgumentNullException("items");

                IsNew = isNew;

                if (Items == null)
                {
                    Items = new List<T>();
                }
                else
                {
                    Items.Clear();
                }
                
                foreach (T item in items)
                {
                    item.Modified += new EventHandler<EventArgs>(listItem_Modified);

                    Items.Add(item);
                }
            }

            public void Add(T item)
            {
                Add(item, true);
            }

            /// <summary>
            /// With isNew true, earlier values are cleared first, so [a, b] followed by Add(c)
            /// leaves [c]. With isNew false the value is appended, so Append(a) then Append(b)
            /// gives [a, b] and IsArray true. IsNew is ORed, so once true it stays true through
            /// later appends.
            /// </summary>
            public void Add(T item, bool isNew)
            {
                if (item == null)
                    throw new ArgumentNullException("item");

                item.Modified += new EventHandler<EventArgs>(listItem_Modified);
                IsNew = IsNew || isNew;

                if (Items == null)
                {
                    Items = new List<T>();
                }
                else if (isNew)
                {
                    Items.Clear();
                }

                Items.Add(item);
            }

            #endregion

            #region Private Members

            private void listItem_Modified(object sender, EventArgs e)
            {
                if (!IsModified)
                    IsModified = true;
            }

            #endregion
        }

        #endregion

        #region Data Members

        private readonly Dictionary<string, Entry> _properties = new Dictionary<string, Entry>();

        #endregion

        #region Public Members

        public bool IsModified
        {
            get 
            {
                return _properties.Values.Where(p => p.IsModified).ToArray().Length > 0;
            }
        }

        public bool IsNew
        {
            get 
            {
                return _properties.Values.Where(p => p.IsNew).ToArray().Length > 0;
            }
        }

        /// <summary>
        /// Upper-casing with the invariant culture makes name and NAME share one entry; null or
        /// empty names throw.
        /// </summary>
        public static string ToKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");

            return key.ToUpperInvariant();
        }

        public static string ToKey(T item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            return item.Name.ToUpperInvariant();
        }

        /// <summary>
        /// Adds a value without marking it new, so repeated names from loaded data build up an
        /// array instead of replacing each other.
        /// </summary>
        public void Append(T item)
        {
            string key = ToKey(item);

            if (!_properties.Keys.Contains(key))
            {
                _properties.Add(key, new Entry());
            }

            _properties[key].Add(item, false);
        }

        /// <summary>
        /// Uses the first element's name as the key for all of them and replaces that entry's list
        /// via Set, marking it new; an empty array fails at items[0] before any entry is made.
        /// </summary>
        public void Add(T[] items)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            string key = ToKey(items[0].Name);

            if (!_properties.Keys.Contains(key))
            {
                _properties.Add(key, new Entry());            
            }

            _properties[key].Set(items);
        }

        #endregion

        #region ICollection<T> Interface Implementation

        public void Add(T item)
        {
            Add(item, true);
        }

        /// <summary>
        /// Creates the entry on first use of a key; with isNew true, the ICollection Add default,
        /// the item replaces any values already under that name.
        /// </summary>
        public void Add(T item, bool isNew)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            string key = ToKey(item);

            if (!_properties.Keys.Contains(key))
            {
                _properties.Add(key, new Entry());
            }

            _properties[key].Add(item, isNew);
        }

        public void Clear()
        {
            _properties.Clear();
        }

        public bool Contains(T item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // Keys are upper-cased, so this case-blind compare matches the item's name in any
            // casing; it checks the name only, not this exact item.
            return _properties.Keys.Where(p => p.Equals(item.Name, StringComparison.OrdinalIgnoreCase)).Count() > 0;
        }

        public bool Contains(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("propertyName");

            return _properties.Keys.Where(k => (k.Equals(propertyName, StringComparison.OrdinalIgnoreCase))).Count() > 0;
        }

        public bool IsArray(string definitionName)
        {
            // Null or empty names throw in ToKey; an unknown name gives false.
            string key = ToKey(definitionName);

            return (_properties.Keys.Contains(key) && _properties[key].IsArray);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Copies through a fresh list, so the usual List.CopyTo bounds checks apply to array
            // and arrayIndex.
            GetItems().CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of elements contained in the ICollection<T>.
        /// </summary>
        public int Count
        {
            // Counts every value under every name, matching what CopyTo and the enumerator yield.
            get { return _properties.Values.Sum(e => e.IsEmpty ? 0 : e.Items.Count); }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // Removes the whole entry for the item's name, all values with it, not just this one
            // item.
            return _properties.Remove(ToKey(item));
        }

        public bool Remove(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("propertyName");

            return _properties.Remove(ToKey(propertyName));
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (Entry entry in _properties.Values)
            {
                foreach (var item in entry.Items)
                {
                    yield return item;
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
        #endregion

        #region Public Members

        public List<T> GetItems()
        {
            var result = new List<T>();

            foreach (T item in this)
            {
                result.Add(item);
            }

            return result;
        }

        public T GetItem(string propertyName)
        {
            return GetItem(propertyName, false);
        }

        public T GetItem(string propertyName, bool throwIfNotFound)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("propertyName");

            string key = ToKey(propertyName);

            // An entry left with no items counts as not found, the same as a missing key.
            if (_properties.Keys.Contains(key) && !_properties[key].IsEmpty)
            {
                return _properties[key].Items[0];
            }

            if (throwIfNotFound)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Item with propertyName:={0}, Not Found.", propertyName));
            }

            return default(T);
        }

        public List<T> GetItems(string propertyName)
        {
            return GetItems(propertyName, false);
        }

        public List<T> GetItems(string propertyName, bool throwIfNotFound)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("propertyName");

            string key = ToKey(propertyName);

            if (_properties.Keys.Contains(key) && !_properties[key].IsEmpty)
            {
                // Hands back the entry's own list, not a copy, so changes to it change the set.
                return _properties[key].Items;
            }

            if (throwIfNotFound)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Items with propertyName:={0}, Not Found.", propertyName));
            }

            // A missing name gives a new empty list rather than null.
            return new List<T>();
        }

        #endregion

        #region IXmlSerializable Interface Implementation

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return (null);
        }

        public void ReadXml(XmlReader reader)
        {
            // Reading is not supported; the set is filled through Add and Append instead.
            throw new NotSupportedException();
        }

        public void WriteXml(XmlWriter writer)
        {
            // These default options leave out the Modified flag, so every entry is written.
            WriteXml(writer, CeafSerializationOptions.Contextual | CeafSerializationOptions.Relationships | CeafSerializationOptions.Children);
        }

        public void WriteXml(XmlWriter writer, CeafSerializationOptions options)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            foreach (Entry entry in _properties.Values)
            {
                // With the Modified option only new or modified entries are written; each item's
                // own WriteXml may still skip itself, as CeafValueProperty.WriteXml does for an
                // unchanged value that is not new.
                if ((options & CeafSerializationOptions.Modified) != CeafSerializationOptions.Modified || entry.IsModified || entry.IsNew)
                {
                    foreach (var item in entry.Items)
                    {
                        item.WriteXml(writer, options);
                    }
                }
            }
        }

        #endregion
    }
}
