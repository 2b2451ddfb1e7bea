/*
 * Keeps a translation memory's user-defined fields as a list and moves them to and from XML. Save
 * writes a FieldValues element with one Field element per field. Load reads them back from the
 * FieldValues element the reader stands on and leaves the reader on its end tag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Garletor.LanguagePlatform.TranslationMemory;

namespace DrameLio.Data
{
    /// <summary>
    /// The user-defined fields of a translation memory (element FieldValues of a TranslationMemory,
    /// a Field element per field).
    /// </summary>
    public class PFieldDefinitions : List<PField>
    {
        public PFieldDefinitions()
        {
        }

        public PFieldDefinitions(IEnumerable<PField> fields)
            : base(fields)
        {
        }

        public bool Load(XmlTextReader xmlTextReader)
        {
            // An empty list is saved as a self-closing FieldValues element, which has no end tag
            // for the loop below to stop at.
            if (xmlTextReader.IsEmptyElement)
            {
                return true;
            }
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.Name.Equals("Field"))
                {
                    // A missing or unknown type or valueType attribute makes Enum.Parse throw, so
                    // loading ends with an exception.
                    Add(new PField(xmlTextReader.GetAttribute("name"),
                        (PEFieldType)Enum.Parse(typeof(PEFieldType), xmlTextReader.GetAttribute("type")),
                        (FieldValueType)Enum.Parse(typeof(FieldValueType), xmlTextReader.GetAttribute("valueType"))));
                }
                if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name.Equals("FieldValues"))
                {
                    break;
                }
            }
            return true;
        }

        public bool Save(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("FieldValues");
            // Fields are written in list order, and Load appends them in that same order.
            foreach (PField field in this)
            {
                xmlTextWriter.WriteStartElement("Field");
                xmlTextWriter.WriteAttributeString("name", field.Name);
                xmlTextWriter.WriteAttributeString("type", field.Type.ToString());
                xmlTextWriter.WriteAttributeString("valueType", field.ValueType.ToString());
                xmlTextWriter.WriteEndElement();
            }
            xmlTextWriter.WriteEndElement();
            return true;
        }
    }
}
