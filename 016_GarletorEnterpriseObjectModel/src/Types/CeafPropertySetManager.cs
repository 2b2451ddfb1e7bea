#region Using Directives

using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Garletor.Enterprise.Api.ObjectModel;

#endregion

namespace Garletor.Enterprise.ObjectModel.Types
{
    /// <summary>
    /// Defines a class that manages each of the type-specific item sets contained by an aliasable
    /// object.
    /// </summary>
    internal class CeafPropertySetManager : IXmlSerializable
    {
        /// <summary>
        /// Each set stays null until its accessor is first read. A null set is taken to mean that
        /// the type has no properties, so it is skipped by the checks and by writing.
        /// </summary>
        private CeafPropertyTypeSet<CeafBoolean> _booleanPropertySet;
        private CeafPropertyTypeSet<CeafCustom> _customPropertySet;
        private CeafPropertyTypeSet<CeafDate> _datePropertySet;
        private CeafPropertyTypeSet<CeafInt32> _integerPropertySet;
        private CeafPropertyTypeSet<CeafMoney> _moneyPropertySet;
        private CeafPropertyTypeSet<CeafPickListItem> _pickListItemPropertySet;
        private CeafPropertyTypeSet<CeafString> _stringPropertySet;
        private CeafPropertyTypeSet<CeafTag> _tagPropertySet;
        private CeafPropertyTypeSet<CeafAudit> _auditPropertySet;
        private CeafPropertyTypeSet<CeafRelatedObject> _relatedItemsSet;

        /// <summary>
        /// Gets whether any property sets have been created.
        /// </summary>
        /// <value>Type: System.Boolean
        /// <br/>
        /// True if any of the collections have been created, false if none exist.</value>
        public bool HasValues
        {
            get
            {
                // This reports only whether a set was created, not whether it holds items. Merely
                // reading an accessor such as TagItems makes this true.
                return _booleanPropertySet != null || _customPropertySet != null ||
                       _datePropertySet != null || _integerPropertySet != null ||
                       _moneyPropertySet != null || _pickListItemPropertySet != null ||
                       _stringPropertySet != null || _tagPropertySet != null ||
                       _auditPropertySet != null || _relatedItemsSet != null;
            }
        }

        /// <summary>
        /// Gets whether any property set has been modified.
        /// </summary>
        /// <returns> True if any of the collections is modified, false otherwise.
        /// </returns>
        public bool HasModifiedValues
        {
            get
            {
                // Each set is null-checked before IsModified is read, so checking never creates a
                // set. The checks short-circuit at the first modified set.
                return (_booleanPropertySet != null && _booleanPropertySet.IsModified) ||
                       (_customPropertySet != null && _customPropertySet.IsModified) ||
                       (_datePropertySet != null && _datePropertySet.IsModified) ||
                       (_integerPropertySet != null && _integerPropertySet.IsModified) ||
                       (_moneyPropertySet != null && _moneyPropertySet.IsModified) ||
                       (_pickListItemPropertySet != null && _pickListItemPropertySet.IsModified) ||
                       (_stringPropertySet != null && _stringPropertySet.IsModified) ||
                       (_tagPropertySet != null && _tagPropertySet.IsModified) ||
                       (_auditPropertySet != null && _auditPropertySet.IsModified) ||
                       (_relatedItemsSet != null && _relatedItemsSet.IsModified);
            }
        }

        /// <summary>
        /// Gets whether any property set is new.
        /// </summary>
        /// <returns> True if any of the collections is new, false otherwise.
        /// </returns>
        public bool HasNewValues
        {
            get
            {
                // Like HasModifiedValues, this never creates a set as a side effect.
                return (_booleanPropertySet != null && _booleanPropertySet.IsNew) ||
                       (_customPropertySet != null && _customPropertySet.IsNew) ||
                       (_datePropertySet != null && _datePropertySet.IsNew) ||
                       (_integerPropertySet != null && _integerPropertySet.IsNew) ||
                       (_moneyPropertySet != null && _moneyPropertySet.IsNew) ||
                       (_pickListItemPropertySet != null && _pickListItemPropertySet.IsNew) ||
                       (_stringPropertySet != null && _stringPropertySet.IsNew) ||
                       (_tagPropertySet != null && _tagPropertySet.IsNew) ||
                       (_auditPropertySet != null && _auditPropertySet.IsNew) ||
                       (_relatedItemsSet != null && _relatedItemsSet.IsNew);
            }
        }

