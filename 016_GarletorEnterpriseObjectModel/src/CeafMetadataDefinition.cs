/*
 * Holds one metadata definition: its name and data type, an optional order and permission id, six
 * flags, and lazily created lists of object types, related object types and pick-list options,
 * plus validations keyed by id. Because it is a CeafObject, its name and description live in the
 * base object's property store rather than in fields. Values arrive either through
 * InitializeMetadataDefinition or by reading a definition element and its children from XML.
 * WriteMetadataXml writes the same attributes and child elements that the reader handles. Flags
 * are written only when true and are read back as true whenever their attribute is present.
 */
namespace Garletor.Enterprise.ObjectModel
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;

    using Garletor.Enterprise.Api;
    using Garletor.Enterprise.Api.ObjectModel;

    internal class CeafMetadataDefinition : CeafObject, ICeafMetadataDefinition
    {
        #region Attributes

        /// <summary>
        /// All flags start false; ReadMetadataElementXml only ever turns them on, never off.
        /// </summary>
        private bool _isRequired;
        private bool _isReadOnly;
        private bool _isKey;
        private bool _isArray;
        private bool _isLocalizable;
        private bool _isSystem;
        /// <summary>
        /// Null means no value was supplied; the XML writer omits the order attribute while it is
        /// null.
        /// </summary>
        private int? _order;
        private int? _permissionId;
        private string _definitionName;
        private MetadataDefinitionType _definitionType;
        /// <summary>
        /// These four collections stay null until their property is first read, so a definition
        /// with no entries allocates nothing.
        /// </summary>
        private List<string> _objectTypes;
        private List<string> _relatedObjectTypes;
        private List<ICeafPickListOption> _pickListOptions;
        private Dictionary<int, ICeafValidation> _validations;

        #endregion

        #region Construct & Initialize

        /// <summary>
        /// Every field keeps its default (false or null) until InitializeMetadataDefinition or
        /// ReadMetadataElementXml fills it.
        /// </summary>
        public CeafMetadataDefinition()
            : base("mdf")
        {
        }

        /// <summary>
        /// The name is required. Every nullable argument is applied only when it has a value, so
        /// passing null keeps whatever the property already holds rather than clearing it. For
        /// example, isKey null after an earlier IsKey = true leaves the key flag set.
        /// </summary>
        public void InitializeMetadataDefinition(
            string definitionName, 
            MetadataDefinitionType definitionType, 
            int? order, 
            int? permissionId, 
            bool? isRequired, 
            bool? isKey, 
            bool? isReadOnly, 
            bool? isArray, 
            bool? isLocalizable, 
            bool? isSystem)
        {
            if (definitionName == null)
            {
                throw new ArgumentNullException("definitionName");
            }

            DefinitionName = definitionName;
            DefinitionType = definitionType;

            if (order.HasValue)
            {
                Order = order.Value;
            }

            if (permissionId.HasValue)
            {
                PermissionId = permissionId.Value;
            }

            if (isRequired.HasValue)
            {
                IsRequired = isRequired.Value;
            }

            if (isKey.HasValue)
            {
                IsKey = isKey.Value;
            }

            if (isReadOnly.HasValue)
            {
                IsReadOnly = isReadOnly.Value;
            }

            if (isArray.HasValue)
            {
                IsArray = isArray.Value;
            }

            if (isLocalizable.HasValue)
            {
                IsLocalizable = isLocalizable.Value;
            }

            if (isSystem.HasValue)
            {
                IsSystem = isSystem.Value;
            }
        }

        #endregion

        #region Properties

        public string DefinitionName
        {
            get
            {
                return _definitionName;
            }
            internal set
            {
                _definitionName = value;
            }
        }

        public MetadataDefinitionType DefinitionType
        {
            get
            {
                return _definitionType;
            }
            internal set
            {
                _definitionType = value;
            }
        }

        public int? Order
        {
            get
            {
                return _order;
            }
            internal set
            {
                _order = value;
            }
        }

        public int? PermissionId
        {
            get
            {
                return _permissionId;
            }
            internal set
            {
                _permissionId = value;
            }
        }

        public bool IsRequired
        {
            get
            {
                return _isRequired;
            }
            internal set
            {
                _isRequired = value;
            }
        }

        public bool IsKey
        {
            get
            {
                return _isKey;
            }
            internal set
            {
                _isKey = value;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            internal set
            {
                _isReadOnly = value;
            }
        }

        public bool IsArray
        {
            get
            {
                return _isArray;
            }
            internal set
            {
                _isArray = value;
            }
        }

        public bool IsSystem
        {
            get
            {
                return _isSystem;
            }
            internal set
            {
                _isSystem = value;
            }
        }

        public bool IsLocalizable
        {
            get
            {
                return _isLocalizable;
            }
            internal set
            {
                _isLocalizable = value;
            }
        }

        /// <summary>
        /// Reading this property creates the list, with room for two entries, so callers can add to
        /// it directly; use ObjectTypesCount to check for entries without allocating.
        /// </summary>
        public IList<string> ObjectTypes
        {
            get
            {
                if (_objectTypes == null)
                {
                    _objectTypes = new List<string>(2);
                }
                return _objectTypes;
            }
        }

        /// <summary>
        /// Returns zero without creating the list, which lets the writer skip empty collections
        /// cheaply.
        /// </summary>
        public int ObjectTypesCount
        {
            get
            {
                if (_objectTypes == null)
                {
                    return 0;
                }
                return _objectTypes.Count;
            }
        }

        public IList<string> RelatedObjectTypes
        {
            get
            {
                if (_relatedObjectTypes == null)
                {
                    _relatedObjectTypes = new List<string>(2);
                }
                return _relatedObjectTypes;
            }
        }

        public int RelatedObjectTypesCount
        {
            get
            {
                if (_relatedObjectTypes == null)
                {
                    return 0;
                }
                return _relatedObjectTypes.Count;
            }
        }

        public IList<ICeafPickListOption> PickListOptions
        {
            get
            {
                if (_pickListOptions == null)
                {
                    _pickListOptions = new List<ICeafPickListOption>(2);
                }
                return _pickListOptions;
            }
        }

        public int PickListOptionsCount
        {
            get
            {
                if (_pickListOptions == null)
                {
                    return 0;
                }
                return _pickListOptions.Count;
            }
        }

        /// <summary>
        /// Keyed by validation id, the same id written and read as the vid attribute.
        /// </summary>
        public IDictionary<int, ICeafValidation> Validations
        {
            get
            {
                if (_validations == null)
                {
                    _validations = new Dictionary<int, ICeafValidation>(1);
                }
                return _validations;
            }
        }

        public int ValidationsCount
        {
            get
            {
                if (_validations == null)
                {
                    return 0;
                }
                return _validations.Count;
            }
        }

        /// <summary>
        /// Stored through the base GetString and SetProperty under the key "objName", in the
        /// inherited property store rather than in a field of this class.
        /// </summary>
        public string Name
        {
            get
            {
                return GetString("objName");
            }
            set
            {
                SetProperty("objName", value);
            }
        }

        /// <summary>
        /// Stored the same way as Name, under the key "objDesc".
        /// </summary>
        public string Description
        {
            get
            {
                return GetString("objDesc");
            }
            set
            {
                SetProperty("objDesc", value);
            }
        }

        #endregion

        #region ICeafSerializable Members

        /// <summary>
        /// Consumes the reader to its end and dispatches on each start element by local name and
        /// namespace. The definition element supplies the scalar attributes, and each object-type,
        /// related-type, pick-list-option or validation element adds one entry. Matching elements
        /// are collected wherever they occur in the rest of the stream. The method is sealed, so
        /// derived types cannot change how a definition is read.
        /// </summary>
        public sealed override void ReadMetadataElementXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            while (reader.Read())
            {
                if (reader.IsStartElement(CeafXmlElements.MetadataDefinition, CeafXmlElements.Namespace))
                {
                    DefinitionName = reader.GetAttribute(CeafXmlElements.Attribute_defName);
                    // Parsing ignores case, which accepts the enum names written by
                    // WriteMetadataXml; a missing defType attribute makes Enum.Parse throw.
                    DefinitionType = (MetadataDefinitionType)Enum.Parse(typeof(MetadataDefinitionType), reader.GetAttribute(CeafXmlElements.Attribute_defType), true);

                    // Presence alone sets the flag: a value of "0" still yields true, and an
                    // absent attribute leaves the flag as it was.
                    if (reader.GetAttribute(CeafXmlElements.Attribute_required) != null)
                    {
                        IsRequired = true;
                    }

                    if (reader.GetAttribute(CeafXmlElements.Attribute_key) != null)
                    {
                        IsKey = true;
                    }

                    if (reader.GetAttribute(CeafXmlElements.Attribute_readonly) != null)
                    {
                        IsReadOnly = true;
                    }

                    string orderValue = reader.GetAttribute(CeafXmlElements.Attribute_order);
                    if (orderValue != null)
                    {
                        // Parsed with the invariant culture to match the writer; a non-numeric
                        // value throws FormatException.
                        Order = int.Parse(orderValue, CultureInfo.InvariantCulture);
                    }

                    if (reader.GetAttribute(CeafXmlElements.Attribute_localizable) != null)
                    {
                        IsLocalizable = true;
                    }
                }
                else if (reader.IsStartElement(CeafXmlElements.ObjectType, CeafXmlElements.Namespace))
                {
                    ObjectTypes.Add(reader.GetAttribute(CeafXmlElements.Attribute_type));
                }
                else if (reader.IsStartElement(CeafXmlElements.RelatedObjectType, CeafXmlElements.Namespace))
                {
                    RelatedObjectTypes.Add(reader.GetAttribute(CeafXmlElements.Attribute_type));
                }
                else if (reader.IsStartElement(CeafXmlElements.PickListOption, CeafXmlElements.Namespace))
                {
                    // The option reads only the attributes of the current element and does not
                    // move the reader, so the loop carries on from this same node.
                    PickListOptions.Add(new CeafPickListOption(reader));
                }
                else if (reader.IsStartElement(CeafXmlElements.Validation, CeafXmlElements.Namespace))
                {
                    // The vid attribute becomes the key, so a missing vid makes int.Parse throw
                    // and two validations with the same vid make Dictionary.Add throw
                    // ArgumentException. The validation itself is built from a subtree reader
                    // scoped to this element.
                    Validations.Add(int.Parse(reader.GetAttribute(CeafXmlElements.Attribute_vid), CultureInfo.InvariantCulture), CeafValidation.Create(reader.ReadSubtree()));
                }
            }
        }

        public sealed override void WriteMetadataXml(XmlWriter writer, CeafSerializationOptions options)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // All attributes are written before the first child element, because XmlWriter accepts
            // attributes only directly after a start tag.
            writer.WriteStartElement(CeafXmlElements.MetadataDefinition, CeafXmlElements.Namespace);
            writer.WriteAttributeString(CeafXmlElements.Attribute_defName, DefinitionName);
            // The enum name text, which the reader parses back without regard to case.
            writer.WriteAttributeString(CeafXmlElements.Attribute_defType, DefinitionType.ToString());

            // False flags are left out rather than written as "0", which matches the reader's
            // presence test.
            if (IsRequired)
            {
                writer.WriteAttributeString(CeafXmlElements.Attribute_required, "1");
            }

            if (IsKey)
            {
                writer.WriteAttributeString(CeafXmlElements.Attribute_key, "1");
            }

            if (IsReadOnly)
            {
                writer.WriteAttributeString(CeafXmlElements.Attribute_readonly, "1");
            }

            if (Order != null)
            {
                // order can be null
                writer.WriteAttributeString(CeafXmlElements.Attribute_order, Order.Value.ToString(CultureInfo.InvariantCulture));
            }

            if (IsLocalizable)
            {
                writer.WriteAttributeString(CeafXmlElements.Attribute_localizable, "1");
            }

            foreach (string itemType in ObjectTypes)
            {
                writer.WriteStartElement(CeafXmlElements.ObjectType, CeafXmlElements.Namespace);
                writer.WriteAttributeString(CeafXmlElements.Attribute_type, itemType);
                writer.WriteEndElement();
            }

            // Checking the count first avoids creating an empty list just to enumerate it.
            if (RelatedObjectTypesCount != 0)
            {
                foreach (string itemType in RelatedObjectTypes)
                {
                    writer.WriteStartElement(CeafXmlElements.RelatedObjectType, CeafXmlElements.Namespace);
                    writer.WriteAttributeString(CeafXmlElements.Attribute_type, itemType);
                    writer.WriteEndElement();
                }
            }

            if (PickListOptionsCount != 0)
            {
                foreach (ICeafPickListOption pickListOption in PickListOptions)
                {
                    pickListOption.WriteXml(writer);
                }
            }

            if (ValidationsCount != 0)
            {
                // Written in the dictionary's enumeration order; each validation writes its own
                // element inside the definition.
                foreach (ICeafValidation validation in Validations.Values)
                {
                    validation.WriteXml(writer);
                }
            }

            // Closes the definition element, so every child written above is nested inside it.
            writer.WriteEndElement();
        }

        #endregion
    }
}
