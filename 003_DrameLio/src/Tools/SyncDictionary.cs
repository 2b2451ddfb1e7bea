using System;
using System.Collections.Generic;

namespace DrameLio.Tools
{
    /// <summary>
    /// A dictionary that several threads may use at once. It keeps the order the entries were
    /// added in, and Values is a copy, so it can be enumerated while others add.
    /// </summary>
    public class SyncDictionary<K, V>
    {
        private readonly KeyedList<K, V> _items = new KeyedList<K, V>();

        /// <summary>
        /// As a dictionary, refuses a key that is already there.
        /// </summary>
        public void Add(K key, V value)
        {
            lock (_items)
            {
                if (_items.ContainsKey(key))
                {
                    throw new ArgumentException("An item with the same key has already been added: " + key);
                }
                _items.Add(key, value);
            }
        }

        public bool ContainsKey(K key)
        {
            lock (_items)
            {
                return _items.ContainsKey(key);
            }
        }

        public bool TryGetValue(K key, out V value)
        {
            lock (_items)
            {
                return _items.TryGetValue(key, out value);
            }
        }

        public int Count
        {
            get
            {
                lock (_items)
                {
                    return _items.Count;
                }
            }
        }

        public List<V> Values
        {
            get
            {
                lock (_items)
                {
                    return _items.ConvertAll(item => item.Value);
                }
            }
        }

        public void Clear()
        {
            lock (_items)
            {
                _items.Clear();
            }
        }
    }
}
