using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Xml;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;

#region Using Directives
#endregion

namespace Garletor.Enterprise.ObjectModel.Types
{
    /// <summary>Defines a class that contains a single monetary value.</summary>
    internal class CeafMoney : CeafValueProperty<decimal>
    {
        public CeafMoney()
            : base(MetadataDefinitionType.Money) { }

        public CeafMoney(string definitionName, decimal value)
            : base(MetadataDefinitionType.Money, definitionName, value) { }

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
            // The XML element name for money is "Cost", not "Money". Readers and schema order
            // depend on this exact name.
            get { return "Cost"; }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Reads a CeafMoney object from an XmlReader Stream.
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
            // Invariant parsing expects '.' as the decimal point, for example "12.50". A
            // comma-decimal string either throws or parses as a different number.
            SetValue(decimal.Parse(value, CultureInfo.InvariantCulture), false);
        }

        /// <summary>
        /// Writes a CeafMoney object to an XmlWriter Stream.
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
                // Invariant formatting keeps the decimal's scale, so 12.50m is written as "12.50"
                // and parses back with the same scale.
                writer.WriteAttributeString(ValueAttributeName, Value.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                WriteIsEmptyAttribute(writer);
            }
        }
        #endregion

        #region CeafPropertySet Conversion Methods

        /// <summary>
        /// Converts an array of decimals to an array of <see cref="CeafMoney"/> objects.
        /// </summary> 
        /// <returns>The converted array.</returns>
        /// <param name="values">The decimal values to be converted.</param>
        /// <param name="definitionName">The Metadata Definition name for the property. Cannot be
        /// empty or contain whitespace.</param>
        public static CeafMoney[] ToArray(string definitionName, decimal[] values)
        {
            // Both null and "" are rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(definitionName))
            {
                throw new ArgumentNullException("definitionName");
            }

            // Each amount becomes a new property under the shared definition name.
            Expression<Func<decimal, CeafMoney>> f = n =>
                new CeafMoney(definitionName, n);

            return ToArray(f, values);
        }

        #endregion        
    }
}
