/*
 * Holds one named validation parameter, a name and a value with an optional order number, used
 * inside a Validation element. Instances come from the constructor, which requires a non-empty
 * name and value, or from a Param element through Create and ReadXml. WriteXml writes a Param
 * element carrying the same attributes, and includes order only when it has a value.
 */
using System;
using Garletor.Enterprise.Api.ObjectModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Globalization;

namespace Garletor.Enterprise.ObjectModel
{
    public class CeafValidationParameter : ICeafValidationParameter, IXmlSerializable
    {
        private string _paramName;
        private string _paramValue;
        private int? _order;

        public CeafValidationParameter(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }
            _paramName = name;
            _paramValue = value;
        }

        private CeafValidationParameter(XmlReader reader)
        {
            if(reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            ReadXml(reader);
        }

        public static ICeafValidationParameter Create(XmlReader reader)
        {
            return new CeafValidationParameter(reader);
        }

        #region ICeafValidationParameter Members

        /// <summary>
        /// The setters here do not repeat the constructor's non-empty checks.
        /// </summary>
        public string Name
        {
            get { return _paramName; }
            set { _paramName = value; }
        }

        public string Value
        {
            get { return _paramValue; }
            set { _paramValue = value; }
        }

        public int? Order
        {
            get { return _order; }
            set { _order = value; }
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if(reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // IsStartElement first moves past whitespace and comments, so the reader may be
            // positioned just before the Param element. If it is not on a Param start element,
            // nothing is read and the fields stay as they were, which is null for an instance
            // built by Create. The reader is not advanced past the element; that is left to the
            // caller's loop.
            if (reader.IsStartElement("Param", ConstStrings.subSchemaNs))
            {
                _paramName = reader.GetAttribute("name");
                _paramValue = reader.GetAttribute("value");
                // An absent or empty order attribute leaves order null, while order="2" sets it to
                // 2.
                if (!string.IsNullOrEmpty(reader.GetAttribute("order")))
                {
                    _order = int.Parse(reader.GetAttribute("order"), CultureInfo.InvariantCulture);
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("Param", ConstStrings.subSchemaNs);
            writer.WriteAttributeString("name", _paramName);
            writer.WriteAttributeString("value", _paramValue);
            if (_order.HasValue)
            {
                writer.WriteAttributeString("order", _order.Value.ToString(CultureInfo.InvariantCulture));
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}
