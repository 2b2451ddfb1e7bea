using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BelroTec.Utilities;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// This class implements the ICeafQueryBooleanFilter interface
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711")]
    internal class CeafQueryBooleanFilter : CeafQueryFilterBase, ICeafQueryBooleanFilter
    {
        #region Construction (2) 

        /// <summary>
        /// Empty constructor
        /// </summary>
        public CeafQueryBooleanFilter()
        {
        }

        /// <summary>
        /// Complete constructor
        /// </summary>
        /// <param name="definitionName">The name used in the metadata definition</param>
        /// <param name="value">The value to search with</param>
        public CeafQueryBooleanFilter(String definitionName, Boolean value)
            : base(definitionName)
        {
            _value = value;
        }

        #endregion Construction 

        #region Fields 

        /// <summary>
        /// The XML form of this filter is a bitFilter element whose value is "1" or "0".
        /// </summary>
        private Boolean _value;

        #endregion Fields 

        #region Properties 

        /// <summary>
        /// Gets or sets the Boolean value for this filter
        /// </summary>
        public Boolean Value
        {
            get { return _value; }
            set { _value = value; }
        }

        #endregion Properties 

        #region Static (2) 

        /// <summary>
        /// Create method reads the ICeafQuery xml into this query filter.
        /// </summary>
        /// <param name="reader">An XmlReader implementation reading the ICeafQuery document</param>
        /// <returns>ICeafQueryBooleanFilter populated with the xml contents</returns>
        public static ICeafQueryBooleanFilter Create(XmlReader reader)
        {
            ICeafQueryBooleanFilter filter = new CeafQueryBooleanFilter();
            ((IXmlSerializable)filter).ReadXml(reader);
            return filter;
        }

        /// <summary>
        /// Create a query from an XML query.
        /// </summary>
        /// <param name="filterXml">The XML search document</param>
        /// <returns>A populated ICeafQueryBooleanFilter</returns>
        public static ICeafQueryBooleanFilter Create(string filterXml)
        {
            if (String.IsNullOrEmpty(filterXml))
            {
                throw new ArgumentNullException("filterXml");
            }

            return XmlUtil.Deserialize<CeafQueryBooleanFilter>(filterXml);
        }

        #endregion Static 

        #region Overriden methods (2) 

        /// <summary>
        /// Overrides the ReadXml method in order to match the interface to the schema element bitFilter
        /// </summary>
        /// <param name="reader">An XmlReader implementation that can read the bitFilter element tree</param>
        public override void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // The first Read skips the starting node, so the bitFilter element must come after the
            // reader's current position.
            while (reader.Read())
            {
                if (reader.IsStartElement("bitFilter", "http://schemas.garletor.com/2008/CeafQuery"))
                {
                    DefinitionName = reader.GetAttribute("defName");
                    // Only the exact string "1" means true. "true", "True" or a missing attribute
                    // all read as false.
                    _value = reader.GetAttribute("value") == "1" ? true : false;
                    reader.Skip();
                    break;
                }
            }
        }

        /// <summary>
        /// Write this object as a bitFilter XML element.
        /// Used for when using this instance in a ICeafQuery XML message.
        /// </summary>
        /// <param name="writer">An XmlWriter implementation that can write this object as a bitFilter element</param>
        [SuppressMessage("Microsoft.Naming", "CA1720")]
        public override void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("bitFilter", "http://schemas.garletor.com/2008/CeafQuery");
            // DefinitionName is null when it has not been set, and writing it yields an empty
            // attribute.
            writer.WriteAttributeString("defName", DefinitionName);
            writer.WriteAttributeString("value", _value ? "1" : "0");
            writer.WriteEndElement();
        }

        #endregion Overriden methods 
    }
}
