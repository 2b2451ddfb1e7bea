/*
 * Keeps a named, identified group of field definitions in memory as a list. It edits field names
 * and picklist values by a field's resource id, and serializes the group to and from a FieldGroup
 * XML element. Id lookups scan the list linearly through GetField or GetFieldIndex and take the
 * first match. ReadXml rebuilds each Field element as a plain Field or a PicklistField according
 * to its Type attribute. WriteXml emits the same element layout, so a written group can be read
 * back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;


namespace Garletor.TMServer.Client.FileBased
{
    internal class FileBasedFieldGroup : List<Field>, IFieldGroup, IXmlSerializable
    {
        /// <summary>
        /// Every constructor sets this to a fresh Guid; ReadXml replaces it only when a UniqueId
        /// attribute is present.
        /// </summary>
        private Guid _uniqueId;
        private string _name;
        private string _description;

        public FileBasedFieldGroup()
        {
            _uniqueId = Guid.NewGuid();
        }

        public FileBasedFieldGroup(string name)
            : this()
        {
            _name = name;
        }

        public Guid Id
        {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public void Delete()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Yields the fields that match criteria, in list order. Because this is an iterator, the
        /// null check runs when enumeration starts, not when the method is called.
        /// </summary>
        public new IEnumerator<Field> GetEnumerator(Predicate<Field> criteria)
        {
            if (criteria == null)
            {
                throw new ArgumentNullException("match");
            }

            IEnumerator<Field> iter = base.GetEnumerator();
            while (iter.MoveNext())
            {
                if (criteria(iter.Current))
                {
                    yield return iter.Current;
                }
            }
        }

        public bool Contains(String fieldName)
        {
            throw new NotImplementedException();
        }

        public void RenameField(PersistentObjectToken fieldId, string name)
        {
            // A token whose Id is 0 is rejected like a null one, so 0 never reaches the lookup.
            if (fieldId == null || fieldId.Id == 0)
            {
                throw new ArgumentNullException("fieldId");
            }
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            Field field = GetField(fieldId);
            if (field == null)
            {
                throw new ArgumentException("Field with specified id not found.", "fieldId");
            }
            // Renames the Field object in place, so every other reference to it sees the new name.
            field.Name = name;
        }

        public PicklistItem AddPicklistValue(PersistentObjectToken fieldId,
            string pickListValueName)
        {
            if (fieldId == null || fieldId.Id == 0)
            {
                throw new ArgumentNullException("fieldId");
            }
            if (String.IsNullOrEmpty(pickListValueName))
            {
                throw new ArgumentNullException("pickListValueName");
            }

            Field field = GetField(fieldId);
            if (field == null)
            {
                throw new ArgumentException("Field with specified id not found.", "fieldId");
            }
            // The field must be a PicklistField instance; a plain Field is rejected even when its
            // id matches.
            PicklistField pickListField = field as PicklistField;
            if (pickListField == null)
            {
                throw new ArgumentException("The specified field is not a picklist field.", "fieldId");
            }
            PicklistItem item = pickListField.Picklist.Add(pickListValueName);
            return item;
        }

        public void RemovePicklistValue(PersistentObjectToken fieldId,
            string pickListValueName)
        {
            if (fieldId == null || fieldId.Id == 0)
            {
                throw new ArgumentNullException("fieldId");
            }
            if (String.IsNullOrEmpty(pickListValueName))
            {
                throw new ArgumentNullException("pickListValueName");
            }

            int index = GetFieldIndex(fieldId);
            if (index == -1)
            {
                throw new ArgumentException("Field with specified id not found.", "fieldId");
            }
            PicklistField pickListField = this[index] as PicklistField;
            if (pickListField == null)
            {
                throw new ArgumentException("The specified field is not a picklist field.", "fieldId");
            }

            throw new NotImplementedException();
        }

        public void RenamePicklistValue(PersistentObjectToken fieldId,
            string previousName, string newName)
        {
            if (fieldId == null || fieldId.Id == 0)
            {
                throw new ArgumentNullException("fieldId");
            }
            if (String.IsNullOrEmpty(previousName))
            {
                throw new ArgumentNullException("previousName");
            }
            if (String.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException("newName");
            }

            int index = GetFieldIndex(fieldId);
            if (index == -1)
            {
                throw new ArgumentException("Field with specified id not found.", "fieldId");
            }
            PicklistField picklistField = this[index] as PicklistField;
            if (picklistField == null)
            {
                throw new ArgumentException("The specified field is not a picklist field.", "fieldId");
            }
            // Finds the existing item by its old name and renames it in place. A missing name
            // raises an ArgumentException rather than doing nothing.
            PicklistItem item = picklistField.Picklist.Lookup(previousName);
            if (item == null)
            {
                throw new ArgumentException(String.Format("No picklist item named '{0}' was found.",
                    previousName), "previousName");
            }
            item.Name = newName;
        }

        /// <summary>
        /// Forwards to List&lt;Field&gt;.AddRange, which appends in the collection's order and does
        /// not check for duplicates.
        /// </summary>
        public void AddRange(ICollection<Field> fields)
        {
            base.AddRange(fields);
        }

        public Field this[string name]
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public void UpdateFields(ICollection<Field> fields)
        {
            throw new NotImplementedException();
        }

        #region Private Members
        /// <summary>
        /// Linear scan comparing ResourceId.Id that returns the first match, or null. Each field in
        /// the list needs a ResourceId for the comparison to run.
        /// </summary>
        private Field GetField(PersistentObjectToken fieldId)
        {
            foreach (Field field in this)
            {
                if (field.ResourceId.Id == fieldId.Id)
                {
                    return field;
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as GetField, but it returns the list position, or -1 when no field matches.
        /// For example, a match on the third field returns 2.
        /// </summary>
        private int GetFieldIndex(PersistentObjectToken fieldId)
        {
            int index = 0;
            foreach (Field field in this)
            {
                if (field.ResourceId.Id == fieldId.Id)
                {
                    return index;
                }
                index++;
            }
            return -1;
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

            // Moves forward to the next FieldGroup element, so the reader may start before it. The
            // element's attributes are read before the loop moves off it.
            reader.ReadToFollowing("FieldGroup");
            if (!String.IsNullOrEmpty(reader.GetAttribute("UniqueId")))
            {
                Id = new Guid(reader.GetAttribute("UniqueId"));
            }
            // Name and Description are assigned even when the attributes are absent, which leaves
            // them null.
            Name = reader.GetAttribute("Name");
            Description = reader.GetAttribute("Description");

            // Reads node by node until the closing FieldGroup tag or the end of input, handling
            // each Field start element it meets on the way.
            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement ||
                reader.Name != "FieldGroup"))
            {
                if (reader.NodeType == XmlNodeType.Element &&
                    reader.Name == "Field")
                {
                    // A subtree reader keeps ReadFieldXml within one Field element. Closing it
                    // leaves the outer reader on that element's end tag, so the loop goes on with
                    // the next node.
                    XmlReader xmlReader = reader.ReadSubtree();
                    ReadFieldXml(xmlReader);
                    xmlReader.Close();
                }
            }
        }

        private void ReadFieldXml(XmlReader xmlReader)
        {
            // Positions the subtree reader on its Field root so that its attributes can be read.
            xmlReader.ReadToFollowing("Field");

            // Type must name a FieldValueType member. A missing or unknown value makes Enum.Parse
            // throw, which ends the whole ReadXml call.
            FieldValueType type = (FieldValueType)Enum.Parse(typeof(FieldValueType), xmlReader.GetAttribute("Type"));
            string name = xmlReader.GetAttribute("Name");

            Field field = null;

            // Rebuild the full field type and field value type.
            if (type == FieldValueType.MultiplePicklist ||
                type == FieldValueType.SinglePicklist)
            {
                // Construct a PicklistField Item
                PicklistField pickListField = new PicklistField();
                pickListField.Name = name;
                pickListField.ValueType = type;

                // Get the terms
                xmlReader.ReadToDescendant("PickListItem");
                // ReadElementContentAsString returns the item's text and moves past its end tag.
                // The loop therefore continues only while the reader lands on another PickListItem
                // element, and empty items are dropped.
                while (xmlReader.Name == "PickListItem")
                {
                    string value = xmlReader.ReadElementContentAsString();
                    if (!string.IsNullOrEmpty(value))
                    {
                        pickListField.Picklist.Add(value);
                    }
                }
                field = pickListField;
            }
            else
            {
                // It is an ordinary field
                field = new Field();
                field.Name = name;
                field.ValueType = type;
            }
            
            // Only Name, ValueType and picklist items are restored from the XML.
            Add(field);
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("FieldGroup");

            // Guid is a value type, so this test always passes and UniqueId is always written.
            if (Id != null)
            {
                writer.WriteAttributeString("UniqueId", Id.ToString());
            }
            if (Name != null)
            {
                writer.WriteAttributeString("Name", Name);
            }
            if (Description != null)
            {
                writer.WriteAttributeString("Description", Description);
            }
            // Each non-null field becomes a Field element with Name and Type attributes. For
            // example, a SinglePicklist field holding A and B is written with Type SinglePicklist
            // and two PickListItem children, which is the shape ReadFieldXml expects.
            if (Count > 0)
            {
                IEnumerator<Field> iter = GetEnumerator();
                while (iter.MoveNext())
                {
                    Field field = iter.Current;
                    if (field != null)
                    {
                        writer.WriteStartElement("Field");
                        writer.WriteAttributeString("Name", field.Name);
                        writer.WriteAttributeString("Type", field.ValueType.ToString());

                        // The declared value type decides picklist handling. A field with a
                        // picklist type must therefore also be a PicklistField object, or writing
                        // stops with an ArgumentException.
                        if (field.ValueType == FieldValueType.MultiplePicklist ||
                            field.ValueType == FieldValueType.SinglePicklist)
                        {
                            PicklistField picklistField = field as PicklistField;
                            if (picklistField == null)
                            {
                                throw new ArgumentException("Field with type Picklist is not a PickListField");
                            }
                            foreach (PicklistItem item in picklistField.Picklist)
                            {
                                writer.WriteStartElement("PickListItem");
                                writer.WriteValue(item.Name);
                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();
                    }
                }
            }

            writer.WriteEndElement();
        }

        #endregion
    }
}
