using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Entities.Instance
{
    /// <summary>
    /// Represents a 2008:CeafCustomData:ObjTypeStats custom data entity.
    /// </summary>
    public class CeafObjectTypeStats : ICeafObjectTypeStats
    {
        /// <summary>
        /// Stays null until the first AddTypeCount or ReadXml. Every reader of this field handles
        /// null.
        /// </summary>
        private List<ITypeCount> _typeCounts;

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafObjectTypeStats"/> class.
        /// </summary>
        public CeafObjectTypeStats()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafObjectTypeStats"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        private CeafObjectTypeStats(XmlReader reader)
        {
            ReadXml(reader);
        }

        /// <summary>
        /// Creates new instance.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        public static ICeafObjectTypeStats Create(XmlReader reader)
        {
            return new CeafObjectTypeStats(reader);
        }

        /// <summary>
        /// Gets the type counts.
        /// </summary>
        /// <value>The type counts.</value>
        public ITypeCount[] TypeCounts
        {
            get
            {
                if (_typeCounts == null)
                {
                    _typeCounts = new List<ITypeCount>();
                }
                // Returns a copy, so changing the array does not change the stored counts. Each
                // call allocates a new array.
                return _typeCounts.ToArray();
            }
        }

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">Thrown if objectType is null or empty.</exception>
        public int GetObjectTypeCount(string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                // An empty string also throws ArgumentNullException, not ArgumentException.
                throw new ArgumentNullException("objectType");
            }
            foreach (ITypeCount typeCount in TypeCounts)
            {
                // Case-sensitive ordinal match. With duplicate entries for a type, the first one
                // wins.
                if (typeCount.ObjectType == objectType)
                {
                    return typeCount.Count;
                }
            }
            // An unknown type reports 0, the same as a type stored with a count of 0.
            return 0;
        }

        /// <summary>
        /// Adds the type count.
        /// </summary>
        /// <param name="typeCount">The type count.</param>
        internal void AddTypeCount(ITypeCount typeCount)
        {
            if (_typeCounts == null)
            {
                _typeCounts = new List<ITypeCount>(1);
            }
            // There is no duplicate check. A second entry for the same type is kept but never
            // returned by GetObjectTypeCount.
            _typeCounts.Add(typeCount);
        }

        /// <summary>
        /// Gets an XML Schema definition for this data entity entity.
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="reader"/> argument is null.</exception>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            // Consumes the reader to its end. Entries are appended to any existing list, so
            // calling ReadXml twice duplicates every count.
            while (reader.Read())
            {
                // IsStartElement moves to content first. Only ObjectType start elements in the
                // namespace add entries, and the ObjTypeStats wrapper is skipped.
                if (!reader.IsStartElement("ObjTypeStats", CeafEntityIdentifiers.Namespace) &&
                    reader.IsStartElement("ObjectType", CeafEntityIdentifiers.Namespace))
                {
                    if (_typeCounts == null)
                    {
                        _typeCounts = new List<ITypeCount>(2);
                    }
                    // TypeCount reads only attributes and does not move the reader, so the next
                    // Read continues from this element.
                    _typeCounts.Add(TypeCount.Create(reader));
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
            // WriteXml emits the wrapper that ReadXml skips, with one ObjectType child per count,
            // so the output reads back.
            writer.WriteStartElement(CeafCustomData.CeafXmlNsPrefix, "ObjTypeStats", CeafEntityIdentifiers.Namespace);
            foreach (ITypeCount typeCount in TypeCounts)
            {
                ((IXmlSerializable)typeCount).WriteXml(writer);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Represents a total count of a particular CEAF object type.
    /// </summary>
    public class TypeCount : ITypeCount
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeCount"/> class.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="count">The count.</param>
        public TypeCount(string objectType,
                         int count)
        {
            ObjectType = objectType;
            Count = count;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeCount"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        private TypeCount(XmlReader reader)
        {
            ReadXml(reader);
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        public static ITypeCount Create(XmlReader reader)
        {
            return new TypeCount(reader);
        }

        /// <summary>
        /// The type of the object.
        /// </summary>
        public string ObjectType { get; private set; }

        /// <summary>
        /// The count
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Gets an XML Schema definition for this data entity entity.
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="reader"/> argument is null.</exception>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            // If the reader is not on an ObjectType element, ObjectType stays null and Count stays
            // 0.
            if (reader.IsStartElement("ObjectType", CeafEntityIdentifiers.Namespace))
            {
                ObjectType = reader.GetAttribute("type");
                // A missing count attribute throws ArgumentNullException. A non-integer throws
                // FormatException, and a value outside the Int32 range throws OverflowException.
                // Invariant culture matches the writer below.
                Count = int.Parse(reader.GetAttribute("count"), CultureInfo.InvariantCulture);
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
            writer.WriteStartElement(CeafCustomData.CeafXmlNsPrefix, "ObjectType", CeafEntityIdentifiers.Namespace);
            writer.WriteAttributeString("type", ObjectType);
            // Invariant culture keeps the digits free of locale formatting, so int.Parse in
            // ReadXml accepts them.
            writer.WriteAttributeString("count", Count.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
    }
}
