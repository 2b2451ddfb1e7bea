using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BelroTec.Security
{
    /// <summary>
    /// Identifies the scope(s) that a Role/Permissions are to be applied to.
    /// </summary>
    /// <remarks>
    /// Server side tasks must resolve object tokens that are passed from client processes, and determine
    /// if the role or permission is applicable at that time. The tokens can also be used to
    /// filter objects based on a user's role. In addition to directly supporting resolution of an
    /// ID or GUID, tokens can also reference a custom resolution object. A resolver object can be
    /// written to support dynamic and/or infinalizer evaluation with database-internal logic.
    /// </remarks>
    public sealed class GarletorObjectToken : IGarletorObjectToken, IXmlSerializable, IEquatable<IGarletorObjectToken>
    {
        #region private variables
        /// <summary>
        /// A token can identify its target by Id, by UniqueId, by a FieldName and FieldValue pair,
        /// or by a Resource string, and any of these may be combined.
        /// </summary>
        private Nullable<Guid> _objectGuid;
        private Nullable<Int32> _objectId; 
        private String _objectName;
        private String _objectVaule;
        private Dictionary<String, String> _metadata;
        private String _resource; 
        #endregion

        #region constructors
        /// <summary>
        /// Used by Create once it has checked that at least one identifier is set.
        /// </summary>
        private GarletorObjectToken(Nullable<Int32> id, Nullable<Guid> uniqueId)
        {
            _objectId = id;
            _objectGuid = uniqueId; 
        }

        /// <summary>
        /// Houses the basic information that identifies the item being granted a role.
        /// </summary>
        public GarletorObjectToken() : this(null, null) { }

        /// <summary>
        /// Constructor that takes references.
        /// </summary>
        /// <param name="uniqueId">The unique id tha a resource is referenced by.</param>
        public GarletorObjectToken(Guid uniqueId) : this(null, uniqueId) { }

        /// <summary>
        /// Constructs a new instance of <see cref="GarletorObjectToken"/>.
        /// </summary>
        /// <param name="reader">XML reader to load instace from.</param>
        public GarletorObjectToken(XmlReader reader)
        {
            // Reading starts from the reader's current position and consumes the rest of its
            // content.
            ReadXml(reader);
        }

        /// <summary>
        /// Constructs a new instance of <see cref="GarletorObjectToken"/>.
        /// </summary>
        /// <param name="objectToken">Instance of object token to load from.</param>
        public GarletorObjectToken(IGarletorObjectToken objectToken)
        {
            if (objectToken == null)
            {
                throw new ArgumentNullException("objectToken");
            }

            FieldName  = objectToken.FieldName;
            FieldValue = objectToken.FieldValue;
            Id         = objectToken.Id;
            Resource   = objectToken.Resource;
            UniqueId   = objectToken.UniqueId;

            // Copies entry by entry into this token's own dictionary, so later changes to either
            // token's metadata do not affect the other.
            if (objectToken.Metadata.Count > 0)
            {
                var iterator = objectToken.Metadata.GetEnumerator();

                while (iterator.MoveNext())
                {
                    Metadata.Add(iterator.Current); 
                }
            }
        }
        #endregion

        /// <summary>
        /// Creates a new sodject token instance.
        /// </summary>
        /// <param name="id">INteger id of the token.</param>
        /// <param name="guid">GUID of the token.</param>
        /// <returns>Instance of an <see cref="GarletorObjectToken"/> that is loaded with the ID and/or GUID.</returns>
        public static GarletorObjectToken Create(Nullable<Int32> id, Nullable<Guid> guid)
        {
            // A token made here must carry at least an Id or a UniqueId. The public constructors
            // do not enforce this.
            if (!id.HasValue && !guid.HasValue)
            {
                throw new ArgumentException("Creating an object token requires either an ID or GUID, or both.");
            }
            return new GarletorObjectToken(id, guid);
        }

        #region IGarletorObjectToken Members
        /// <summary>
        /// Gets/sets the unique id of a resource. 
        /// </summary>
        public Nullable<Guid> UniqueId
        {
            get { return _objectGuid; }
            set { _objectGuid = value; }
        }

        /// <summary>
        /// Gets/sets the unique integer id of a resource.
        /// </summary>
        public Nullable<Int32> Id
        {
            get { return _objectId; }
            set { _objectId = value; }
        }

        /// <summary>
        /// Gets/sets the name of the resource identified by the id or guid.
        /// </summary>
        public String FieldName
        {
            get { return _objectName; }
            set { _objectName = value; }
        }

        /// <summary>
        /// Gets/sets a value for a feild.
        /// </summary>
        public String FieldValue
        {
            get { return _objectVaule; }
            set { _objectVaule = value; }
        }

        /// <summary>
        /// A dictionary containing custom metadata. 
        /// </summary>
        public IDictionary<String, String> Metadata
        {
            get
            {
                // Created on first access, so a token whose Metadata is never read has no
                // dictionary.
                if (_metadata == null)
                {
                    _metadata = new Dictionary<string, string>(10);
                }
                return _metadata;
            }
        }
        /// <summary>
        /// Storage for a client specific string of data that can a valid resource for an object token.
        /// </summary>
        public String Resource
        {
            get { return _resource; }
            set { _resource = value; }
        }
        #endregion

        #region IXmlSerializable Members
        /// <summary>
        /// Returns a schema for the <see cref="GarletorObjectToken"/>.
        /// </summary>
        /// <returns>The schema for the <see cref="GarletorObjectToken"/>.</returns>
        public XmlSchema GetSchema()
        {
            // No schema is supplied; returning null is what IXmlSerializable expects.
            return null;
        }

        /// <summary>
        /// Reads the <see cref="GarletorObjectToken"/> from serialized XML.
        /// </summary>
        /// <param name="reader">The <see cref="XmlReader"/> that reads the serialized XML.</param>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null) 
            {
                throw new ArgumentNullException("reader");
            }

            // Reads until the reader is exhausted, so the reader should hold only this token's
            // content. Reading into a token that already holds data keeps Id and UniqueId when
            // their attributes are absent, but always overwrites FieldName and FieldValue,
            // possibly with null.
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.IsStartElement("Tok"))
                {
                    var xmlVal = reader.GetAttribute("Guid");
                    if (xmlVal != null)
                    {
                        UniqueId = new Guid(xmlVal);
                    }
                    xmlVal = reader.GetAttribute("Id");
                    if (xmlVal != null)
                    {
                        // Parsed with the invariant culture to match how WriteXml formats the Id.
                        Id = Int32.Parse(xmlVal, CultureInfo.InvariantCulture);
                    }

                    FieldName  = reader.GetAttribute("Name");
                    FieldValue = reader.GetAttribute("Value");
                }
                else if (reader.IsStartElement("Res"))
                {
                    Resource = reader.ReadElementContentAsString();
                    advanced = true;
                }
                else if (reader.IsStartElement("Meta"))
                {
                    // The key is taken from the first attribute by position, not by name; WriteXml
                    // writes Key as the only attribute. Add throws when the same key appears twice
                    // or is already present.
                    Metadata.Add(reader.GetAttribute(0), reader.ReadElementContentAsString());
                    advanced = true;
                }
            }
        }

        /// <summary>
        /// Converts an instance of this class to XML so it can pe serialized.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> used to write the XML.</param>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // A Tok element is written only when there is an Id, a UniqueId, or both FieldName and
            // FieldValue. A FieldName without a FieldValue, or the reverse, is not written, so it
            // reads back as null.
            if ((UniqueId.HasValue || Id.HasValue) || (FieldName != null && FieldValue != null))
            {
                writer.WriteStartElement("Tok");

                if (UniqueId.HasValue)
                {
                    // Written in the default Guid string form, which the Guid constructor in
                    // ReadXml parses.
                    writer.WriteAttributeString("Guid", UniqueId.Value.ToString());
                }

                if (Id.HasValue)
                {
                    writer.WriteAttributeString("Id", Id.Value.ToString(CultureInfo.InvariantCulture));
                }

                if (FieldName != null && FieldValue != null)
                {
                    writer.WriteAttributeString("Name", FieldName);
                    writer.WriteAttributeString("Value",  FieldValue);
                }

                writer.WriteEndElement();
            }

            // An empty Resource is not written, so it reads back as null.
            if (_resource != null && _resource.Length > 0)
            {
                writer.WriteElementString("Res", _resource);
            }

            // Reads the field instead of Metadata so that writing does not create an empty
            // dictionary.
            if (_metadata != null)
            {
                foreach (String key in Metadata.Keys)
                {
                    // Entries with null values are skipped and are absent after reading back.
                    if (Metadata[key] != null)
                    {
                        writer.WriteStartElement("Meta");
                        writer.WriteAttributeString("Key", key);
                        writer.WriteString(Metadata[key]);
                        writer.WriteEndElement();
                    }
                }
            }          
        }
        #endregion

        /// <summary>
        /// Returns the object token's XML string.
        /// </summary>
        /// <returns>A representation of the <see cref="GarletorObjectToken"/>.</returns>
        public override String ToString()
        {
            var sb = new StringBuilder();
            // Fragment conformance is needed because WriteXml can emit several sibling top-level
            // elements with no root. For example, a token with Id 7 and Resource "x" gives <Tok
            // Id="7" /><Res>x</Res>.
            var xmlWriterSettings = new XmlWriterSettings()
            {
                OmitXmlDeclaration = true,
                ConformanceLevel = ConformanceLevel.Fragment
            };

            using (var xmlWriter = XmlWriter.Create(sb, xmlWriterSettings))
            {
                WriteXml(xmlWriter);
            }
            return sb.ToString();
        }


        /// <summary>
        /// Takes the guids and converts them into ObjectTokens<p/>
        /// </summary>
        /// <param name="objectIdentifiers">The guids to be converted into ObjectTokens</param>
        /// <returns>An array of ObjectTokens</returns>
        public static GarletorObjectToken[] MakeObjectTokenArray(Guid[] objectIdentifiers)
        {
            // A null or empty input gives an empty array, never null.
            if (objectIdentifiers == null || objectIdentifiers.Length == 0)
            {
                return new GarletorObjectToken[0];
            }
            var tokenSet = new List<GarletorObjectToken>(objectIdentifiers.Length);

            for (var index = 0; index < objectIdentifiers.Length; index++)
            {
                // Each token carries only a UniqueId; Id, FieldName, FieldValue and Resource stay
                // null.
                tokenSet.Add(new GarletorObjectToken(objectIdentifiers[index]));
            }

            return tokenSet.ToArray();
        }

        #region IDoubleEquatable<IGarletorObjectToken> Members

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="objA">The IGarletorData object to be compared to the GarletorData.</param>
        /// <param name="objB">The GarletorData to be compared to the ObjectToken.</param>
        /// <returns>True if the current object is equal to the other parameter; otherwise, false.</returns>
        public static bool Equals(IGarletorObjectToken objA, IGarletorObjectToken objB)
        {
            // Two null tokens are equal; one null token and one non-null token are not.
            if (objA == null && objB == null)
            {
                return true;
            }

            if ((objA == null && objB != null) ||
                (objA != null && objB == null))
            {
                return false;
            }

            if (objA != null && !objA.Equals(objB))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns>True if obj is an instance of IGarletorObjectToken and equals the value of this instance; otherwise, false.</returns>
        public override bool Equals(Object obj)
        {
            return ((obj is IGarletorObjectToken) && Equals((IGarletorObjectToken)obj));
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override Int32 GetHashCode()
        {
            return Id.GetHashCode() ^ UniqueId.GetHashCode();
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">The object to be compared to the GarletorData.</param>
        /// <returns>True if the current object is equal to the other parameter; otherwise, false.</returns>
        public Boolean Equals(IGarletorObjectToken other)
        {
            if (other == null)
            {
                return false;
            }

            // Each nullable member must be null on both sides, or set and equal on both sides. A
            // token with only Id 5 differs from one with Id 5 and a UniqueId.
            if ((this.Id == null && other.Id != null) ||
                (this.Id != null && other.Id == null))
            {
                return false;
            }

            if ((this.Id != null && other.Id != null) &&
                 this.Id.Value != other.Id.Value)
            {
                return false;
            }

            if ((this.UniqueId == null && other.UniqueId != null) ||
                (this.UniqueId != null && other.UniqueId == null))
            {
                return false;
            }

            if ((this.UniqueId != null && other.UniqueId != null) &&
                 this.UniqueId != other.UniqueId)
            {
                return false;
            }

            if ((FieldName == null && other.FieldName != null) || (FieldName != null && other.FieldName == null)
                || (FieldName != null && other.FieldName != null && !FieldName.Equals(other.FieldName, StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }

            // FieldName is compared ordinally and FieldValue by invariant culture, both ignoring
            // case. For example, tokens with Id 5, FieldName "Region" and "REGION", and the same
            // FieldValue are equal. Resource and Metadata are not compared.
            if ((FieldValue == null && other.FieldValue != null) || (FieldValue != null && other.FieldValue == null)
                || (FieldValue != null && other.FieldValue != null && !FieldValue.Equals(other.FieldValue, StringComparison.InvariantCultureIgnoreCase)))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region operator overrides
        /// <summary>
        /// The equality operator.
        /// </summary>
        /// <param name="objA">The left operand.</param>
        /// <param name="objB">The right operand.</param>
        /// <returns><c>true</c> if the operands are equal, otherwise it returns <c>false</c>.</returns>
        public static bool operator ==(GarletorObjectToken objA, GarletorObjectToken objB)
        {
            // Calls the static Equals over the interface type. Its null checks compare references,
            // so they do not re-enter this operator.
            return Equals(objA, objB);
        }

        /// <summary>
        /// The inequality operator.
        /// </summary>
        /// <param name="objA">The left operand.</param>
        /// <param name="objB">The right operand.</param>
        /// <returns><c>true</c> if the operands are not equal, otherwise it returns <c>false</c>.</returns>
        public static bool operator !=(GarletorObjectToken objA, GarletorObjectToken objB)
        {
            return !Equals(objA, objB);
        }
        #endregion      
    }
}