        #region Public Fields
        /// <summary>Gets the CeafBoolean item collection.</summary>
        /// <value>Type: <see cref="CeafPropertyTypeSet{CeafBoolean}"/>
        /// <br/>
        /// The CeafBoolean item collection.</value>
        public CeafPropertyTypeSet<CeafBoolean> BooleanItems
        {
            get
            {
                // Created lazily on first access. Once created, the set stays for the life of the
                // manager, and HasValues becomes true.
                if (_booleanPropertySet == null)
                {
                    _booleanPropertySet = new CeafPropertyTypeSet<CeafBoolean>();
                }

                return _booleanPropertySet;
            }
        }

        /// <summary>Gets the CeafCustom item collection.</summary>
        /// <value>Type: <see cref="CeafPropertyTypeSet{CeafCustom}"/>
        /// <br/>
        /// The CeafCustom item collection.</value>
        public CeafPropertyTypeSet<CeafCustom> CustomItems
        {
            get
            {
                if (_customPropertySet == null)
                {
                    _customPropertySet = new CeafPropertyTypeSet<CeafCustom>();
                }

                return _customPropertySet;
            }
        }

        /// <summary>Gets the CeafDate item collection.</summary>
        /// <value>Type: <see cref="CeafPropertyTypeSet{CeafDate}"/>
        /// <br/>
        /// The CeafDate item collection.</value>
        public CeafPropertyTypeSet<CeafDate> DateItems
        {
            get
            {
                if (_datePropertySet == null)
                {
                    _datePropertySet = new CeafPropertyTypeSet<CeafDate>();
                }

                return _datePropertySet;
            }
        }

        /// <summary>Gets the CeafInt32 item collection.</summary>
        /// <value>Type: <see cref="CeafPropertyTypeSet{CeafInt32}"/>
        /// <br/>
        /// The CeafInt32 item collection.</value>
        public CeafPropertyTypeSet<CeafInt32> IntegerItems
        {
            get
            {
                if (_integerPropertySet == null)
                {
                    _integerPropertySet = new CeafPropertyTypeSet<CeafInt32>();
                }

                return _integerPropertySet;
            }
        }

        /// <summary>Gets the CeafMoney item collection.</summary>
        /// <value>Type: <see cref="CeafPropertyTypeSet{CeafMoney}"/>
        /// <br/>
        /// The CeafMoney item collection.</value>
        public CeafPropertyTypeSet<CeafMoney> MoneyItems
        {
            get
            {
                if (_moneyPropertySet == null)
                {
                    _moneyPropertySet = new CeafPropertyTypeSet<CeafMoney>();
                }

                return _moneyPropertySet;
            }
        }

        /// <summary>Gets the CeafPickListItem item collection.</summary>
        /// <value>Type: <see cref="CeafPropertyTypeSet{CeafPickListItem}"/>
        /// <br/>
        /// The CeafPickListItem item collection.</value>
        public CeafPropertyTypeSet<CeafPickListItem> PickListItems
        {
            get
            {
                if (_pickListItemPropertySet == null)
                {
                    _pickListItemPropertySet = new CeafPropertyTypeSet<CeafPickListItem>();
                }

                return _pickListItemPropertySet;
            }
        }

        /// <summary>Gets the CeafString item collection.</summary>
        /// <value>Type: <see cref="CeafPropertyTypeSet{CeafString}"/>
        /// <br/>
        /// The CeafString item collection.</value>
        public CeafPropertyTypeSet<CeafString> StringItems
        {
            get
            {
                if (_stringPropertySet == null)
                {
                    _stringPropertySet = new CeafPropertyTypeSet<CeafString>();
                }

                return _stringPropertySet;
            }
        }

        /// <summary>Gets the CeafTag item collection.</summary>
        /// <value>Type: <see cref="CeafPropertyTypeSet{CeafTag}"/>
        /// <br/>
        /// The CeafTag item collection.</value>
        public CeafPropertyTypeSet<CeafTag> TagItems
        {
            get
            {
                if (_tagPropertySet == null)
                {
                    _tagPropertySet = new CeafPropertyTypeSet<CeafTag>();
                }

                return _tagPropertySet;
            }
        }

