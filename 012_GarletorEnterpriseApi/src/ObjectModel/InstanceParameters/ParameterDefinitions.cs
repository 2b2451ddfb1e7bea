/*
 * Keeps parameter definitions in a dictionary keyed by name and reads or writes them as XML.
 * ReadXml chooses a closed ParameterDefinition<T> for each ParamDef from its type attribute and
 * lets that instance read its own subtree. WriteXml wraps the output of each definition in one
 * ParamDefs element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel.InstanceParameters
{
    public class ParameterDefinitions : ICollection<IParameterDefinition>, IXmlSerializable
    {
        /// <summary>
        /// Keyed by Name, so two definitions with the same name cannot both be held. Enumeration
        /// and CopyTo follow the dictionary's value order.
        /// </summary>
        private Dictionary<string, IParameterDefinition> _parameterDefinitions;

        public ParameterDefinitions()
        {
            _parameterDefinitions = new Dictionary<string, IParameterDefinition>(1);
        }

        #region ICollection<IParameterDefinition> Members

        /// <summary>
        /// Dictionary.Add throws ArgumentException when a definition with the same name is already
        /// present.
        /// </summary>
        public void Add(IParameterDefinition item)
        {
            _parameterDefinitions.Add(item.Name, item);
        }

        public void Clear()
        {
            _parameterDefinitions.Clear();
        }

        /// <summary>
        /// Matches by name only, so a different instance with an equal name counts as contained.
        /// Remove likewise drops whatever entry has that name.
        /// </summary>
        public bool Contains(IParameterDefinition item)
        {
            return _parameterDefinitions.ContainsKey(item.Name);
        }

        public void CopyTo(IParameterDefinition[] array, int arrayIndex)
        {
            _parameterDefinitions.Values.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _parameterDefinitions.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(IParameterDefinition item)
        {
            return _parameterDefinitions.Remove(item.Name);
        }

        #endregion

        #region IEnumerable<IParameterDefinition> Members

        public IEnumerator<IParameterDefinition> GetEnumerator()
        {
            return _parameterDefinitions.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Adds to any existing entries rather than replacing them, so a name already held makes
        /// Add throw. It scans every node until the reader ends, so ParamDef elements are picked up
        /// with or without a ParamDefs wrapper.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            
            // get a new instance.
            IParameterDefinition paramDef = null;

            do
            {
                if (reader.IsStartElement("ParamDef", Constants.NS_CUSTOMDATA))
                {
                    // A missing type attribute makes Type.GetType throw ArgumentNullException.
                    Type t = Type.GetType(reader.GetAttribute("type"));
                    if (t != null)
                    {
                        // Closes the generic type over the resolved type, so System.Int32 gives
                        // ParameterDefinition<int>. It then calls that type's XmlReader
                        // constructor with the element's subtree.
                        Type newType = typeof(ParameterDefinition<>).MakeGenericType(t);
                        paramDef = (IParameterDefinition)Activator.CreateInstance(newType, new object[] { reader.ReadSubtree() });
                        _parameterDefinitions.Add(paramDef.Name, paramDef);
                    }
                    else if(String.Compare(Constants.TYPE_QUERY, reader.GetAttribute("type"),StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // A type name that does not load but matches the query type constant,
                        // ignoring case, becomes a ParameterDefinition<ICeafQuery>.
                        var paramDefQuery = new ParameterDefinition<ICeafQuery>(reader.ReadSubtree());
                        _parameterDefinitions.Add(paramDefQuery.Name, paramDefQuery);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Unsupported type '{0}'.", reader.GetAttribute("type")));
                    }
                }
            }
            while(reader.Read());
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // The wrapper element is written here, but ReadXml does not require it when reading
            // back.
            writer.WriteStartElement("ceaf", "ParamDefs", Constants.NS_CUSTOMDATA);
            foreach (IParameterDefinition nextParamDef in _parameterDefinitions.Values)
            {
                nextParamDef.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}
