/*
 * Holds the counts for one object type in a collection result: the type name, a total and a limit,
 * all exposed as read-only properties. The values come either from the public constructor or from
 * an Info element in the sub-schema namespace, which ReadXml parses when called through the Create
 * factory. WriteXml writes the same element with objType, total and limit attributes, so its
 * output can be read back. Numbers are written and parsed with the invariant culture.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    internal class CeafCollectionInfo : ICeafCollectionInfo, IXmlSerializable
    {
        private string _objectType;
        private int _total;
        private int _limit;

        /// <summary>
        /// A null or empty type name is rejected, but limit and total are stored as given with no
        /// range check.
        /// </summary>
        public CeafCollectionInfo(string objectType, int limit, int total)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                throw new ArgumentNullException("objectType");
            }
            _objectType = objectType;
            _limit = limit;
            _total = total;
        }

        private CeafCollectionInfo(XmlReader reader)
        {
            ReadXml(reader);
        }

        public static ICeafCollectionInfo Create(XmlReader reader)
        {
            return new CeafCollectionInfo(reader);
        }

        #region ICeafCollectionInfo Members

        public string ObjectType
        {
            get { return _objectType; }
        }

        public int Total
        {
            get { return _total; }
        }

        public int Limit
        {
            get { return _limit; }
        }

        #endregion


        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // The loop reads to the end of the reader instead of stopping after the element, so
            // when several Info elements follow, the last one's values are kept. Each Info element
            // found must carry total and limit attributes, because a missing one reaches
            // Int32.Parse as null and throws.
            while (reader.Read())
            {
                if (reader.IsStartElement("Info", ConstStrings.subSchemaNs))
                {
                    _objectType = reader.GetAttribute("objType");
                    _total = Int32.Parse(reader.GetAttribute("total"), CultureInfo.InvariantCulture);
                    _limit = Int32.Parse(reader.GetAttribute("limit"), CultureInfo.InvariantCulture);
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("Info", ConstStrings.subSchemaNs);
            writer.WriteAttributeString("objType", _objectType);
            writer.WriteAttributeString("total", _total.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("limit", _limit.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        #endregion
    }
}
