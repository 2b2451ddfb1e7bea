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
    /// <summary>
    /// Defines a class that contains a single 32 bit integer value.
    /// </summary>
    internal class CeafInt32 : CeafValueProperty<int>
    {
        public CeafInt32()
            : base(MetadataDefinitionType.Integer) { }

        public CeafInt32(string definitionName, int value)
            : base(MetadataDefinitionType.Integer, definitionName, value) { }

        /// <summary>
        /// Accepts a nullable value so that a null integer can be stored. How null is held depends
        /// on the base CeafValueProperty.
        /// </summary>
        public CeafInt32(string definitionName, int? value)
            : base(MetadataDefinitionType.Integer, definitionName, value) { }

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
            get { return "Integer"; }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Reads a CeafInt32 object from an XmlReader Stream.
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
            // The text is parsed with the invariant culture. A missing attribute or a value
            // outside the Int32 range throws, and the property is left unchanged.
            SetValue(int.Parse(value, CultureInfo.InvariantCulture), false);
        }

        /// <summary>
        /// Writes a CeafInt32 object to an XmlWriter Stream.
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
                // Written with the invariant culture so no group separators or local signs appear,
                // for example -1234.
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
        /// Converts an array of integers to an array of <see cref="CeafInt32"/> objects.
        /// </summary> 
        /// <returns>The converted array.</returns>
        /// <param name="values">The integer values to be converted.</param>
        /// <param name="definitionName">The Metadata Definition name for the property. Cannot be
        /// empty or contain whitespace.</param>
        public static CeafInt32[] ToArray(string definitionName, int[] values)
        {
            // Both null and "" are rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(definitionName))
            {
                throw new ArgumentNullException("definitionName");
            }

            // Each integer becomes a new property under the shared definition name.
            Expression<Func<int, CeafInt32>> f = n =>
                new CeafInt32(definitionName, n);

            return ToArray(f, values);
        }

        #endregion
    }
}
