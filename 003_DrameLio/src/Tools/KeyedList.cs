using System.Collections.Generic;

namespace DrameLio.Tools
{
    /// <summary>
    /// A list of key/value pairs that keeps the order they were added in and can be looked up by
    /// key; the first pair with a key wins.
    /// </summary>
    public class KeyedList<K, V> : List<KeyValuePair<K, V>>
    {
        public void Add(K key, V value)
        {
            Add(new KeyValuePair<K, V>(key, value));
        }

        public int IndexOfKey(K key)
        {
            return FindIndex(item => EqualityComparer<K>.Default.Equals(item.Key, key));
        }

        public bool ContainsKey(K key)
        {
            return IndexOfKey(key) >= 0;
        }

        public bool TryGetValue(K key, out V value)
        {
            int index = IndexOfKey(key);
            value = (index >= 0) ? this[index].Value : default(V);
            return index >= 0;
        }

        public V GetValue(int index)
        {
            return this[index].Value;
        }

        public bool Remove(K key)
        {
            int index = IndexOfKey(key);
            if (index >= 0)
            {
                RemoveAt(index);
            }
            return index >= 0;
        }
    }
}
