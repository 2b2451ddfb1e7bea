/*
 * Reads and writes a relObjType query element describing which related objects to return, adding
 * three link settings to the shared CeafObjectTypeBase state: how links are selected, a default
 * link type id and whether link data is included. ReadXml takes those attributes from the
 * relObjType element alongside the base type and options, then walks its content like the child
 * type, recursing into nested relObjType and childObjType elements through the base helpers.
 * WriteXml puts the link attributes first, then the base attributes and child elements.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// Describes what type of objects related to the source object should be returned.
    /// </summary>
    partial class CeafRelatedObjectType : CeafObjectTypeBase, IXmlSerializable, ICeafRelatedObjectType
    {
        /// <summary>
        /// NotSet leaves the linkSelection attribute out of the written XML.
        /// </summary>
        private ObjectAssociationType _linkSelectionType;
        /// <summary>
        /// Null means no defaultLinkTypeId attribute is written.
        /// </summary>
        private int? _defaultLinkTypeId;
        private bool _includeLinkData;

        #region IXmlSerializable Members

        /// <summary>
        /// Populates this instance with XML
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (reader.IsStartElement("relObjType", XmlNamespaces.CEAF_QUERY_NAMESPACE))
            {
                // The subtree reader bounds the loop to this element; its first Read lands on the
                // relObjType start tag, where both the base and the link attributes are read.
                XmlReader subTreeReader = reader.ReadSubtree();
                if (subTreeReader.Read())
                {
                    base.ReadTypeAndOptions(subTreeReader);
                    
                    // Any non-empty value sets the flag, so includeLinkData="0" also turns it on;
                    // an absent attribute leaves the field as it was.
                    if (!string.IsNullOrEmpty(reader.GetAttribute("includeLinkData")))
                    {
                        _includeLinkData = true;
                    }
                    
                    if (!string.IsNullOrEmpty(reader.GetAttribute("defaultLinkTypeId")))
                    {
                        // int.Parse uses the current culture and throws FormatException for
                        // non-numeric text and OverflowException outside the Int32 range.
                        _defaultLinkTypeId = int.Parse(reader.GetAttribute("defaultLinkTypeId"));
                    }
                    
                    if (!string.IsNullOrEmpty(reader.GetAttribute("linkSelection")))
                    {
                        // Enum.Parse matches a member name case-sensitively or accepts a numeric
                        // string, and throws ArgumentException for an unknown name; WriteXml uses
                        // ToString, so written names read back unchanged.
                        _linkSelectionType = (ObjectAssociationType)Enum.Parse(typeof(ObjectAssociationType), reader.GetAttribute("linkSelection"));
                    }

                    while (subTreeReader.Read())
                    {
                        // As in the child type, def/obj and relObjType/childObjType/limit are
                        // separate if-chains, checked on the outer reader for each node.
                        if (reader.IsStartElement("def", XmlNamespaces.CEAF_QUERY_NAMESPACE))
                        {
                            base.ReadDefinitionName(reader);
                        }
                        else if (reader.IsStartElement("obj", XmlNamespaces.CEAF_QUERY_NAMESPACE))
                        {
                            base.ReadObject(reader);
                        }

                        if (reader.IsStartElement("relObjType", XmlNamespaces.CEAF_QUERY_NAMESPACE))
                        {
                            // Nested relObjType elements recurse through
                            // CeafRelatedObjectType.Create, called by the base class.
                            base.ReadRelatedObjectType(reader);
                        }
                        else if( reader.IsStartElement("childObjType", XmlNamespaces.CEAF_QUERY_NAMESPACE))
                        {
                            base.ReadChildObjectType(reader);
                        }
                        else if (reader.IsStartElement("limit", XmlNamespaces.CEAF_QUERY_NAMESPACE))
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

            writer.WriteStartElement("relObjType", XmlNamespaces.CEAF_QUERY_NAMESPACE);
            // The link attributes may come before WriteTypeAndOptions, but every attribute must be
            // written before WriteLimit starts emitting child elements.
            if (_includeLinkData)
            {
                writer.WriteAttributeString("includeLinkData", "1");
            }

            if (_defaultLinkTypeId != null)
            {
                writer.WriteAttributeString("defaultLinkTypeId", _defaultLinkTypeId.ToString());
            }

            if (_linkSelectionType != ObjectAssociationType.NotSet)
            {
                writer.WriteAttributeString("linkSelection", _linkSelectionType.ToString());
            }

            base.WriteTypeAndOptions(writer);
            base.WriteLimit(writer);
            
            base.WriteDefinitionNames(writer);
            base.WriteObjectGuids(writer);

            // Null means no related or child list has been created, so nothing is written for it.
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

        #region ICeafRelatedObjectType Members

        /// <summary>
        /// Setting NotSet drops the linkSelection attribute from the next WriteXml.
        /// </summary>
        public ObjectAssociationType LinkSelectionType
        {
            get
            {
                return _linkSelectionType;
            }
            set
            {
                _linkSelectionType = value;
            }
        }

        public int? DefaultLinkTypeId
        {
            get
            {
                return _defaultLinkTypeId;
            }
            set
            {
                _defaultLinkTypeId = value;
            }
        }

        public bool IncludeLinkData
        {
            get
            {
                return _includeLinkData;
            }
            set
            {
                _includeLinkData = value;
            }
        }

        #endregion
    }
}
