using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Platform;
using BelroTec.Security;
using BelroTec.Utilities;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Serializable dictionary of parameters.
    /// </summary>
    public sealed class Parameters : IParameters, IXmlSerializable
    {
        /// <summary>
        /// Stays null until something reads Items. WriteXml relies on that null to decide whether
        /// to write a Parameters element at all.
        /// </summary>
        private Dictionary<string, IParameter> _items;
        /// <summary>
        /// Guards every lookup and update of _items made through the typed getters, setters and the
        /// indexer.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Default constructor
        /// </summary>
        public Parameters()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="reader">XmlReader to read parameter from</param>
        public Parameters( XmlReader reader )
        {
            // Fills this instance from the reader. See ReadXml for where the reader is left
            // afterwards.
            ReadXml( reader );
        }

        /// <summary>
        /// Constructor taking size parameter.
        /// </summary>
        /// <param name="size">
        /// Sets the inital capacity of the underlying dictionary - 
        /// useful to set for efficient memory usage.
        /// </param>
        public Parameters( int size )
        {
            // Zero is rejected as well as negatives, so this constructor always pre-allocates at
            // least one slot.
            if( size <= 0 ) throw new ArgumentOutOfRangeException( "size" );
            _items = new Dictionary<string, IParameter>( size );
        }

        /// <summary>
        /// Exposed to assembly only.
        /// </summary>
        internal IDictionary<string, IParameter> Items
        {
            get
            {
                // Lazy allocation with a small default capacity. Any call that goes through Items,
                // including a plain ContainsParameter, makes the collection count as allocated for
                // WriteXml.
                if( _items == null )
                {
                    _items = new Dictionary<string, IParameter>( 5 );
                }

                return _items;
            }
        }


        #region Parameter Key handling

        // return the upper case form of the value.
        private static string _toKey( string value )
        {
            // Every key passes through here, so a null name always surfaces as
            // ArgumentNullException, with the parameter name reported as "value".
            if( value == null ) throw new ArgumentNullException( "value" );
            // Keys are case-insensitive. "isError", "IsError" and "ISERROR" all map to the key
            // "ISERROR". Invariant culture keeps the mapping the same whatever the thread culture
            // is.
            return value.ToUpperInvariant();
        }
        #endregion

        /// <summary>
        /// Typed value getter.
        /// </summary>
        /// <typeparam name="T">The type to return the value as.</typeparam>
        /// <param name="name">The name of the parameter to return.</param>
        /// <returns>
        /// The value of the parameter, or the default of T if not found.
        /// </returns>
        public T GetValue<T>( string name )
        {
            // Throws InvalidCastException when the stored parameter was created for a different T.
            // For example, a value set through SetValue(name, 5) is a Parameter<int>, so reading
            // it with GetValue<long> fails rather than converting.
            var parameter = _getParameter<T>( name );
            
            // A missing name is not an error. It yields default(T): null for strings, false for
            // bool, 0 for numbers, Guid.Empty and DateTime.MinValue.
            return parameter == null ? default(T) : parameter.Value;
        }

        /// <summary>
        /// Untyped lookup that returns null for a missing name. TaskActivator uses it to fill task
        /// properties without knowing each T.
        /// </summary>
        internal IParameter this[ string name ]
        {
            get
            {
                if( name == null ) throw new ArgumentNullException( "name" );
                var key = _toKey( name );
                lock( _lock )
                {
                    // The lookup is made under the lock so the check and the read see the same
                    // dictionary state.
                    if( Items.ContainsKey( key ) )
                    {
                        return Items[key];
                    }

                    // return null (don't throw an exception)
                    return null;
                }
            }
        }

        /// <summary>
        /// Checks whether a parameter exists in this instance.
        /// </summary>
        /// <param name="name">The name of the parameter, may not be Null</param>
        /// <returns></returns>
        public bool ContainsParameter( string name )
        {
            // Checked here, before the lock, so the exception reports "name" rather than "value"
            // from _toKey.
            if( name == null ) throw new ArgumentNullException( "name" );
            lock( _lock )
            {
                return Items.ContainsKey( _toKey( name ) );
            }
        }

        /// <summary>
        /// Checks whether a parameter exists in this instance, based on an enum.
        /// </summary>
        /// <param name="name">The well-known name of the property to check.</param>
        /// <returns><b>True</b> if this parameter is set.</returns>
        public bool ContainsParameter( WellKnownSystemProperty name )
        {
            // The key is the enum member's name, so renaming a WellKnownSystemProperty member
            // changes which stored parameter it finds.
            return ContainsParameter( name.ToString() );
        }

        /// <summary>
        /// Typed Array getter.
        /// </summary>
        /// <typeparam name="T">The type to return the array as.</typeparam>
        /// <remarks>
        /// Returns an array of T, will return an empty array of T if not found.
        /// </remarks>
        /// <param name="name">The name of the parameter to return.</param>
        /// <returns>Array of T</returns>
        public T[] GetArray<T>( string name )
        {
            // Uses the same cast as GetValue, so a scalar stored under another element type throws
            // here too.
            var parameter = _getParameter<T>( name );

            // A missing name gives a new zero-length array, never null, so callers can enumerate
            // the result without a null check.
            return parameter != null ?  parameter.ToArray() : new T[0];
        }
        
        /// <summary>
        /// Typed value setter.
        /// </summary>
        /// <typeparam name="T">The type to set the parameter to</typeparam>
        /// <param name="name">The name of the parameter to set.</param>
        /// <param name="value">The value of the parameter to set.</param>
        public void SetValue<T>( string name, T value )
        {
            // No null check on value here. For reference types only the string shorthand rejects
            // null.
            var key = _toKey( name );

            lock( _lock )
            {
                // Replaces any existing entry, whatever its T. Setting an int over a stored string
                // changes the type later getters must ask for.
                if( Items.ContainsKey( key ) )
                {
                    // The Parameter keeps the name as passed, with its casing, for serialization,
                    // while the dictionary key is upper case. A later set with different casing
                    // changes the stored name.
                    Items[key] = new Parameter<T>( name, value );
                }
                else
                {
                    Items.Add( key, new Parameter<T>( name, value ) );
                }
            }
        }

        /// <summary>
        /// Typed Array Setter
        /// </summary>
        /// <remarks>
        /// Represents an array of typed values that can be passed in to the parameter,
        /// to be exchange with third party business tasks and flows.
        /// </remarks>
        /// <typeparam name="T">
        /// the type of the parameter to return - simplest with a string.
        /// </typeparam>
        /// <param name="name">The name of the parameter</param>
        /// <param name="value">An array of values to set.</param>
        public void SetValue<T>( string name, T[] value )
        {
            // An empty array is rejected with ArgumentNullException as well, so a stored array
            // parameter always holds at least one element.
            if( value == null || value.Length == 0 ) throw new ArgumentNullException( "value" );

            var key = _toKey( name );

            lock( _lock )
            {
                if( Items.ContainsKey( key ) )
                {
                    Items[key] = new Parameter<T>( name, value );
                }
                else
                {
                    Items.Add( key, new Parameter<T>( name, value ) );
                }
            }
        }

        /// <summary>
        /// Shared by GetValue and GetArray. It returns null for a missing name, but throws
        /// InvalidCastException when the stored entry is not a Parameter&lt;T&gt;. That includes
        /// any other IParameter added through SetValue(IParameter).
        /// </summary>
        private Parameter<T> _getParameter<T>( string name )
        {
            var key = _toKey( name );
            lock( _lock )
            {
                if( Items.ContainsKey( key ) )
                {
                    return (Parameter<T>)Items[key];
                }

                // return null (don't throw an exception)
                return null;
            }
        }

        #region Set short hand
        
        /// <summary>
        /// Sets a string in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( string name, string value )
        {
            // Null strings are refused here, although the generic overload would accept them.
            if( value == null ) throw new ArgumentNullException( "value" );
            SetValue<String>( name, value );
        }
        /// <summary>
        /// Sets an array of strings in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The values of the setting</param>
        public void SetValue( string name, string[] value )
        {
            // Relies on the generic array overload to reject null and empty arrays.
            SetValue<String>( name, value );
        }
        /// <summary>
        /// Sets an integer in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( string name, int value )
        {
            // Stored as Parameter<int>. Read it back with GetInt32 or GetValue<int>; GetInt64
            // throws.
            SetValue<int>( name, value );
        }
        /// <summary>
        /// Sets an array of integers in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The values of the setting</param>
        public void SetValue( string name, int[] value )
        {
            SetValue<int>( name, value );
        }
        /// <summary>
        /// Sets a GUID in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( string name, Guid value )
        {
            SetValue<Guid>( name, value );
        }
        /// <summary>
        /// Sets an array of GUIDs in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The values of the setting</param>
        public void SetValue( string name, Guid[] value )
        {
            SetValue<Guid>( name, value );
        }
        /// <summary>
        /// Sets a long in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( string name, long value )
        {
            // Stored as Parameter<long>, distinct from the int overload, so the getter must match.
            SetValue<long>( name, value );
        }
        /// <summary>
        /// Sets an array of longs in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The values of the setting</param>
        public void SetValue( string name, long[] value )
        {
            SetValue<long>( name, value );
        }
        /// <summary>
        /// Sets a boolean in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( string name, bool value )
        {
            SetValue<bool>( name, value );
        }
        /// <summary>
        /// Sets an array of booleans in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The values of the setting</param>
        public void SetValue( string name, bool[] value )
        {
            SetValue<bool>( name, value );
        }
        /// <summary>
        /// Sets a date in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( string name, DateTime value )
        {
            SetValue<DateTime>( name, value );
        }
        /// <summary>
        /// Sets an array of dates in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The values of the setting</param>
        public void SetValue( string name, DateTime[] value )
        {
            SetValue<DateTime>( name, value );
        }
        /// <summary>
        /// Sets a double in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( string name, double value )
        {
            SetValue<double>( name, value );
        }
        /// <summary>
        /// Sets an array of doubles in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The values of the setting</param>
        public void SetValue( string name, double[] value )
        {
            SetValue<double>( name, value );
        }
        /// <summary>
        /// Sets an object token in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( string name, GarletorObjectToken value )
        {
            SetValue<GarletorObjectToken>( name, value );
        }
        /// <summary>
        /// Sets an array of object tokens in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The values of the setting</param>
        public void SetValue( string name, GarletorObjectToken[] value )
        {
            SetValue<GarletorObjectToken>( name, value );
        }
        /// <summary>
        /// Sets a resource token in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( string name, GarletorResourceToken value )
        {
            SetValue<GarletorResourceToken>( name, value );
        }
        /// <summary>
        /// Sets an array of resource tokens in the parameters
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The values of the setting</param>
        public void SetValue( string name, GarletorResourceToken[] value )
        {
            SetValue<GarletorResourceToken>( name, value );
        }

        #endregion

        #region Well-knowns signatures
        /// <summary>
        /// Sets a string in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, string value )
        {
            // Each well-known overload keys on the enum member's name and then follows the same
            // rules as the string-named setter.
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets an array of strings in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, string[] value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets a boolean in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, bool value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets an array of booleans in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, bool[] value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets an int in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, int value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets an array of ints in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, int[] value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets a long in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, long value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets an array of longs in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, long[] value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets a GUID in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, Guid value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets an array of GUIDs in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, Guid[] value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets a date in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, DateTime value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets an array of dates in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, DateTime[] value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets a double in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, double value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets an array of doubles in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, double[] value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets an object token in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, GarletorObjectToken value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets an array of object tokens in the parameters using a wellknown system property.
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetValue( WellKnownSystemProperty name, GarletorObjectToken[] value )
        {
            SetValue( name.ToString(), value );
        }
        /// <summary>
        /// Sets a parameter in this instance, replacing any existing parameter by name
        /// </summary>
        /// <param name="parameter">A parameter to set</param>
        public void SetValue( IParameter parameter )
        {
            // Unlike the typed setters, this stores the caller's instance itself, so later changes
            // to that object are visible through this collection.
            if( parameter == null ) throw new ArgumentNullException( "parameter" );
            // A null Name throws ArgumentNullException from _toKey.
            var key = _toKey( parameter.Name );
            lock( _lock )
            {
                if( !Items.ContainsKey( key ) )
                {
                    Items.Add( key, parameter );
                }
                else
                {
                    Items[key] = parameter;
                }
            }
        }

        #endregion

        #region Get short hand

        /// <summary>
        /// Return a String from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get a string from the parameters using a name.</param>
        /// <returns></returns>
        public string GetString( string name )
        {
            // Returns null when the parameter is absent. InvalidCastException is thrown when the
            // parameter was stored with another type.
            return GetValue<String>( name );
        }
        /// <summary>
        /// Return an array of Strings from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get a String array from the parameters using a name.</param>
        /// <returns></returns>
        public string[] GetStringArray( string name )
        {
            // Returns an empty array when the parameter is absent.
            return GetArray<String>( name );
        }
        /// <summary>
        /// Return an object token from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get an object token from the parameters using a name.</param>
        /// <returns></returns>
        public GarletorObjectToken GetObjectToken( string name )
        {
            return GetValue<GarletorObjectToken>( name );
        }
        /// <summary>
        /// Return an array of object tokens from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get an object token array from the parameters using a name.</param>
        /// <returns></returns>
        public GarletorObjectToken[] GetObjectTokenArray( string name )
        {
            return GetArray<GarletorObjectToken>( name );
        }
        /// <summary>
        /// Return a Boolean from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get an Boolean from the parameters using a name.</param>
        /// <returns></returns>
        public bool GetBoolean( string name )
        {
            // False both when the parameter is absent and when it was stored as false. Use
            // ContainsParameter to tell the two apart.
            return GetValue<bool>( name );
        }
        /// <summary>
        /// Return a Boolean from the parameters using a supplied well-known system property identifier.
        /// </summary>
        /// <param name="name">The well-known property to identify the parameter.</param>
        /// <returns></returns>
        public bool GetBoolean(WellKnownSystemProperty name )
        {
            return GetValue<bool>( name.ToString() );
        }
        /// <summary>
        /// Return an array of Booleans from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get a boolean array from the parameters using a name.</param>
        /// <returns></returns>
        public Boolean[] GetBooleanArray( string name )
        {
            return GetArray<Boolean>( name );
        }
        /// <summary>
        /// Return an array of Booleans from the parameters using a supplied well-known system property identifier.
        /// </summary>
        /// <param name="name">The well-known property to identify the parameter.</param>
        /// <returns></returns>
        public bool[] GetBooleanArray(WellKnownSystemProperty name )
        {
            return GetArray<Boolean>( name.ToString() );
        }
        /// <summary>
        /// Returns a <see cref="Guid"/> from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get a <see cref="Guid"/> from the parameters using a name.</param>
        /// <returns></returns>
        public Guid GetGuid( string name )
        {
            // Guid.Empty when absent.
            return GetValue<Guid>( name );
        }
        /// <summary>
        /// Return a <see cref="Guid"/> from the parameters using a supplied well-known system property identifier.
        /// </summary>
        /// <param name="name">The wellknown property to identify the parameter.</param>
        /// <returns></returns>
        public Guid GetGuid(WellKnownSystemProperty name )
        {
            return GetValue<Guid>( name.ToString() );
        }
        /// <summary>
        /// Returns an array of <see cref="Guid"/> from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get a <see cref="Guid"/> array from the parameters using a name.</param>
        /// <returns></returns>
        public Guid[] GetGuidArray( string name )
        {
            return GetArray<Guid>( name );
        }
        /// <summary>
        /// Return an array of <see cref="Guid"/> from the parameters using a supplied well-known system property identifier.
        /// </summary>
        /// <param name="name">The wellknown property to identify the parameter.</param>
        /// <returns></returns>
        public Guid[] GetGuidArray(WellKnownSystemProperty name )
        {
            return GetArray<Guid>( name.ToString() );
        }
        /// <summary>
        /// Return an integer from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get an integer from the parameters using a name.</param>
        /// <returns></returns>
        public int GetInt32( string name )
        {
            return GetValue<int>( name );
        }
        /// <summary>
        /// Return an integer from the parameters using a supplied well-known system property identifier.
        /// </summary>
        /// <param name="name">The wellknown property to identify the parameter.</param>
        /// <returns></returns>
        public int GetInt32(WellKnownSystemProperty name )
        {
            return GetValue<int>( name.ToString() );
        }
        /// <summary>
        /// Return an array of integers from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get an integer array from the parameters using a name.</param>
        /// <returns></returns>
        public Int32[] GetInt32Array( string name )
        {
            return GetArray<Int32>( name );
        }
        /// <summary>
        /// Return an array of integers from the parameters using a supplied well-known system property identifier.
        /// </summary>
        /// <param name="name">The wellknown property to identify the parameter.</param>
        /// <returns></returns>
        public int[] GetInt32Array(WellKnownSystemProperty name )
        {
            return GetArray<Int32>( name.ToString() );
        }
        /// <summary>
        /// Return a long from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get a long from the parameters using a name.</param>
        /// <returns></returns>
        public long GetInt64( string name )
        {
            // Only finds values stored as long. An int stored under the same name throws
            // InvalidCastException.
            return GetValue<long>( name );
        }
        /// <summary>
        /// Return a long from the parameters using a supplied well-known system property identifier.
        /// </summary>
        /// <param name="name">The wellknown property to identify the parameter.</param>
        /// <returns></returns>
        public long GetInt64(WellKnownSystemProperty name )
        {
            return GetValue<long>( name.ToString() );
        }
        /// <summary>
        /// Return an array of longs from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get an integer array from the parameters using a name.</param>
        /// <returns></returns>
        public Int64[] GetInt64Array( string name )
        {
            return GetArray<Int64>( name );
        }
        /// <summary>
        /// Return an array of longs from the parameters using a supplied well-known system property identifier.
        /// </summary>
        /// <param name="name">The wellknown property to identify the parameter.</param>
        /// <returns></returns>
        public long[] GetInt64Array(WellKnownSystemProperty name )
        {
            return GetArray<Int64>( name.ToString() );
        }
        /// <summary>
        /// Return a DateTime from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get a DateTime from the parameters using a name.</param>
        /// <returns></returns>
        public DateTime GetDateTime( string name )
        {
            // DateTime.MinValue when absent.
            return GetValue<DateTime>( name );
        }
        /// <summary>
        /// Return a DateTime from the parameters using a supplied well-known system property identifier.
        /// </summary>
        /// <param name="name">The wellknown property to identify the parameter.</param>
        /// <returns></returns>
        public DateTime GetDateTime(WellKnownSystemProperty name )
        {
            return GetValue<DateTime>( name.ToString() );
        }
        /// <summary>
        /// Return an array of DateTimes from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get an DateTime array from the parameters using a name.</param>
        /// <returns></returns>
        public DateTime[] GetDateTimeArray( string name )
        {
            return GetArray<DateTime>( name );
        }
        /// <summary>
        /// Return an array of DateTimes from the parameters using a supplied well-known system property identifier.
        /// </summary>
        /// <param name="name">The wellknown property to identify the parameter.</param>
        /// <returns></returns>
        public DateTime[] GetDateTimeArray(WellKnownSystemProperty name )
        {
            return GetArray<DateTime>( name.ToString() );
        }
        /// <summary>
        /// Return a double from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get a double from the parameters using a name.</param>
        /// <returns></returns>
        public double GetDouble( string name )
        {
            return GetValue<double>( name );
        }
        /// <summary>
        /// Return a double from the parameters using a supplied well-known system property identifier.
        /// </summary>
        /// <param name="name">The wellknown property to identify the parameter.</param>
        /// <returns></returns>
        public double GetDouble(WellKnownSystemProperty name )
        {
            return GetValue<double>( name.ToString() );
        }
        /// <summary>
        /// Return an array of doubles from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get an double array from the parameters using a name.</param>
        /// <returns></returns>
        public double[] GetDoubleArray( string name )
        {
            return GetArray<Double>( name );
        }
        /// <summary>
        /// Return an array of doubles from the parameters using a supplied well-known system property identifier.
        /// </summary>
        /// <param name="name">The wellknown property to identify the parameter.</param>
        /// <returns></returns>
        public double[] GetDoubleArray(WellKnownSystemProperty name )
        {
            return GetArray<Double>( name.ToString() );
        }
        /// <summary>
        /// Return an object from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get an object from the parameters using a name.</param>
        /// <returns></returns>
        public T GetObject<T>( string name )
        {
            // Same as GetValue<T>. T must match the type the parameter was stored with exactly.
            return GetValue<T>( name );
        }
        /// <summary>
        /// Return an array of objects from the parameters using a supplied name.
        /// </summary>
        /// <param name="name">Get an object array from the parameters using a name.</param>
        /// <returns></returns>
        public T[] GetObjectArray<T>( string name )
        {
            return GetArray<T>( name );
        }



        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// This method is reserved and should not be used.
        /// When implementing the IXmlSerializable interface, you should return
        /// null from this method, and instead, if specifying a custom schema
        /// is required, apply the <see cref="XmlSchemaProviderAttribute"/> to the class.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Xml.Schema.XmlSchema"/>
        /// that describes the XML representation of the
        /// object that is produced by the
        /// <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"/>
        /// method and consumed by the
        /// <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"/>
        /// method.
        /// </returns>
        public XmlSchema GetSchema()
        {
            // No inline schema is supplied.
            return null;
        }

        /// <summary>
        /// Reads xml to build up a parameter collection.
        /// </summary>
        /// <param name="reader">Xml reader to read from</param>
        public void ReadXml( XmlReader reader )
        {
            // Works in two modes. When positioned on a wrapper element it consumes that element
            // including its end tag; otherwise it reads to the end of the reader.
            if( reader == null ) throw new ArgumentNullException( "reader" );
            // A reader from ReadSubtree starts before its first node, so startsOnElement is false
            // and the loop simply runs to the end of the subtree.
            var startsOnElement = reader.NodeType == XmlNodeType.Element;
            var startDepth = reader.Depth;
            // An empty wrapper such as <Parameters/> has no end tag. Step past it and leave the
            // collection unchanged.
            if( startsOnElement && reader.IsEmptyElement )
            {
                reader.Read();
                return;
            }
            while( reader.Read() )
            {
                // Returning to the wrapper's depth means its end tag has been reached. Consume it
                // so the caller resumes on the following node.
                if( startsOnElement && reader.Depth <= startDepth )
                {
                    if( reader.NodeType == XmlNodeType.EndElement ) reader.Read();
                    break;
                }
                // Parameter elements are matched at any depth below the starting point.
                if( reader.IsStartElement( "Parameter" ) )
                {
                    // The outer reader stays on this start tag until the subtree is read, so the
                    // type attribute below still comes from this Parameter element.
                    XmlReader innerReader = reader.ReadSubtree();

                    // An unresolvable name throws TypeLoadException and a missing attribute throws
                    // ArgumentNullException. The entry is not skipped.
                    var t = Type.GetType( reader.GetAttribute( "type" ), true );
                    // Closes Parameter<> over the named type. For example, System.Int32 gives
                    // Parameter<int>, the same type GetValue<int> later casts to.
                    var type = typeof( Parameter<> ).MakeGenericType( t );
                    // Requires Parameter<T> to expose a public constructor taking an XmlReader,
                    // which reads the element from the subtree.
                    var parameter = (IParameter)Activator.CreateInstance( type, new Object[] { innerReader } );
                    // Add, not the indexer. Two Parameter elements whose names differ only in case
                    // share one key, and the second throws ArgumentException.
                    Items.Add( _toKey( parameter.Name ), parameter );
                }
            }
        }

        /// <summary>
        /// Xml write to from a parameter collection
        /// </summary>
        /// <param name="writer">Xml write to write to</param>
        public void WriteXml( XmlWriter writer )
        {
            if( writer == null ) throw new ArgumentNullException( "writer" );
            // An instance whose Items was never touched writes nothing. One that was only queried
            // writes an empty Parameters element.
            if( _items != null )
            {
                writer.WriteStartElement( "Parameters" );
                // Output follows dictionary enumeration order, not the order in which values were
                // set.
                foreach( var param in _items.Values )
                {
                    param.WriteXml( writer );
                }
                writer.WriteEndElement();
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns></returns>
        public string ToXml()
        {
            return XmlUtil.Serialize( this );
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method to create a <see cref="Parameters"/> from xml.
        /// </summary>
        /// <param name="parameterXml">Xml serialized <see cref="Parameters"/>.</param>
        /// <returns>New <see cref="Parameters"/> instance</returns>
        public static Parameters Create( string parameterXml )
        {
            // A null argument is rejected here, before it reaches XmlUtil.
            if( parameterXml == null ) throw new ArgumentNullException( "parameterXml" );
            return XmlUtil.Deserialize<Parameters>( parameterXml );
        }

        #endregion
    }
}
