using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel.InstanceParameters;

namespace Garletor.Enterprise.Api.ObjectModel.InstanceParameters
{
    /// <summary>
    /// Maintains a collection of <see cref="IPicklistOption"/>.
    /// </summary>
    public class Picklist : ICollection<IPicklistOption>, IXmlSerializable
    {
        /// <summary>
        /// Options are keyed by their Value, so two options with the same Value cannot both be
        /// held, and enumeration order follows the dictionary, not the order of insertion.
        /// </summary>
        private Dictionary<string, IPicklistOption> _options;

        /// <summary>
        /// Constructs a new <see cref="Picklist"/>.
        /// </summary>
        public Picklist() { _options = new Dictionary<string,IPicklistOption>(2); }

        #region Collection Management
        /// <summary>
        /// Adds a pick list option to the collection.
        /// </summary>
        /// <param name="item">The <see cref="IPicklistOption"/> to add to the collection.</param>
        public void Add(IPicklistOption item)
        {
            // Throws ArgumentException when an option with the same Value is already present, and
            // throws when Value is null.
            _options.Add(item.Value,item);
        }

        /// <summary>
        /// Clears the collection (removes all items).
        /// </summary>
        public void Clear()
        {
            _options.Clear();
        }

        /// <summary>
        /// Determines whether the collection contains the specified pick list option.
        /// </summary>
        /// <param name="item">The pick list option to check.</param>
        /// <returns>True if the pick list option exists in the collection, false otherwise.</returns>
        public bool Contains(IPicklistOption item)
        {
            // Matching is by Value only, so a different option object with the same Value counts
            // as contained.
            return _options.ContainsKey(item.Value);
        }

        /// <summary>
        /// Copies the pick list options into an <see cref="Array"/>.
        /// </summary>
        /// <param name="array">The <see cref="Array"/> to place the pick list options into.</param>
        /// <param name="arrayIndex">The index in the array at which copying begins.</param>
        public void CopyTo(IPicklistOption[] array, int arrayIndex)
        {
            _options.Values.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the count of pick list options in the collection.
        /// </summary>
        public int Count
        {
            get { return _options.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes the specified pick list option from the collection.
        /// </summary>
        /// <param name="item">The pick list option to remove.</param>
        /// <returns>True if the pick list was removed from the collection, false otherwise.</returns>
        public bool Remove(IPicklistOption item)
        {
            // Removes whichever option holds the same Value, even if it is a different instance
            // from item.
            return _options.Remove(item.Value);
        }
        #endregion

        #region Enumeration
        public IEnumerator<IPicklistOption> GetEnumerator()
        {
            return _options.Values.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Serialization
        public XmlSchema GetSchema() { return null; }

        public void ReadXml(XmlReader reader)
        {
            if(reader==null) { throw new ArgumentNullException("reader"); }

            // The do/while tests the current node before the first Read, so a reader already
            // positioned on an Option element is not skipped. Every Option element found anywhere
            // in the stream is added.
            do
            {
                if(reader.IsStartElement(CeafCustomDataXsd.Elements.Option,CeafCustomDataXsd.NamespaceUri))
                {
                    var option = new PicklistOption();
                    // Each option reads from its own subtree reader, which keeps it from consuming
                    // sibling elements.
                    option.ReadXml(reader.ReadSubtree());
                    // A duplicate Value in the XML throws here, partway through the read, leaving
                    // the options read so far in the collection.
                    _options.Add(option.Value,option);
                }
            } while(reader.Read());
        }

        public void WriteXml(XmlWriter writer)
        {
            if(writer==null) { throw new ArgumentNullException("writer"); }
            
            writer.WriteStartElement(CeafCustomDataXsd.NamespacePrefix,
                CeafCustomDataXsd.Elements.Picklist,CeafCustomDataXsd.NamespaceUri);

            // Each option writes its own Option element inside the Picklist element, so the read
            // and write forms match.
            foreach(var option in _options.Values)
            {
                option.WriteXml(writer);
            }

            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Defines a dropdown list value.
    /// </summary>
    public class PicklistOption : IPicklistOption
    {
        /// <summary>
        /// Gets or sets the option value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the display name (the value displayed to the user).
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this value is the default value.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this value is currently selected.
        /// </summary>
        public bool IsSelected { get; set; }

        #region Serialization
        public XmlSchema GetSchema() { return null; }

        public void ReadXml(XmlReader reader)
        {
            if(reader==null) { throw new ArgumentNullException("reader"); }

            do
            {
                if(reader.IsStartElement(CeafCustomDataXsd.Elements.Option,CeafCustomDataXsd.NamespaceUri))
                {
                    // Value comes from the "value" attribute. It is null when the attribute is
                    // absent.
                    Value = reader.GetAttribute(CeafCustomDataXsd.Attributes.Value);
                    DisplayName = reader.GetAttribute("displayname");
                    // Any non-empty "default" attribute marks the option as the default, so "0"
                    // also counts as true. WriteXml writes "1".
                    if(!String.IsNullOrEmpty(reader.GetAttribute(CeafCustomDataXsd.Attributes.Default)))
                        IsDefault = true;
                    // Same rule as for default: any non-empty "selected" value sets IsSelected,
                    // and an absent attribute leaves the current value unchanged.
                    if(!String.IsNullOrEmpty(reader.GetAttribute(CeafCustomDataXsd.Attributes.Selected)))
                        IsSelected = true;
                }
            } while(reader.Read());
        }

        public void WriteXml(XmlWriter writer)
        {
            if(writer==null) { throw new ArgumentNullException("writer"); }
            
            writer.WriteStartElement(CeafCustomDataXsd.NamespacePrefix,
                CeafCustomDataXsd.Elements.Option,CeafCustomDataXsd.NamespaceUri);

            writer.WriteAttributeString(CeafCustomDataXsd.Attributes.Value,Value);
            // The display name attribute is a literal here and not a CeafCustomDataXsd constant,
            // so ReadXml must keep using the same string.
            writer.WriteAttributeString("displayname",DisplayName);
            // False flags are left out entirely, which ReadXml reads back as unset.
            if(IsDefault)
                writer.WriteAttributeString(CeafCustomDataXsd.Attributes.Default,"1");
            if(IsSelected)
                writer.WriteAttributeString(CeafCustomDataXsd.Attributes.Selected, "1");

            writer.WriteEndElement();
        }
        #endregion
    }
}
