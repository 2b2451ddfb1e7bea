/*
 * Reads and writes one childObjType query element, building on the state and helpers of
 * CeafObjectTypeBase. Parsing enters through Create, which the base class's ReadChildObjectType
 * calls for each nested childObjType, so child and related types recurse into each other. Writing
 * emits the element, then its type and option attributes, the limit, definition names, object
 * guids and any nested related and child types, in that order.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// An object that describes the content to include for ChildData.
    /// </summary>
    class CeafChildObjectType : CeafObjectTypeBase, IXmlSerializable, ICeafChildObjectType
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public CeafChildObjectType()
        { }

        /// <summary>
        /// Internal Constructor
        /// </summary>
        private CeafChildObjectType(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // All population happens in ReadXml; if the reader is not on a childObjType start
            // element, the instance is returned with default values and no error.
            this.ReadXml(reader);
        }
        #region IXmlSerializable Members

        /// <summary>
        /// Returns null.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Populates this instance with XML
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // IsStartElement skips whitespace and comments to the next content node and matches
            // both name and namespace.
            if (reader.IsStartElement("childObjType", "http://schemas.garletor.com/2008/CeafQuery"))
            {
                // The subtree reader stops at this element's end tag, so the loop never consumes
                // the parent's later siblings; its first Read lands on childObjType itself, whose
                // attributes hold the type and options.
                XmlReader subTreeReader = reader.ReadSubtree();
                if (subTreeReader.Read())
                {
                    base.ReadTypeAndOptions(subTreeReader);
                    while (subTreeReader.Read())
                    {
                        // The two if-chains are independent: each node is tested as def or obj and
                        // then as relObjType, childObjType or limit, on the outer reader that the
                        // subtree reader moves along.
                        if (reader.IsStartElement("def", "http://schemas.garletor.com/2008/CeafQuery"))
                        {
                            base.ReadDefinitionName(reader);
                        }
                        else if (reader.IsStartElement("obj", "http://schemas.garletor.com/2008/CeafQuery"))
                        {
                            base.ReadObject(reader);
                        }

                        if (reader.IsStartElement("relObjType", "http://schemas.garletor.com/2008/CeafQuery"))
                        {
                            base.ReadRelatedObjectType(reader);
                        }
                        else if (reader.IsStartElement("childObjType", "http://schemas.garletor.com/2008/CeafQuery"))
                        {
                            base.ReadChildObjectType(reader);
                        }
                        else if (reader.IsStartElement("limit", "http://schemas.garletor.com/2008/CeafQuery"))
                        {
                            base.Limit = CeafQueryLimit.Create(reader.ReadSubtree());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Generates an XML instance representing this object.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // WriteTypeAndOptions writes attributes, so it must come straight after the start tag;
            // the limit, def and obj helpers after it write child elements, and no attribute can
            // be added once content has begun.
            writer.WriteStartElement("childObjType", "http://schemas.garletor.com/2008/CeafQuery");
            base.WriteTypeAndOptions(writer);
            base.WriteLimit(writer);
            base.WriteDefinitionNames(writer);
            base.WriteObjectGuids(writer);

            // These properties return null until an item has been added, so the writes are skipped
            // when no list exists.
            if (base.RelatedObjectTypes != null)
            {
                base.WriteRelatedObjects(writer);
            }

            if (base.ChildObjectTypes != null)
            {
                base.WriteChildObjects(writer);
            }

            writer.WriteEndElement();
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Creates a new instance of a <see cref="CeafChildObjectType"/> from the specified reader
        /// </summary>
        public static CeafChildObjectType Create(XmlReader reader)
        {
            return new CeafChildObjectType(reader);
        }
        #endregion
    }
}
