/*
 * Holds the translation memory connections in a list and locks on the list itself, so adding,
 * looking up and removing can be called from several threads. Entries are found either by position
 * or by exact match on the connection string. An out-of-range index or an unmatched name returns
 * null or does nothing instead of throwing. Duplicates are not rejected, so a name lookup returns
 * the first match and a name removal removes only that first entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DrameLio.Contracts;

namespace DrameLio.Data
{
    public class TMConnectionList : ITMConnectionList
    {
        /// <summary>
        /// This list is also the lock object for every locked member. It is assigned once in the
        /// constructor and not replaced afterwards.
        /// </summary>
        List<ITMConnection> _connections;

        public TMConnectionList()
        {
            _connections = new List<ITMConnection>();
        }

        public int GetCount()
        {
            int size;
            lock (_connections)
            {
                size = (_connections == null) ? 0 : _connections.Count;
            }
            return(size);
        }

        public void AddConnection(ITMConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException();
            }
            lock (_connections)
            {
                _connections.Add(connection);
            }
        }

        //----------------------------------------------------------
        public ITMConnection GetConnection(int index)
        {
            // An index outside 0..Count-1 falls through and returns null. For example, index 3 on
            // a list of three entries returns null.
            lock (_connections)
            {
                if ((index >= 0) && (index < _connections.Count))  
                {
                    return (_connections[index]);
                }
            }
            return(null);
        }
        //----------------------------------------------------------
        public ITMConnection GetConnection(String name)
        {

            // Null and empty names both raise ArgumentNullException. The comparison below is
            // against ConnString, not Name, and string == compares ordinally and case-sensitively.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException();
            }

            lock (_connections)
            {
                foreach (var setup in _connections)
                {
                    if (setup.ConnString == name)
                    {
                        return (setup);
                    }
                }
            }

            return (null);
        }
        //----------------------------------------------------------
        public void RemoveConnection(int index)
        {
            lock (_connections)
            {
                if ((index >= 0) && (index < _connections.Count))  
                {
                    _connections.RemoveAt(index);
                }
            }
        }

        public void RemoveConnection(String name)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException();
            }
            lock (_connections)
            {
                // i follows the position of the current element so it can be removed by index. The
                // break right after RemoveAt is needed because changing the list invalidates the
                // foreach enumerator.
                int i = 0;
                foreach (TMConnection setup in _connections)
                {
                    if (setup.ConnString == name)
                    {
                        _connections.RemoveAt(i);
                        break;
                    }
                    i++;
                }
            }
            return;
        }
        //-------------------------------------------------------------
        public void RemoveAllConnections()
        {
            lock (_connections)
            {
                _connections.Clear();
            }
        }
        //-------------------------------------------------------------
        public IEnumerator GetEnumerator()
        {
            // Returns the underlying List enumerator. If the list is changed while the enumerator
            // is being walked, its next MoveNext throws InvalidOperationException.
            return (IEnumerator)(_connections.GetEnumerator());
        }
    }
}
