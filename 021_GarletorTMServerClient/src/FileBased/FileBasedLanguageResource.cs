/*
 * Holds a language resource of a given type and culture as an in-memory byte array. It serializes
 * the resource as a LanguageResource XML element with Type and Lcid attributes and the bytes as
 * base64 text. WriteData replaces the bytes from a stream, and ReadData hands them back as a
 * read-only stream. Name and Description always read as empty strings, so WriteXml never emits
 * them.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.TranslationMemoryApi;

using System.Collections.ObjectModel;

using System.Globalization;
using BelroTec.Globalization;

namespace Garletor.TMServer.Client.FileBased
{
    internal class FileBasedLanguageResource : ILanguageResource, IXmlSerializable
    {
        private LanguageResourceType _type;
        private CultureInfo _culture;
        private byte[] _data;

        internal FileBasedLanguageResource()
        {
            // Default constructor needed for deserialization
        }

        internal FileBasedLanguageResource(LanguageResourceType type,
            CultureInfo culture)
        {
            _type = type;
            _culture = culture;
        }

        internal FileBasedLanguageResource(LanguageResourceType type,
            CultureInfo culture,
            byte[] data)
            : this(type, culture)
        {
            _data = data;
        }

        #region ILanguageResource Members

        public Guid Id
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public string Name
        {
            get { return String.Empty; }
            set { throw new NotSupportedException(); }
        }

        public string Description
        {
            get { return String.Empty; }
            set { throw new NotSupportedException(); }
        }

        public void ResetToDefault()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Type and Culture are settable so that ReadXml can fill them in after the parameterless
        /// constructor has run.
        /// </summary>
        public LanguageResourceType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public CultureInfo Culture
        {
            get
            {
                return _culture;
            }
            set
            {
                _culture = value;
            }
        }

        public byte[] Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }

        public ReadOnlyCollection<ILanguageResourceGroup> Groups
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null when no data is set. Otherwise it returns a non-writable MemoryStream over
        /// the stored array itself, not over a copy.
        /// </summary>
        public Stream ReadData()
        {
            if (_data == null)
            {
                return null;
            }
            return new MemoryStream(_data, false);
        }

        public void WriteData(Stream stream)
        {
            // Reads from the stream's current position to its end, calling Read until it is done;
            // a stream longer than int.MaxValue overflows the cast, and a stream with no Length
            // throws.
            int length = (int) (stream.Length - stream.Position);
            _data = new byte[length];
            int offset = 0;
            while (offset < length)
            {
                // A Read call may return fewer bytes than requested, so offset advances by each
                // result until length is reached or Read returns 0.
                int read = stream.Read(_data, offset, length - offset);
                if (read <= 0)
                {
                    break;
                }
                offset += read;
            }
            // If the stream ends early, the array is shrunk to the bytes actually read. For
            // example, a length of 100 with only 60 bytes read leaves a 60-byte array.
            if (offset < length)
            {
                Array.Resize(ref _data, offset);
            }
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
            // Does nothing unless the reader is on a LanguageResource start element.
            // IsStartElement first skips whitespace and comments before checking.
            if (reader.IsStartElement("LanguageResource"))
            {
                if (!String.IsNullOrEmpty(reader.GetAttribute("UniqueId")))
                {
                    Id = new Guid(reader.GetAttribute("UniqueId"));
                }
                if (!String.IsNullOrEmpty(reader.GetAttribute("Name")))
                {
                    Name = reader.GetAttribute("Name");
                }
                if (!String.IsNullOrEmpty(reader.GetAttribute("Description")))
                {
                    Description = reader.GetAttribute("Description");
                }
                if (!String.IsNullOrEmpty(reader.GetAttribute("Type")))
                {
                    string s = reader.GetAttribute("Type");
                     // Type must be a LanguageResourceType member name; otherwise Enum.Parse
                     // throws.
                     Type = (LanguageResourceType)Enum.Parse(typeof (LanguageResourceType), s);
                }
                if (!String.IsNullOrEmpty(reader.GetAttribute("Lcid")))
                {
                    // Lcid is parsed as a decimal integer culture id, and a non-numeric value
                    // throws FormatException.
                    Culture = new CultureInfo(Convert.ToInt32(reader.GetAttribute("Lcid")));
                }

                // ReadElementString consumes the element's text and its end tag, leaving the
                // reader after the element. The text must be valid base64.
                Data = Convert.FromBase64String(reader.ReadElementString());
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("LanguageResource");

            if (!String.IsNullOrEmpty(Name))
            {
                writer.WriteAttributeString("Name", Name);
            }
            if (!String.IsNullOrEmpty(Description))
            {
                writer.WriteAttributeString("Description", Description);
            }
            // Culture must be non-null here, since its LCID is always written.
            writer.WriteAttributeString("Type", Type.ToString());
            writer.WriteAttributeString("Lcid", Culture.LCID.ToString());

            // The element body is the base64 form of the bytes. _data must be set, because
            // Convert.ToBase64String rejects null.
            writer.WriteString(Convert.ToBase64String(_data));

            writer.WriteEndElement();
        }

        #endregion

        public bool IsDefault
        {
            get { throw new System.NotImplementedException(); }
        }
    }
}
