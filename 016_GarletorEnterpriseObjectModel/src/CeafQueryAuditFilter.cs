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
    /// Implements the ICeafQueryAuditFilter interface
    /// </summary>
    internal class CeafQueryAuditFilter : CeafQueryFilterBase, ICeafQueryAuditFilter
    {
        #region Construction (2) 

        /// <summary>
        /// Empty constructor
        /// </summary>
        public CeafQueryAuditFilter()
        {
        }

        /// <summary>
        /// Date Time constructor
        /// </summary>
        /// <param name="action">The audit action</param>
        /// <param name="startDate">The start date</param>
        /// <param name="endDate">The end date</param>
        public CeafQueryAuditFilter(AuditFilterAction action, DateTime startDate, DateTime endDate)
        {
            _action = action;
            // The two dates are stored in order. For example, 5 March and 1 March become start 1
            // March and end 5 March. Equal dates land in the else branch, which gives the same
            // result.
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

        private AuditFilterAction _action;
        private DateTime _startDate;
        private DateTime _endDate;
        #endregion Fields 

        #region Properties 

        /// <summary>
        /// The property setters do not reorder the dates, so StartDate can be set later than
        /// EndDate.
        /// </summary>
        public AuditFilterAction Action
        {
            get { return _action; }
            set { _action = value; }
        }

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
        /// <returns>ICeafQueryAuditFilter populated with the xml contents</returns>
        public static ICeafQueryAuditFilter Create(XmlReader reader)
        {
            ICeafQueryAuditFilter filter = new CeafQueryAuditFilter();
            ((IXmlSerializable)filter).ReadXml(reader);
            return filter;
        }

        /// <summary>
        /// Create a filter from an XML query.
        /// </summary>
        /// <param name="filterXml">The XML query document</param>
        /// <returns>An ICeafQueryAuditFilter populated with the XML contents</returns>
        public static ICeafQueryAuditFilter Create(string filterXml)
        {
            if (String.IsNullOrEmpty(filterXml))
            {
                throw new ArgumentNullException("filterXml");
            }

            return XmlUtil.Deserialize<CeafQueryAuditFilter>(filterXml);
        }

        #endregion Static 

        #region Overridden methods (2) 

        /// <summary>
        /// Overridden method to implement the XML serialization of the ICeafQueryAuditFilter class.
        /// Implementation reads the auditFilter element representation.
        /// </summary>
        /// <param name="reader">An XmlReader implementation that is able to read the representation of the
        /// auditFilter element</param>
        public override void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Read is called before the first check, so the element the reader starts on is
            // skipped. The caller has to position the reader before auditFilter.
            while (reader.Read())
            {
                if (reader.IsStartElement("auditFilter", "http://schemas.garletor.com/2008/CeafQuery"))
                {
                    // The action name is matched without regard to case, so the upper case form
                    // written by WriteXml parses back.
                    _action = (AuditFilterAction)Enum.Parse(typeof(AuditFilterAction), 
                        reader.GetAttribute("action"), true);
                    // A missing attribute passes null to DateTime.Parse, which throws
                    // ArgumentNullException.
                    _startDate = DateTime.Parse(reader.GetAttribute("minValue"), CultureInfo.InvariantCulture);
                    _endDate = DateTime.Parse(reader.GetAttribute("maxValue"), CultureInfo.InvariantCulture);
                    break;
                }
            }
        }

        /// <summary>
        /// Overridden method to implement the XML serialization of the ICeafQueryAuditFilter class.
        /// Implementation writes the auditFilter element representation.
        /// </summary>
        /// <param name="writer">An XmlWriter implementation that is able to write the representation of the
        /// auditFilter element</param>
        public override void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("auditFilter", "http://schemas.garletor.com/2008/CeafQuery");
            // Written in upper case. For example, an action named Created is written as "CREATED".
            writer.WriteAttributeString("action", _action.ToString().ToUpperInvariant());
            // Includes milliseconds and the UTC offset, for example 2000-01-02T03:04:05.006+01:00.
            // A Local or Utc Kind value can therefore shift once it is parsed back.
            writer.WriteAttributeString("minValue", _startDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", 
                CultureInfo.InvariantCulture));
            writer.WriteAttributeString("maxValue", _endDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", 
                CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        #endregion Overriden methods 
    }
}
