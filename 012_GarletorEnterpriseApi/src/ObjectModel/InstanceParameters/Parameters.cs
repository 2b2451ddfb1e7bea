/*
 * Keeps parameter values in a dictionary keyed by name and reads or writes them as XML. ReadXml
 * builds a Parameter<T> for each Param element, with T taken from its type attribute, and lets
 * that instance read its own subtree. WriteXml wraps the output of each parameter in one Params
 * element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Garletor.Enterprise.Api.ObjectModel.InstanceParameters
{
    public class Parameters : ICollection<IParameter>, IXmlSerializable
    {
        /// <summary>
        /// Keyed by Name, so a duplicate name makes Add or ReadXml throw through Dictionary.Add,
        /// and Contains and Remove compare names only.
        /// </summary>
        private Dictionary<string, IParameter> _parameters;

        public Parameters()
        {
            _parameters = new Dictionary<string, IParameter>(1);
        }

        #region ICollection<IParameter> Members

        public void Add(IParameter item)
        {
            _parameters.Add(item.Name, item);
        }

        public void Clear()
        {
            _parameters.Clear();
        }

        public bool Contains(IParameter item)
        {
            return _parameters.ContainsKey(item.Name);
        }

        public void CopyTo(IParameter[] array, int arrayIndex)
        {
            _parameters.Values.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _parameters.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(IParameter item)
        {
            return _parameters.Remove(item.Name);
        }

        #endregion

        #region IEnumerable<IParameter> Members

        public IEnumerator<IParameter> GetEnumerator()
        {
            return _parameters.Values.GetEnumerator();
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
        /// Appends to existing entries and scans every node until the reader ends, so Param
        /// elements are found with or without a Params wrapper.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // get a new instance.
            IParameter param = null;

            do
            {
                if (reader.IsStartElement("Param", Constants.NS_CUSTOMDATA))
                {
                    // The query check runs before type loading, the reverse of the order in
                    // ParameterDefinitions, so a type name matching the query constant always
                    // becomes Parameter<ICeafQuery>.
                    if(String.Compare(Constants.TYPE_QUERY, reader.GetAttribute("type"),StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        var paramQuery = new Parameter<ICeafQuery>(reader.ReadSubtree());
                        _parameters.Add(paramQuery.Name, paramQuery);
                    }
                    else
                    {
                        // A missing type attribute passes the String.Compare above, which accepts
                        // null, but makes Type.GetType throw ArgumentNullException.
                        Type t = Type.GetType(reader.GetAttribute("type"));
                        if (t != null)
                        {
                            // For example, type="System.String" yields Parameter<string>, created
                            // through its XmlReader constructor with the Param subtree.
                            Type newType = typeof (Parameter<>).MakeGenericType(t);
                            param = (IParameter) Activator.CreateInstance(newType, new object[] {reader.ReadSubtree()});
                            _parameters.Add(param.Name, param);
                        }
                        else
                        {
                            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Unsupported type '{0}'.", reader.GetAttribute("type")));
                        }    
                    }
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Each entry writes its own Param element, so the output is one ceaf:Params element
        /// holding one Param per entry, in dictionary order.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            writer.WriteStartElement("ceaf", "Params", Constants.NS_CUSTOMDATA);
            foreach (IParameter nextParam in _parameters.Values)            
            {
                nextParam.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}
