#region Using Directives

using System;
using System.Linq.Expressions;
using System.Xml;

#endregion

namespace Garletor.Enterprise.ObjectModel.Types
{
    /// <summary>
    /// Defines a class that contains a single custom XML value.
    /// </summary>
    internal class CeafCustom : CeafReferenceProperty<XmlDocument>
    {
        /// <summary>
        /// The parameterless form is used when the value is read from XML later.
        /// </summary>
        public CeafCustom()
            : base(Api.MetadataDefinitionType.Custom) {}

        /// <summary>
        /// Properties built from a document start out new; see the base constructor.
        /// </summary>
        public CeafCustom(string definitionName, XmlDocument value)
            : base(Api.MetadataDefinitionType.Custom, definitionName, value) {}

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
            get { return "Custom"; }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Reads a CeafCustom object from an XmlReader Stream.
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

            // Advances past the property's own start tag onto the custom content. If nothing
            // follows, the value is left unchanged rather than being set to null.
            if (!reader.Read())
            {
                return;
            }

            XmlDocument value = new XmlDocument();
            // Load consumes the reader from the current node, so the document holds the custom
            // content.
            value.Load(reader);

            // A loaded value is not a modification, so no OnModified is raised.
            SetValue(value, false);
        }

        /// <summary>Writes a CeafCustom object to an XmlWriter Stream.</summary>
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
                // Only the root element is written, so anything outside it, such as a declaration
                // or comments, is not round-tripped.
                Value.DocumentElement.WriteTo(writer);
            }
            else
            {
                // A null document is written as the empty marker so the element still appears.
                WriteIsEmptyAttribute(writer);
            }
        }
        #endregion

        #region CeafPropertySet Conversion Methods

        /// <summary>
        /// Converts an array of XML documents to an array of <see cref="CeafCustom"/> objects.
        /// </summary> 
        /// <returns>The converted array.</returns>
        /// <param name="values">The XML documents to be converted.</param>
        /// <param name="definitionName">The Metadata Definition name for the property. Cannot be
        /// empty or contain whitespace.</param>
        public static CeafCustom[] ToArray(string definitionName, XmlDocument[] values)
        {
            // Both null and "" throw ArgumentNullException here, including for an empty string.
            if (string.IsNullOrEmpty(definitionName))
            {
                throw new ArgumentNullException("definitionName");
            }

            // The definition name is captured by the expression, so every element of the result
            // shares it.
            Expression<Func<XmlDocument, CeafCustom>> f = n =>
                new CeafCustom(definitionName, n);

            return ToArray(f, values);
        }
        #endregion
    }
}
