/*
 * Models a resource as up to three object tokens (object, parent, organization), an object type
 * string and string metadata. Each part stays null until its property getter or setter runs; the
 * Has* properties report whether that has happened. The copy constructor, the deserialization
 * constructor and GetObjectData all pass through the XML form: WriteXml emits one Context element,
 * and ReadXml parses it back. Equality compares which parts are present, their contents and the
 * object type, but not the metadata. GetHashCode uses only part presence and the object type, so
 * tokens that compare equal also hash alike.
 */
namespace BelroTec.Security
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// The GARLETOR resource token.
    /// </summary>
    [Serializable]
    public class GarletorResourceToken : IGarletorResourceToken, ISerializable, IXmlSerializable, IEquatable<IGarletorResourceToken>
    {
        /// <summary>
        /// Stays null until the Metadata getter first runs, which is the only thing HasMetadata
        /// checks.
        /// </summary>
        private Dictionary<string, string> _metadata;
        private IGarletorObjectToken _garletorObject;
        private IGarletorObjectToken _garletorParent;
        private IGarletorObjectToken _garletorOrganization;
        private string _objectType;

        /// <summary>
        /// All parts stay null, so every Has* property returns false and WriteXml emits an empty
        /// Context element.
        /// </summary>
        public GarletorResourceToken()
        {
        }

        public GarletorResourceToken(Guid organizationId)
        {
            // Reading Organization creates the token before UniqueId is set, so afterwards
            // HasOrganization is true.
            this.Organization.UniqueId = organizationId;
        }

        public GarletorResourceToken(Guid organizationId, Guid parentId)
            : this(organizationId)
        {
            // Runs after the chained constructor has set the organization, so both Organization
            // and Parent exist.
            this.Parent.UniqueId = parentId;
        }

        public GarletorResourceToken(Guid organizationId, Guid parentId, Guid objectId)
            : this(organizationId, parentId)
        {
            // After the chain runs, all three parts are present and HasObject, HasParent and
            // HasOrganization are all true.
            this.Object.UniqueId = objectId;
        }

        /// <summary>
        /// Creates a copy of another resource token.
        /// </summary>
        /// <param name="resourceToken">IGarletorResourceToken.</param>
        /// <exception cref="ArgumentNullException">the parameter <paramref name="resourceToken"/> is null.</exception>
        public GarletorResourceToken(IGarletorResourceToken resourceToken)
        {
            if (resourceToken == null)
            {
                throw new ArgumentNullException("resourceToken");
            }

            // Copies by writing the source to XML and reading that XML back into this instance.
            // This works for any IGarletorResourceToken whose WriteXml produces the
            // Context/Obj/Par/Org/Meta layout that ReadXml expects.
            var xml = new StringBuilder();
            var settings = new XmlWriterSettings();
            using (var writer = XmlWriter.Create(xml, settings))
            {
                // The writer must be disposed, which flushes it, before the builder is read below;
                // otherwise part of the output could still be buffered.
                resourceToken.WriteXml(writer);
            }

            using (var reader = new StringReader(xml.ToString()))
            {
                using (var xreader = XmlReader.Create(reader))
                {
                    this.ReadXml(xreader);
                }
            }
        }

        /// <summary>
        /// De-serialization constructor.
        /// </summary>
        /// <param name="info">SerializationInfo.</param>
        /// <param name="context">StreamingContext.</param>
        protected GarletorResourceToken(SerializationInfo info, StreamingContext context)
        {
            // A null info, or a missing ContextXml string, leaves an empty token instead of
            // throwing.
            if (info != null)
            {
                // This key must match the name GetObjectData uses when it stores the XML.
                string xml = info.GetString("ContextXml");
                if (xml != null)
                {
                    using (var reader = new StringReader(xml))
                    {
                        using (var xreader = XmlReader.Create(reader))
                        {
                            this.ReadXml(xreader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the object type.
        /// </summary>
        public string ObjectType
        {
            get
            {
                return this._objectType;
            }

            set
            {
                this._objectType = value;
            }
        }
        
        /// <summary>
        /// Gets the Object resource.
        /// </summary>
        public IGarletorObjectToken Object
        {
            get
            {
                // Creates the token lazily, so merely reading Object makes HasObject true; that
                // changes both WriteXml output and Equals.
                if (this._garletorObject == null)
                {
                    this._garletorObject = new GarletorObjectToken();
                }

                return this._garletorObject;
            }

            set
            {
                // Assigning null clears the part and makes HasObject false; the next read creates
                // a fresh empty token.
                this._garletorObject = value;
            }
        }

        /// <summary>
        /// Gets the Parent resource.
        /// </summary>
        public IGarletorObjectToken Parent
        {
            get
            {
                if (this._garletorParent == null)
                {
                    this._garletorParent = new GarletorObjectToken();
                }

                return this._garletorParent;
            }

            set
            {
                this._garletorParent = value;
            }
        }

        /// <summary>
        /// Gets the Organization resource.
        /// </summary>
        public IGarletorObjectToken Organization
        {
            get
            {
                if (this._garletorOrganization == null)
                {
                    this._garletorOrganization = new GarletorObjectToken();
                }

                return this._garletorOrganization;
            }

            set
            {
                this._garletorOrganization = value;
            }
        }

        public bool HasParent
        {
            // Reads the field directly, so checking presence never creates the part the way the
            // Parent getter would.
            get { return this._garletorParent != null; }
        }

        public bool HasOrganization
        {
            get { return this._garletorOrganization != null; }
        }

        public bool HasObject
        {
            get { return this._garletorObject != null; }
        }

        public bool HasMetadata
        {
            get { return this._metadata != null; }
        }

        /// <summary>
        /// Gets metadata as an IDictionary.
        /// </summary>
        public IDictionary<string, string> Metadata
        {
            get
            {
                if (this._metadata == null)
                {
                    // The capacity of 10 only sizes the initial storage; more entries can still be
                    // added.
                    this._metadata = new Dictionary<string, string>(10);
                }

                return this._metadata;
            }
        }

        #region Generic ISerializable Implementation
        /// <summary>
        /// Generic serialization method. (from ISerializable)
        /// </summary>
        /// <param name="info">Generic info object.</param>
        /// <param name="context">Generic streaming context.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="info"/> is Null.</exception>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            var xml = new StringBuilder();
            // Indent is turned off, so the stored string holds no layout whitespace between
            // elements.
            var settings = new XmlWriterSettings { Indent = false };
            using (var writer = XmlWriter.Create(xml, settings))
            {
                this.WriteXml(writer);
            }

            // The whole token goes into this single string entry, which the protected constructor
            // reads back under the same name.
            info.AddValue("ContextXml", xml.ToString());
        }
        #endregion

        #region Generic IXmlSerializable Implementation
        /// <summary>
        /// Get the schema (required by interface)
        /// </summary>
        /// <returns>Null.</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Read from an Xml source.
        /// </summary>
        /// <param name="reader">XmlReader from which to read.</param>
        /// <exception cref="ArgumentNullException">the parameter <paramref name="reader"/> is null.</exception>
        public virtual void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Each pass first advances the reader and then tests the node. IsStartElement moves
            // past whitespace and other non-content nodes, so the Context element itself lands in
            // the else branch below.
            while (reader.Read())
            {
                if (reader.IsStartElement("Obj"))
                {
                    // Each Obj element replaces any earlier object token, so if there are several,
                    // the last one wins.
                    this.Object = new GarletorObjectToken();
                    // The sub-reader covers only the Obj element and its children, so the object
                    // token cannot read past it.
                    this.Object.ReadXml(reader.ReadSubtree());
                }
                else if (reader.IsStartElement("Par"))
                {
                    this.Parent = new GarletorObjectToken();
                    this.Parent.ReadXml(reader.ReadSubtree());
                }
                else if (reader.IsStartElement("Org"))
                {
                    this.Organization = new GarletorObjectToken();
                    this.Organization.ReadXml(reader.ReadSubtree());
                }
                else if (reader.IsStartElement("Meta"))
                {
                    // Takes the key from the element's first attribute by position, not by its
                    // name, which matches the single Key attribute that WriteXml writes. A
                    // duplicate key makes Dictionary.Add throw an ArgumentException.
                    this.Metadata.Add(reader.GetAttribute(0), reader.ReadString());
                }
                else
                {
                    // Any other element that carries a non-empty objType attribute sets the type.
                    // An empty objType is skipped, so a token whose ObjectType is empty reads back
                    // as null.
                    if (!string.IsNullOrEmpty(reader.GetAttribute("objType")))
                    {
                        this._objectType = reader.GetAttribute("objType");
                    }
                }
            }
        }

        /// <summary>
        /// Write to an Xml target
        /// </summary>
        /// <param name="writer">XmlWriter to use as output.</param>
        /// <exception cref="ArgumentNullException">the parameter <paramref name="writer"/> is null.</exception>
        public virtual void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Every part is nested inside one Context root, which is what ReadXml and the
            // XML-based constructors expect.
            writer.WriteStartElement("Context");
            
            if (this._objectType != null)
            {
                writer.WriteAttributeString("objType", this._objectType);
            }

            // Tests the fields rather than the Has* properties; either way, writing never creates
            // a missing part.
            if (this._garletorObject != null)
            {
                writer.WriteStartElement("Obj");
                this.Object.WriteXml(writer);
                writer.WriteEndElement();
            }

            if (this._garletorParent != null)
            {
                writer.WriteStartElement("Par");
                this.Parent.WriteXml(writer);
                writer.WriteEndElement();
            }

            if (this._garletorOrganization != null)
            {
                writer.WriteStartElement("Org");
                this.Organization.WriteXml(writer);
                writer.WriteEndElement();
            }

            if (this._metadata != null)
            {
                foreach (string key in this.Metadata.Keys)
                {
                    // Entries with a null value are left out, so those keys are gone after an XML
                    // round trip.
                    if (this.Metadata[key] != null)
                    {
                        writer.WriteStartElement("Meta");
                        writer.WriteAttributeString("Key", key);
                        writer.WriteString(this.Metadata[key]);
                        writer.WriteEndElement();
                    }
                }
            }

            writer.WriteEndElement();
        }
        #endregion

        #region IEquatable<IGarletorResourceToken> Implementation
        /// <summary>
        /// Two nulls count as equal, and exactly one null counts as unequal. Otherwise the answer
        /// comes from tokenA's own Equals, which may belong to another IGarletorResourceToken
        /// implementation.
        /// </summary>
        public static bool Equals(IGarletorResourceToken tokenA, IGarletorResourceToken tokenB)
        {
            // check for null equality
            if (tokenA == null && tokenB == null)
            {
                return true;
            }

            // will handle both backwards possibilities
            if ((tokenA == null && tokenB != null) || (tokenA != null && tokenB == null))
            {
                return false;
            }

            return tokenA.Equals(tokenB);
        }

        public override bool Equals(object obj)
        {
            // Any IGarletorResourceToken implementation can compare equal, not only this class.
            if (obj is IGarletorResourceToken)
            {
                return this.Equals((IGarletorResourceToken)obj);
            }

            return false;
        }

        public bool Equals(IGarletorResourceToken other)
        {
            // Each part must be present on both sides or absent on both before the contents are
            // compared. Metadata is never compared.
            if (other == null)
            {
                return false;
            }

            // Equality check for the Object portion of the resource token.
            if ((this.HasObject && !other.HasObject) || (!this.HasObject && other.HasObject))
            {
                return false;
            }

            // Object
            if (this.HasObject && other.HasObject)
            {
                if (!this.Object.Equals(other.Object))
                {
                    return false;
                }
            }
            
            // Equality check for the Parent portion of the resource token.
            if ((this.HasParent && !other.HasParent) || (!this.HasParent && other.HasParent))
            {
                return false;
            }

            // Parent
            if (this.HasParent && other.HasParent)
            {
                if (!this.Parent.Equals(other.Parent))
                {
                    return false;
                }
            }

            // Equality check for the Organization portion of the resource token.
            if ((this.HasOrganization && !other.HasOrganization) || (!this.HasOrganization && other.HasOrganization))
            {
                return false;
            }

            // Organization
            if (this.HasOrganization && other.HasOrganization)
            {
                if (!this.Organization.Equals(other.Organization))
                {
                    return false;
                }
            }

            if ((this.ObjectType == null && other.ObjectType != null) || 
                (this.ObjectType != null && other.ObjectType == null))
            {
                return false;
            }

            // Compares the object types by value, case-sensitively and ordinally; two null types
            // count as equal.
            if (this.ObjectType != other.ObjectType)
            {
                return false;
            }

            return true;
        }

        public static bool operator ==(GarletorResourceToken tokenA, GarletorResourceToken tokenB)
        {
            // Routes to the static Equals with interface parameters, so null operands give a
            // result instead of a NullReferenceException.
            return Equals(tokenA, tokenB);
        }
        public static bool operator !=(GarletorResourceToken tokenA, GarletorResourceToken tokenB)
        {
            return !Equals(tokenA, tokenB);
        }

        /// <summary>
        /// Returns the hashcode of this object.
        /// </summary>
        /// <returns>int representing the object's hashcode.</returns>
        /// <remarks>Overrides <see cref="object"/>.</remarks>
        public override int GetHashCode()
        {
            // Uses only part presence and the object type, never the part contents, so any two
            // tokens that Equals calls equal get the same hash. Example with no parts and a null
            // type: 17*31 = 527, then 527*31 = 16337, then 506447, and finally 15699857. The
            // result changes if a part is created or the type is set after the token is stored in
            // a hashed collection.
            int hash = 17;
            hash = (hash * 31) + (this.HasObject ? 1 : 0);
            hash = (hash * 31) + (this.HasParent ? 1 : 0);
            hash = (hash * 31) + (this.HasOrganization ? 1 : 0);
            hash = (hash * 31) + (this._objectType != null ? this._objectType.GetHashCode() : 0);
            return hash;
        }
        #endregion
    }
}
