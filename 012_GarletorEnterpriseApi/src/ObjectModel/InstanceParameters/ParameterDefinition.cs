/*
 * Describes a named, typed parameter with an optional default, either a single T or a list of T,
 * and converts it to and from a ParamDef element in the custom data namespace. It uses the same
 * attribute layout and the same four payload paths as Parameter<T>, and also writes an identifier
 * attribute taken from LocalTextIdentifier. ParameterDefinitions builds instances through the
 * XmlReader constructor after choosing T from the type attribute.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using static Garletor.Enterprise.Api.Factories.CeafManagers;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel.InstanceParameters
{
    public class ParameterDefinition<T> : ParameterBase, IParameterDefinition
    {
        private T _defaultValue;
        /// <summary>
        /// _defaultItems can stay null even for an array definition. ReadXml creates it only when
        /// it meets a first item, and WriteXml then writes no items.
        /// </summary>
        private List<T> _defaultItems;

        /// <summary>
        /// All state comes from ReadXml, because the protected parameterless base constructor
        /// leaves Type unset.
        /// </summary>
        public ParameterDefinition(XmlReader reader)
        {
            ReadXml(reader);
        }

        /// <summary>
        /// No default is given, so _defaultValue keeps default(T): 0 for int and null for reference
        /// types.
        /// </summary>
        public ParameterDefinition(string name)
            : base(typeof(T), name)
        {
        }

        public ParameterDefinition(string name, T defaultValue) : this(name)
        {
            _defaultValue = defaultValue;
        }

        /// <summary>
        /// Copies the array into a new list. A null array makes the List constructor throw.
        /// </summary>
        public ParameterDefinition(string name, T[] defaultValues) : this(name)
        {
            _defaultItems = new List<T>(defaultValues);
            IsArray = true;
        }

        public string LocalTextIdentifier { get; set; }
        
        public T DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }                
        
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Scans every node until the reader ends and reads each ParamDef start element in the
        /// custom data namespace, overwriting Name and Type each time. The array and
        /// xmlSerializable attributes can only switch their flags on.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            // <ParamDef name="X" type="System.Int32"/>
            
            do
            {
                if (reader.IsStartElement("ParamDef", Constants.NS_CUSTOMDATA))
                {
                    Name = reader.GetAttribute("name");
                    string typeName = reader.GetAttribute("type");
                    Type = System.Type.GetType(typeName);
                    // Falls back to typeof(T) only when the name cannot be loaded, equals T's full
                    // name, and is not the query type name. For a query definition Type therefore
                    // stays null, which steers the item loops below to QueryManager.
                    if (Type == null && typeName == typeof(T).ToString() &&
                        String.Compare(Constants.TYPE_QUERY, typeName, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        Type = typeof(T);
                    }
                    if (!String.IsNullOrEmpty(reader.GetAttribute("array")))
                    {
                        IsArray = true;
                    }

                    if(!String.IsNullOrEmpty(reader.GetAttribute("xmlSerializable")))
                    {
                        IsIXmlSerializable = true;
                    }

                    var readerSubTree = reader.ReadSubtree();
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
                                    // A resolved Type is tried before the query check, so
                                    // QueryManager is used only when Type is null and T's full
                                    // name matches the query type constant, ignoring case. Neither
                                    // case holding throws.
                                    if (Type != null)
                                    {
                                        value = (T)Activator.CreateInstance(Type);
                                        ((IXmlSerializable)value).ReadXml(readerSubTree.ReadSubtree());    
                                    }
                                    else if (String.Compare(Constants.TYPE_QUERY, typeof (T).ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        value = (T)(object) QueryManager.CreateQuery(readerSubTree.ReadSubtree());
                                    }
                                    else
                                    {
                                        throw new InvalidOperationException();
                                    }
                                    // The list is created on the first item, so a definition whose
                                    // element has no children keeps _defaultItems null.
                                    if (_defaultItems == null)
                                    {
                                        _defaultItems = new List<T>();
                                    }
                                    _defaultItems.Add(value);
                                }
                            }
                        }
                        else
                        {
                            while (readerSubTree.Read())
                            {
                                if (readerSubTree.IsStartElement())
                                {
                                    // Each child start element assigns _defaultValue, so the last
                                    // one read is kept.
                                    if (Type != null)
                                    {
                                        _defaultValue = (T)Activator.CreateInstance(Type);
                                        ((IXmlSerializable)_defaultValue).ReadXml(readerSubTree.ReadSubtree());    
                                    }
                                    else if (String.Compare(Constants.TYPE_QUERY, typeof (T).ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        _defaultValue = (T)(object) QueryManager.CreateQuery(readerSubTree.ReadSubtree());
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
                        // The data contract path handles definitions not flagged xmlSerializable
                        // and needs Type to be resolved. Each child element is read with
                        // object-name checking on.
                        DataContractSerializer serializer = new DataContractSerializer(Type);
                        if (IsArray)
                        {
                            while (readerSubTree.Read())
                            {
                                if (readerSubTree.IsStartElement())
                                {
                                    if (_defaultItems == null)
                                    {
                                        _defaultItems = new List<T>();    
                                    }
                                    _defaultItems.Add((T)serializer.ReadObject(readerSubTree.ReadSubtree(), true));
                                }
                            }
                        }
                        else
                        {
                            while (readerSubTree.Read())
                            {
                                if (readerSubTree.IsStartElement())
                                {
                                    _defaultValue = (T)serializer.ReadObject(readerSubTree.ReadSubtree(), true);                                    
                                }
                            }   
                        }
                    }
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Emits ParamDef with the name, an identifier attribute only when LocalTextIdentifier is
        /// non-empty, the type and any "1" flags, then the default payload. A null default is
        /// skipped and leaves the element empty. For a value type the null test always passes, so
        /// ParameterDefinition&lt;int&gt;("X") still writes its default of 0.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            writer.WriteStartElement("ceaf", "ParamDef", Constants.NS_CUSTOMDATA);
            writer.WriteAttributeString("name", Name);
            if (!String.IsNullOrEmpty(LocalTextIdentifier))
            {
                writer.WriteAttributeString("identifier", LocalTextIdentifier);
            }
            writer.WriteAttributeString("type", Type.ToString());
            if (IsIXmlSerializable)
            {
                writer.WriteAttributeString("xmlSerializable", "1");
            }            
            if (IsArray)
            {
                writer.WriteAttributeString("array", "1");
                // An array definition without a list writes only the array attribute and no items.
                if (IsIXmlSerializable && _defaultItems != null)
                {
                    foreach (T value in _defaultItems)
                    {
                        IXmlSerializable xmlSerializableObject = (IXmlSerializable)value;
                        xmlSerializableObject.WriteXml(writer);
                    }
                }
                else if(_defaultItems != null)
                {
                    DataContractSerializer serializer = new DataContractSerializer(Type);
                    foreach (T value in _defaultItems)
                    {
                        serializer.WriteObject(writer, value);
                    }
                }
            }
            else if (IsIXmlSerializable && _defaultValue != null)
            {
                ((IXmlSerializable)_defaultValue).WriteXml(writer);
            }    
            else if(_defaultValue != null)
            {
                DataContractSerializer serializer = new DataContractSerializer(Type);
                serializer.WriteObject(writer, _defaultValue);
            }
            writer.WriteEndElement();
        }
    }
}
