using System;
using System.Collections.Generic;

using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// Groups properties by name; each name maps to a list so a repeated name forms an array of
    /// values. Count reports total values, tracked in _propertyCount.
    /// </summary>
    internal class CeafPropertyCollection : ICollection<ICeafProperty>
    {
        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the CeafPropertyCollection class.
        /// </summary>
        public CeafPropertyCollection() : this(10)
        {
        }

        /// <summary>
        /// Initializes a new instance of the CeafPropertyCollection class.
        /// </summary>
        /// <param name="initialCapacity">The initial number of property names the collection can hold.</param>
        public CeafPropertyCollection(int initialCapacity)
        {
            // Zero is rejected even though a dictionary would accept it.
            if (initialCapacity <= 0)
            {
                throw new ArgumentOutOfRangeException("initialCapacity", initialCapacity, "initialCapacity must be > 0.");
            }

            _properties = new Dictionary<string, List<ICeafProperty>>(initialCapacity);
        }

        #endregion

        #region Public Members

        public bool IsModified
        {
            get
            {
                return _isModified;
            }
            internal set
            {
                _isModified = value;
            }
        }

        #endregion 

        #region ICollection<ICeafProperty> Interface Implementation

        /// <summary>
        /// Adds an item to the ICollection<ICeafProperty>.
        /// </summary>
        /// <param name="item">The object to add to the ICollection<ICeafProperty>.</param>
        /// <exception cref="System.NotSupportedException">Thrown if the collection is read-only.</exception>
        public void Add(ICeafProperty item)
        {
            if (_readOnly) 
                throw new NotSupportedException("The collection is read-only.");

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (item.Name == null)
            {
                throw new InvalidOperationException("ICeafProperty<T>.Name cannot be null.");
            }
            // The lock covers the dictionary and _propertyCount; the read-only and null checks run
            // before it.
            lock (_lock)
            {
                if (!_properties.ContainsKey(item.Name))
                {
                    // The first time we see a particular property, don't set IsArray.
                    _properties.Add(item.Name, new List<ICeafProperty>(2));
                }
                else
                {
                    // The second time we see the property, set IsArray = true on
                    // both the first ICeafProperty and the one we're adding to the collection.
                    if (_properties[item.Name].Count == 1)
                    {
                        // Only the first element needs flagging on the second add; from the third
                        // add on it is already marked.
                        _properties[item.Name][0].IsArray = true;
                    }
                    item.IsArray = true;
                }
                // Subscribes before storing so any later change to this value marks the collection
                // modified.
                item.Modified += _item_Modified;
                _properties[item.Name].Add(item);
                ++_propertyCount;
            }

        }

        /// <summary>
        /// Handler stays subscribed so every change of a value sets IsModified, including
        /// changes made after IsModified was reset.
        /// </summary>
        void _item_Modified(object sender, EventArgs e)
        {
            if (!_isModified)
                _isModified = true;
        }

        /// <summary>
        /// Removes all items from the ICollection<ICeafProperty>.
        /// </summary>
        /// <exception cref="System.NotSupportedException">Thrown if the collection is read-only.</exception>
        public void Clear()
        {
            if (_readOnly) throw new NotSupportedException("The collection is read-only.");
            lock (_lock)
            {
                // Items stay subscribed to _item_Modified after clearing, so a later change to a
                // removed value still marks this collection modified.
                _properties.Clear();
                _propertyCount = 0;
            }
        }

        /// <summary>
        /// Determines whether the ICollection<ICeafProperty> contains a specific value.
        /// </summary>
        /// <param name="item">the object to locate in the ICollection<ICeafProperty>.</param>
        /// <returns>true if the object is found in the ICollection<ICeafProperty>; otherwise, false.</returns>
        public bool Contains(ICeafProperty item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.Name == null)
            {
                throw new InvalidOperationException("ICeafProperty<T>.Name cannot be null.");
            }
            // The item itself must be stored, not just another value under its name.
            return Contains(item.Name) && _properties[item.Name].Contains(item);
        }

        /// <summary>
        /// Determines whether the CeafPropertyCollection contains a specific value.
        /// </summary>
        /// <param name="name">The name to locate in the CeafPropertyCollection.</param>
        /// <returns>true if the name is found in the CeafPropertyCollection; otherwise, false.</returns>
        public bool Contains(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Runs without the lock, unlike FindFirst and FindAll.
            return _properties.ContainsKey(name);
        }

        /// <summary>
        /// Return the first occurrence of a <paramref name="name"/> value in the CeafPropertyCollection.
        /// </summary>
        /// <param name="name">The name to locate in the CeafPropertyCollection.</param>
        /// <returns>The first matching property, or null if none is found.</returns>
        internal ICeafProperty FindFirst(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            lock (_lock)
            {
                if (_properties.ContainsKey(name))
                {
                    // Index 0 is safe because a name is only added together with its first value.
                    return _properties[name][0];
                }
            }
            return null;
        }

        /// <summary>
        /// Return the property values that match the search <paramref name="name"/>.
        /// </summary>
        /// <param name="name">The name to locate in the CeafPropertyCollection.</param>
        /// <returns>A collection of ICeafProperty values.</returns>
        internal List<ICeafProperty> FindAll(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            lock (_lock)
            {
                if (_properties.ContainsKey(name))
                {
                    // Returns the internal list itself, so changes by the caller alter the
                    // collection without locking or count updates.
                    return _properties[name];
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the entire ICollection<ICeafProperty> to a compatible one-dimensional System.Array, starting at a particular System.Array index.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from ICollection<ICeafProperty>. The System.Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(ICeafProperty[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("arrayIndex", "arrayIndex must be >= 0.");
            }

            // Compares against total values, not Count, because the enumerator yields every value
            // under every name; this check runs outside the lock.
            if ((array.Length - arrayIndex) < _propertyCount)
            {
                throw new ArgumentException("Insufficient space for CopyTo.");
            }
            lock (_lock)
            {
                var enumerator = GetEnumerator();
                if (enumerator != null)
                {
                    // Starts one before arrayIndex because the index is incremented before each
                    // write; with arrayIndex 2, the first value lands at 2.
                    var index = arrayIndex - 1;

                    while (enumerator.MoveNext())
                    {
                        ++index;
                        array[index] = enumerator.Current;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of elements contained in the ICollection<ICeafProperty>.
        /// </summary>
        public int Count
        {
            get
            {
                int count;
                lock (_lock)
                {
                    // Number of values, not distinct names: two values under one name give a Count
                    // of 2.
                    count = _propertyCount;
                }
                return count;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the collection is read-only.  If the collection is read-only,
        /// operations that modify the collection throw an exception.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _readOnly;
            }
            internal set
            {
                _readOnly = value;
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the ICollection<ICeafProperty>.
        /// </summary>
        /// <param name="item">The object to remove from the ICollection<ICeafProperty>.</param>
        /// <returns>true if <paramref name="item"/> was successfully removed from the ICollection<ICeafProperty>;  otherwise, false. This method also returns false if <paramref name="item"/> is not found in the original ICollection<ICeafProperty>.</returns>
        /// <exception cref="System.NotSupportedException">Thrown if the collection is read-only.</exception>
        public bool Remove(ICeafProperty item)
        {
            if (_readOnly) 
                throw new NotSupportedException("The collection is read-only.");

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.Name == null)
            {
                throw new InvalidOperationException("ICeafProperty<T>.Name cannot be null.");
            }
            lock (_lock)
            {
                // Only this value is removed; the name goes once its last value is gone, so
                // FindFirst never meets an empty list.
                if (_properties.ContainsKey(item.Name) && _properties[item.Name].Remove(item))
                {
                    --_propertyCount;
                    if (_properties[item.Name].Count == 0)
                    {
                        _properties.Remove(item.Name);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the CeafPropertyCollection.
        /// </summary>
        /// <param name="propertyName">The property name to remove from the CeafPropertyCollection.</param>
        /// <returns>true if <paramref name="propertyName"/> was successfully removed from the CeafPropertyCollection;  otherwise, false. This method also returns false if <paramref name="propertyName"/> is not found in the original CeafPropertyCollection.</returns>
        /// <exception cref="System.NotSupportedException">Thrown if the collection is read-only.</exception>
        public bool Remove(string propertyName)
        {
            if (_readOnly) 
                throw new NotSupportedException("The collection is read-only.");

            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }
            lock (_lock)
            {
                if (_properties.ContainsKey(propertyName))
                {
                    // Subtracts all values of the name so _propertyCount stays equal to the total
                    // values; e.g. 5 values with 3 under the removed name leaves 2.
                    _propertyCount -= _properties[propertyName].Count;
                    return _properties.Remove(propertyName);
                }
            }
            return false;
        }

        /// <summary>
        /// Takes no lock; changing the collection while enumerating makes the dictionary throw.
        /// </summary>
        public IEnumerator<ICeafProperty> GetEnumerator()
        {
            foreach (List<ICeafProperty> valueList in _properties.Values)
            {
                foreach (var prop in valueList)
                {
                    yield return prop;
                }
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the properties of the CeafPropertyCollection.
        /// </summary>
        /// <returns>An enumerator that iterates through the CeafPropertyCollection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Private Data Members

        /// <summary>
        /// A collection of CeafProperty objects.
        /// </summary>
        private readonly Dictionary<string, List<ICeafProperty>> _properties;
        private int _propertyCount;
        private bool _isModified;
        private bool _readOnly;

        private readonly Object _lock = new Object();
        #endregion
    }
}