        /// <summary>
        /// Gets the CeafAudit item collection.
        /// </summary>
        /// <value>
        /// Type: <see cref="Garletor.Enterprise.ObjectModel.Types.CeafPropertyTypeSet{CeafAudit}"/>
        /// <br/>
        /// The CeafAudit item collection.
        /// </value>
        public CeafPropertyTypeSet<CeafAudit> AuditItems
        {
            get
            {
                if (_auditPropertySet == null)
                {
                    _auditPropertySet = new CeafPropertyTypeSet<CeafAudit>();
                }

                return _auditPropertySet;
            }
        }

        /// <summary>
        /// Gets the CeafRelatedObject item collection.
        /// </summary>
        /// <value>
        /// Type: <see cref="Garletor.Enterprise.ObjectModel.Types.CeafPropertyTypeSet{CeafRelatedObject}"/>
        /// <br/>
        /// The CeafRelatedObject item collection.
        /// </value>
        public CeafPropertyTypeSet<CeafRelatedObject> RelatedObjectItems
        {
            get
            {
                if (_relatedItemsSet == null)
                {
                    _relatedItemsSet = new CeafPropertyTypeSet<CeafRelatedObject>();
                }

                return _relatedItemsSet;
            }
        }
        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Provides a reference to an <see cref="XmlSchema"/> object that describes the XML
        /// representation of the object that is produced by the <see
        /// cref="IXmlSerializable.WriteXml"/> method and consumed by the <see
        /// cref="IXmlSerializable.ReadXml"/> method.
        /// </summary>
        /// <returns>An <see cref="XmlSchema"/> object that describes the XML representation of the
        /// object.</returns>
        public XmlSchema GetSchema()
        {
            // Returning null is the usual IXmlSerializable convention when no inline schema is
            // provided.
            return null;
        }

        /// <summary>Reads a <see cref="CeafPropertySetManager"/> object from an XmlReader Stream.
        /// </summary>
        /// <param name="reader">Type: System.Xml.XmlReader <br/>The XmlReader Stream from which the
        /// object is deserialized.</param>
        /// <exception cref="System.NotSupportedException">
        /// The exception that is thrown if the method is called - not currently supported.
        /// </exception>
        public void ReadXml(XmlReader reader)
        {
            // The manager can only be written. Reading is rejected outright.
            throw new NotSupportedException();
        }

        /// <summary>Writes a <see cref="CeafPropertySetManager"/> object to an XmlWriter Stream.
        /// </summary>
        /// <param name="writer">Type: System.Xml.XmlWriter <br/>The XmlWriter Stream to which
        /// the object is serialized.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The exception that is thrown when <paramref name="writer"/> is null.
        /// </exception>
        public void WriteXml(XmlWriter writer)
        {
            // All is the default, so every property is written, not just changed ones.
            WriteXml(writer, CeafSerializationOptions.All);
        }

        /// <summary>Writes a <see cref="CeafPropertySetManager"/> object to an XmlWriter Stream.
        /// </summary>
        /// <param name="writer">Type: System.Xml.XmlWriter <br/>The XmlWriter Stream to which
        /// the object is serialized.</param>
        /// <param name="options">The serialization options.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The exception that is thrown when <paramref name="writer"/> is null.
        /// </exception>
        public void WriteXml(XmlWriter writer, CeafSerializationOptions options)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            //
            // *Item Collections get written in Element sort order, so all
            // Properties can be validated.
            //

            if (_booleanPropertySet != null)
            {
                _booleanPropertySet.WriteXml(writer, options);
            }

            if (_datePropertySet != null)
            {
                _datePropertySet.WriteXml(writer, options);
            }

            if (_integerPropertySet != null)
            {
                _integerPropertySet.WriteXml(writer, options);
            }

            if (_moneyPropertySet != null)
            {
                _moneyPropertySet.WriteXml(writer, options);
            }

            if (_pickListItemPropertySet != null)
            {
                _pickListItemPropertySet.WriteXml(writer, options);
            }

            if (_stringPropertySet != null)
            {
                _stringPropertySet.WriteXml(writer, options);
            }

            if (_auditPropertySet != null)
            {
                // Audit and related-object sets follow all the value sets in the sequence.
                _auditPropertySet.WriteXml(writer, options);
            }

            if (_relatedItemsSet != null)
            {
                _relatedItemsSet.WriteXml(writer, options);
            }
        }
        #endregion
    }
}
