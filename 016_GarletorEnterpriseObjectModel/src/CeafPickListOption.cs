/*
 * Holds one pick-list option: its value, an optional local-text id, order and permission id, and a
 * default flag. It converts to and from a single XML element through GetSchema, ReadXml and
 * WriteXml methods shaped like IXmlSerializable. Instances are filled either by the value
 * constructor or by the XmlReader constructor, which hands off to ReadXml. WriteXml emits the same
 * attributes that ReadXml reads, leaving out null ids and a false default. CeafMetadataDefinition
 * creates options from its XML reader and writes them back through WriteXml.
 */
namespace Garletor.Enterprise.ObjectModel
{
    using System;
    using System.Globalization;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using Garletor.Enterprise.Api.ObjectModel;

    /// <summary>
    /// Represents a Pick-List option.
    /// </summary>
    public class CeafPickListOption : ICeafPickListOption
    {
        #region Attributes

        private int? _localTextId;
        private int? _order;
        private bool _isDefault;
        private string _pickListOptionValue;
        private int? _permissionId;

        #endregion

        #region Construct & Initialize

        /// <summary>
        /// Leaves the value and the three ids null and the default flag false.
        /// </summary>
        public CeafPickListOption()
        {
        }

        /// <summary>
        /// Stores the arguments as given; nothing is validated, so a null value is kept.
        /// </summary>
        public CeafPickListOption(string value, int? localTextId, int? order, bool isDefault, int? permissionId)
        {
            _localTextId = localTextId;
            _order = order;
            _isDefault = isDefault;
            _pickListOptionValue = value;
            _permissionId = permissionId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafPickListOption"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public CeafPickListOption(XmlReader reader)
        {
            // If the reader is not on a pick-list-option start element, every field keeps its
            // default.
            ReadXml(reader);
        }

        #endregion

        #region Properties

        public string Value
        {
            get
            {
                return _pickListOptionValue;
            }
        }

        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
        }

        #endregion

        #region IXmlSerializable

        /// <summary>
        /// This method is reserved.
        /// You must return a null reference if you want to provide your own schema for the object.
        /// </summary>
        /// <returns>A <see cref="T:System.Xml.Schema.XmlSchema"/> object, or a null reference.</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Only attributes are read, and the reader is not advanced, so moving past the element
            // is left to the caller.
            if (reader.IsStartElement(CeafXmlElements.PickListOption, CeafXmlElements.Namespace))
            {
                _pickListOptionValue = reader.GetAttribute(CeafXmlElements.Attribute_value);

                // Empty and absent attributes are treated alike, so ltid="" leaves the id null
                // instead of reaching int.Parse; a non-numeric value still throws FormatException.
                if (!string.IsNullOrEmpty(reader.GetAttribute(CeafXmlElements.Attribute_ltid)))
                {
                    _localTextId = int.Parse(reader.GetAttribute(CeafXmlElements.Attribute_ltid), CultureInfo.InvariantCulture);
                }

                if (!string.IsNullOrEmpty(reader.GetAttribute(CeafXmlElements.Attribute_order)))
                {
                    _order = int.Parse(reader.GetAttribute(CeafXmlElements.Attribute_order), CultureInfo.InvariantCulture);
                }

                // Any non-empty value means true, so default="0" still marks the option as
                // default. Unlike the nullable fields, the flag is reset to false when the
                // attribute is absent.
                if (!string.IsNullOrEmpty(reader.GetAttribute(CeafXmlElements.Attribute_default)))
                {
                    _isDefault = true;
                }
                else
                {
                    _isDefault = false;
                }

                // The permission id follows the same absent-or-empty rule as the local-text id and
                // order above.
                if (!string.IsNullOrEmpty(reader.GetAttribute(CeafXmlElements.Attribute_pid)))
                {
                    _permissionId = int.Parse(reader.GetAttribute(CeafXmlElements.Attribute_pid), CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement(CeafXmlElements.PickListOption, CeafXmlElements.Namespace);

            // The value is always written, while each optional attribute below appears only when
            // it is set.
            writer.WriteAttributeString(CeafXmlElements.Attribute_value, _pickListOptionValue);

            if (_localTextId != null)
            {
                writer.WriteAttributeString(CeafXmlElements.Attribute_ltid, _localTextId.Value.ToString(CultureInfo.InvariantCulture));
            }

            if (_order != null)
            {
                writer.WriteAttributeString(CeafXmlElements.Attribute_order, _order.Value.ToString(CultureInfo.InvariantCulture));
            }

            if (_isDefault)
            {
                // Written as "1"; the reader treats any non-empty value as true.
                writer.WriteAttributeString(CeafXmlElements.Attribute_default, "1");
            }

            if (_permissionId != null)
            {
                writer.WriteAttributeString(CeafXmlElements.Attribute_pid, _permissionId.Value.ToString(CultureInfo.InvariantCulture));
            }
            // Closes the element, which has no child content.
            writer.WriteEndElement();
        }
        #endregion
    }
}
