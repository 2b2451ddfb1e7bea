using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BelroTec.Utilities;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// Implements the ICeafQueryDateFilter interface
    /// </summary>
    internal class CeafQueryDateFilter : CeafQueryFilterBase, ICeafQueryDateFilter
    {
        #region Construction (2) 

        /// <summary>
        /// Empty constructor
        /// </summary>
        public CeafQueryDateFilter()
        {
        }

        /// <summary>
        /// Date Time constructor
        /// </summary>
        /// <param name="definitionName">The name of the definition</param>
        /// <param name="startDate">The start date</param>
        /// <param name="endDate">The end date</param>
        public CeafQueryDateFilter(String definitionName, DateTime startDate, DateTime endDate) :
            base(definitionName)
        {
            // The dates are stored in order, so the smaller one is always the start. For example,
            // 10 and 2 become start 2 and end 10.
            if (startDate.CompareTo(endDate) < 0)
            {
                _startDate = startDate;
                _endDate = endDate;
            }
            else
            {   
                _startDate = endDate;
                _endDate = startDate;
            }
        }

        #endregion Construction 

        #region Fields 

        private DateTime _startDate;
        private DateTime _endDate;
        #endregion Fields 

        #region Properties 

        /// <summary>
        /// Gets or sets the start date
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        /// <summary>
        /// Gets or sets the end date
        /// </summary>
        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        #endregion Properties 

        #region Static (2) 

        /// <summary>
        /// Create method reads the ICeafQuery xml into this query filter.
        /// </summary>
        /// <param name="reader">An XmlReader implementation reading the ICeafQuery document</param>
        /// <returns>ICeafQueryDateFilter populated with the xml contents</returns>
        public static ICeafQueryDateFilter Create(XmlReader reader)
        {
            ICeafQueryDateFilter filter = new CeafQueryDateFilter();
            ((IXmlSerializable)filter).ReadXml(reader);
            return filter;
        }

        /// <summary>
        /// Create a filter from an XML query.
        /// </summary>
        /// <param name="filterXml">The XML query document</param>
        /// <returns>An ICeafQueryDateFilter populated with the XML contents</returns>
        public static ICeafQueryDateFilter Create(string filterXml)
        {
            if (String.IsNullOrEmpty(filterXml))
            {
                throw new ArgumentNullException("filterXml");
            }

            return XmlUtil.Deserialize<CeafQueryDateFilter>(filterXml);
        }

        #endregion Static 

        #region Overridden methods (2) 

        /// <summary>
        /// Overridden method to implement the XML serialization of the ICeafQueryDateFilter class.
        /// Implementation reads the dateFilter element representation.
        /// </summary>
        /// <param name="reader">An XmlReader implementation that is able to read the representation of the
        /// dateFilter element</param>
        public override void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // The current node is checked first, so a reader already positioned on dateFilter
            // reads that element's attributes and stops after it.
            while (!reader.EOF)
            {
                if (reader.IsStartElement("dateFilter", "http://schemas.garletor.com/2008/CeafQuery"))
                {
                    DefinitionName = reader.GetAttribute("defName");
                    // minValue and maxValue are both required. A null or malformed value makes
                    // DateTime.Parse throw.
                    _startDate = DateTime.Parse(reader.GetAttribute("minValue"), CultureInfo.InvariantCulture);
                    _endDate = DateTime.Parse(reader.GetAttribute("maxValue"), CultureInfo.InvariantCulture);
                    reader.Skip();
                    break;
                }
                reader.Read();
            }
        }

        /// <summary>
        /// Overridden method to implement the XML serialization of the ICeafQueryDateFilter class.
        /// Implementation writes the dateFilter element representation.
        /// </summary>
        /// <param name="writer">An XmlWriter implementation that is able to write the representation of the
        /// dateFilter element</param>
        public override void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("dateFilter", "http://schemas.garletor.com/2008/CeafQuery");
            writer.WriteAttributeString("defName", DefinitionName);
            // The format keeps milliseconds and the offset, and the invariant culture keeps the
            // separators fixed so that ReadXml can parse them back.
            writer.WriteAttributeString("minValue", _startDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", 
                CultureInfo.InvariantCulture));
            writer.WriteAttributeString("maxValue", _endDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", 
                CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        #endregion Overriden methods 
    }
}
