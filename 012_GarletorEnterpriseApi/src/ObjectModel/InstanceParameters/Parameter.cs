/*
 * Holds one named, typed parameter value, either a single T or a list of T, and converts it to and
 * from a Param element in the custom data namespace. WriteXml emits the name and type attributes,
 * the optional xmlSerializable and array flags, and then the payload. ReadXml reads those
 * attributes back and picks one of four paths to rebuild the payload: IXmlSerializable or data
 * contract, each for a single value or an array. The Parameters collection creates instances of
 * this type through the XmlReader constructor, with T chosen from the type attribute.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using static Garletor.Enterprise.Api.Factories.CeafManagers;

namespace Garletor.Enterprise.Api.ObjectModel.InstanceParameters
{
    public class Parameter<T> : ParameterBase, IParameter
    {
        private T _value;
        /// <summary>
        /// _value holds the single value, and _items holds the array form. Every constructor, the
        /// Items setter and ReadXml set IsArray at the same time as they create _items.
        /// </summary>
        private List<T> _items;

        /// <summary>
        /// Uses the protected parameterless base constructor, so Name, Type and the
        /// IXmlSerializable flag stay unset until ReadXml fills them from the element's attributes.
        /// </summary>
        public Parameter(XmlReader reader)
        {
            ReadXml(reader);
        }
        
        /// <summary>
        /// The base constructor rejects a null or empty name and sets Type to typeof(T). It also
        /// sets IsIXmlSerializable when T implements an interface with that name.
        /// </summary>
        public Parameter(string name, T value)
            : base(typeof(T), name)
        {
            _value = value;
        }
        
        /// <summary>
        /// Copies the array into a new list, so later changes to the caller's array are not seen. A
        /// null array makes the List constructor throw.
        /// </summary>
        public Parameter(string name, T[] array)
            : base(typeof(T), name)
        {
            _items = new List<T>(array);
            IsArray = true;
        }

        /// <summary>
        /// Returns a fresh T[] copy for array parameters and the single Value otherwise, boxed as
        /// object.
        /// </summary>
        public object ParameterValue
        {
            get
            {
                if (IsArray)
                {
                    return ToArray();
                }
                return Value;
            }
        }

        /// <summary>
        /// A non-array parameter gives an empty array here rather than null, whereas Items returns
        /// null when no list exists.
        /// </summary>
        internal T[] ToArray()
        {
            if (IsArray)
            {
                return _items.ToArray();
            }
            return new T[] { };
        }

        public T[] Items
        {
            get
            {
                if(_items != null)
                {
                    return _items.ToArray();
                }
                return null;
            }
            // A null assignment is ignored and leaves IsArray as it was. Any other array is copied
            // and marks the parameter as an array.
            set
            {
                if(value != null)
                {
                    _items = new List<T>(value);
                    IsArray = true;
                }
            }
        }

        public T Value
        {
            get { return _value; }
            set { _value = value; }
        }
        
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Scans every node the reader yields until it ends. At each Param start element in the
        /// custom data namespace it overwrites Name and Type. The array and xmlSerializable
        /// attributes can only switch their flags on here, never off.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            // <Param name="X" type="System.Int32">3000</Param>
            
            do
            {
                if (reader.IsStartElement("Param", Constants.NS_CUSTOMDATA))
                {
                    Name = reader.GetAttribute("name");
                    // If the type attribute names no loadable type, T itself is used. For example,
                    // type="System.Int32" resolves directly, while an unknown name on a
                    // Parameter<int> falls back to typeof(int).
                    Type = System.Type.GetType(reader.GetAttribute("type")) ?? typeof(T);
                    if (!String.IsNullOrEmpty(reader.GetAttribute("array")))
                    {
                        _items = new List<T>();
                        IsArray = true;
                    }

                    if(!String.IsNullOrEmpty(reader.GetAttribute("xmlSerializable")))
                    {
                        IsIXmlSerializable = true;
                    }

                    var readerSubTree = reader.ReadSubtree();
                    // The subtree reader starts before the Param element. This first Read moves it
                    // onto Param itself, so the loops below see only its content.
                    readerSubTree.Read();
                    if (IsIXmlSerializable)
                    {
                        if (IsArray)
                        {
                            while (readerSubTree.Read())
                            {
                                if (readerSubTree.IsStartElement())
                                {
                                    T value = default(T);                                    
                                    // When T's full name matches the query type constant, ignoring
                                    // case, the child subtree goes to QueryManager.CreateQuery.
                                    // Otherwise a resolved Type is needed, and a null Type throws.
                                    if (String.Compare(Constants.TYPE_QUERY, typeof (T).ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        value = (T)(object) QueryManager.CreateQuery(readerSubTree.ReadSubtree());
                                    }
                                    else if (Type != null)
                                    {
                                        // Activates the declared Type, which needs a public
                                        // parameterless constructor and may be a subtype of T, and
                                        // lets it read its own child subtree.
                                        value = (T)Activator.CreateInstance(Type);
                                        ((IXmlSerializable)value).ReadXml(readerSubTree.ReadSubtree());    
                                    }
                                    else
                                    {
                                        throw new InvalidOperationException();
                                    }
                                    _items.Add(value);
                                }
                            }
                        }
                        else
                        {
                            // Each child start element met inside Param assigns _value, so when
                            // there are several children the last one read is kept.
                            while (readerSubTree.Read())
                            {
                                if (readerSubTree.IsStartElement())
                                {
                                    if (String.Compare(Constants.TYPE_QUERY, typeof (T).ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        _value = (T)(object) QueryManager.CreateQuery(readerSubTree.ReadSubtree());
                                    }
                                    else if (Type != null)
                                    {
                                        _value = (T)Activator.CreateInstance(Type);
                                        ((IXmlSerializable)_value).ReadXml(readerSubTree.ReadSubtree());    
                                    }
                                    else
                                    {
                                        throw new InvalidOperationException();
                                    }
                                }
                            } 
                        }
                    }
                    else
                    {
                        // Values not flagged xmlSerializable go through a DataContractSerializer
                        // built for the resolved Type. The true argument to ReadObject turns on
                        // checking of each child element's name.
                        DataContractSerializer serializer = new DataContractSerializer(Type);
                        if (IsArray)
                        {
                            while (readerSubTree.Read())
                            {
                                if (readerSubTree.IsStartElement())
                                {
                                    _items.Add((T)serializer.ReadObject(readerSubTree.ReadSubtree(), true));
                                }
                            }
                        }
                        else
                        {
                            while (readerSubTree.Read())
                            {
                                if (readerSubTree.IsStartElement())
                                {
                                    _value = (T)serializer.ReadObject(readerSubTree.ReadSubtree(), true);                                    
                                }
                            }   
                        }
                    }
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Writes the mirror of what ReadXml expects. For example, Parameter&lt;int&gt;("X", 3000)
        /// becomes a ceaf:Param element with name="X" and type="System.Int32" that holds the data
        /// contract form of 3000. Flags are written as "1", and ReadXml treats any non-empty value
        /// as set.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            writer.WriteStartElement("ceaf", "Param", Constants.NS_CUSTOMDATA);
            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("type", Type.ToString());
            if (IsIXmlSerializable)
            {
                writer.WriteAttributeString("xmlSerializable", "1");
            }            
            if (IsArray)
            {
                writer.WriteAttributeString("array", "1");
                if (IsIXmlSerializable)
                {
                    foreach (T value in _items)
                    {
                        // Each item is cast to IXmlSerializable and writes its own element
                        // directly inside Param, which is the shape the array loop in ReadXml
                        // reads back.
                        IXmlSerializable xmlSerializableObject = (IXmlSerializable)value;
                        xmlSerializableObject.WriteXml(writer);
                    }
                }
                else
                {
                    DataContractSerializer serializer = new DataContractSerializer(Type);
                    foreach (T value in _items)
                    {
                        serializer.WriteObject(writer, value);
                    }
                }
            }
            else
            {
                if (IsIXmlSerializable)
                {
                    ((IXmlSerializable)_value).WriteXml(writer);
                }
                else
                {
                    var serializer = new DataContractSerializer(Type);                    
                    serializer.WriteObject(writer, _value);
                } 
            }
            writer.WriteEndElement();
        }
    }
}
