#region Using Directives

using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Xml;

#endregion

namespace Garletor.Enterprise.ObjectModel.Types
{
    /// <summary>
    /// Defines a class that contains a single Date/Time value.
    /// </summary>
    internal class CeafDate : CeafValueProperty<DateTime>
    {
        public CeafDate()
            : base(Api.MetadataDefinitionType.Date) {}

        public CeafDate(string definitionName, DateTime value)
            : base(Api.MetadataDefinitionType.Date, definitionName, value) {}

        /// <summary>
        /// Gets the element name to use when serializing the object to XML.
        /// </summary>
        /// <value>
        /// Type: System.String
        /// <br/>
        /// The element name to use when serializing the object to XML.
        /// </value>
        public override string ElementName
        {
            get { return "Date"; }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Reads a CeafDate object from an XmlReader Stream.
        /// </summary>
        /// <param name="reader">Type: System.Xml.XmlReader
        /// <br/>
        /// The XmlReader Stream from which the object is deserialized.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The exception that is thrown when <paramref name="reader"/> is null.
        /// </exception>
        public override void ReadPropertyValueXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            string value = reader.GetAttribute(ValueAttributeName);
            // A missing value attribute makes GetAttribute return null, and Parse then throws. The
            // invariant culture matches the culture-independent text the writer produces.
            SetValue(DateTime.Parse(value, CultureInfo.InvariantCulture), false);
        }

        /// <summary>
        /// Writes a CeafDate object to an XmlWriter Stream.
        /// </summary>
        /// <param name="writer">Type: System.Xml.XmlWriter
        /// <br/>
        /// The XmlWriter Stream to which the object is serialized.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The exception that is thrown when <paramref name="writer"/> is null.
        /// </exception>
        public override void WritePropertyValueXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (!IsNull)
            {
                // The round-trip form includes milliseconds and the UTC offset, for example
                // 2010-03-05T14:07:09.120+01:00. Anything finer than a millisecond is dropped on
                // write.
                writer.WriteAttributeString(ValueAttributeName,
                                            Value.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz",
                                                           CultureInfo.InvariantCulture));
            }
            else
            {
                WriteIsEmptyAttribute(writer);
            }
        }
        #endregion

        #region CeafPropertySet Conversion Methods

        /// <summary>
        /// Converts an array of dates to an array of <see cref="CeafDate"/> objects.
        /// </summary> 
        /// <returns>The converted array.</returns>
        /// <param name="values">The date values to be converted.</param>
        /// <param name="definitionName">The Metadata Definition name for the property. Cannot be
        /// empty or contain whitespace.</param>
        public static CeafDate[] ToArray(string definitionName, DateTime[] values)
        {
            // Both null and "" are rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(definitionName))
            {
                throw new ArgumentNullException("definitionName");
            }

            // Every date in the array becomes its own new property under the same definition name.
            Expression<Func<DateTime, CeafDate>> f = n =>
                new CeafDate(definitionName, n);

            return ToArray(f, values);
        }

        #endregion
    }
}
