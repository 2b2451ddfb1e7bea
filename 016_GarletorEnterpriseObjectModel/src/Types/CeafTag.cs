#region Using Directives

using System;
using System.Globalization;
using System.Xml;
using Garletor.Enterprise.Api.ObjectModel;

#endregion

namespace Garletor.Enterprise.ObjectModel.Types
{
    /// <summary>
    /// Class describing the metadata element Tag.
    /// </summary>
    /// <version majorversionadded="0" minorversionadded="10" />
    internal class CeafTag : CeafPropertyBase, ICeafTag
    {
        private int _count;
        private bool _currentUser;
        private string _value;

        /// <summary>
        /// A tag always carries the fixed name "Tag"; it is not given a definition name.
        /// </summary>
        public CeafTag()
            : base(typeof(CeafTag))
        {
            Name = "Tag";
        }

        /// <summary>
        /// Gets/sets the number of times a tag has been used.
        /// </summary>
        /// <version majorversionadded="0" minorversionadded="10" />
        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        /// <summary>
        /// Gets/sets a flag that signifies whether the tag was applied by the current user (true) or another user.
        /// </summary>
        /// <version majorversionadded="0" minorversionadded="10" />
        public bool CurrentUser
        {
            get { return _currentUser; }
            set { _currentUser = value; }
        }

        /// <summary>
        /// Gets/sets the value of the Tag.
        /// </summary>
        /// <version majorversionadded="0" minorversionadded="10" />
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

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
            get { return "Tag"; }
        }

        /// <summary>
        /// Gets the IsNull property.
        /// </summary>
        public override bool IsNull
        {
            // A tag counts as null only when it has no text value. Count and CurrentUser do not
            // affect this.
            get { return (_value == null); }
        }

        public override object ObjectValue
        {
            // Returns the tag object itself, because a tag has three fields rather than one value.
            get { return this; }
        }
        
        /// <summary>
        /// Not supported on this class
        /// </summary>
        public override string ValueAttributeName
        {
            // Tags carry several attributes instead of one value attribute, so this member throws
            // for any caller that assumes a single value attribute.
            get { throw new NotSupportedException(); }
        }
        #region IXmlSerializable Methods

        public override void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // If the reader is not positioned on a Tag start element in the CeafData namespace,
            // the tag is left unchanged.
            if (!reader.IsStartElement(ElementName, "http://schemas.garletor.com/2008/CeafData"))
            {
                return;
            }

            Value = reader.GetAttribute("value");

            // CurrentUser is set only when the attribute is present. Its text is ignored, and a
            // missing attribute does not clear an earlier true.
            if (reader.GetAttribute("currentUser") != null)
            {
                CurrentUser = true;
            }

            Count = int.Parse(reader.GetAttribute("count"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes a CeafTag object to an XmlWriter Stream.
        /// </summary>
        /// <param name="writer">Type: System.Xml.XmlWriter
        /// <br/>
        /// The XmlWriter Stream to which the object is serialized.</param>
        /// <exception cref="System.NotSupportedException">
        /// The exception that is thrown if the method is called - not currently supported.
        /// </exception>
        public override void WriteXml(XmlWriter writer)
        {
            WriteXml(writer, CeafSerializationOptions.All);
        }

        /// <summary>
        /// Writes a CeafTag object to an XmlWriter Stream, specifying serialization options.
        /// </summary>
        /// <param name="writer">Type: System.Xml.XmlWriter
        /// <br/>
        /// The XmlWriter Stream to which the object is serialized.</param>
        /// <param name="options">The serialization options.</param>
        /// <exception cref="System.NotSupportedException">
        /// The exception that is thrown if the method is called - not currently supported.
        /// </exception>
        public override void WriteXml(XmlWriter writer, CeafSerializationOptions options)
        {
            // Tags cannot be written. Both overloads end here with an exception.
            throw new NotSupportedException();
        }
        #endregion
    }
}
