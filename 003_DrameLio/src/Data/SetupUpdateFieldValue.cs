/*
 * Holds one field value to write when a translation memory is updated: an ID, a value type, a
 * string value and an optional PField. It is stored as a FieldValue element that carries the ID
 * and type as attributes and the value in a child Value element. The equality operator compares
 * ID, Type and Value, while Equals compares ID and Value only.
 */
using System;
using System.Xml;
using DrameLio.Contracts;

namespace DrameLio.Data
{
    public class SetupUpdateFieldValue : ISetupUpdateFieldValue
    {
        public SetupUpdateFieldValue()
        {
            Field = null;
            ID = string.Empty;
            Type = PEFieldValueType.Unknown;
            Value = string.Empty;
        }

        /// <summary>
        /// Enum.Parse throws ArgumentNullException for a null type and ArgumentException for an
        /// unknown name.
        /// </summary>
        public SetupUpdateFieldValue(string id, string type)
        {
            Field = null;
            ID = id;
            Type = (PEFieldValueType)Enum.Parse(typeof(PEFieldValueType), type);
            Value = string.Empty;
        }

        /// <summary>
        /// With a null field the ID is empty and the type is Unknown; otherwise both are taken from
        /// the field, with its ValueType cast to PEFieldValueType.
        /// </summary>
        public SetupUpdateFieldValue(PField field, string value)
        {
            Field = field;
            ID = field != null ? field.Name : string.Empty;
            Type = field != null ? (PEFieldValueType)field.ValueType : PEFieldValueType.Unknown;
            Value = value;
        }

        public SetupUpdateFieldValue(string id, PEFieldValueType type, string value)
        {
            Field = null;
            ID = id;
            Type = type;
            Value = value;
        }

        public SetupUpdateFieldValue(ISetupUpdateFieldValue copy)
        {
            // A copy without a Field gets a null Field.
            Field = copy.Field != null ? copy.Field.Duplicate() : null;
            ID = copy.ID;
            Type = copy.Type;
            Value = copy.Value;
        }

        public static bool operator ==(SetupUpdateFieldValue a, SetupUpdateFieldValue b)
        {
            if (Object.ReferenceEquals(a, b))
                return true;

            if (((object)a == null) || ((object)b == null))
                return false;

            return a.ID == b.ID &&
                    a.Type == b.Type &&
                    a.Value == b.Value;
        }

        public static bool operator !=(SetupUpdateFieldValue a, SetupUpdateFieldValue b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (this.GetType() != obj.GetType())
                return false;

            SetupUpdateFieldValue p = obj as SetupUpdateFieldValue;
            if ((object)p == null)
                return false;

            return ID == p.ID && Value == p.Value;
        }

        #region ISetupUpdateFieldValue Interface

        public PField Field { get; set; }

        public String ID { get; set; }

        public PEFieldValueType Type { get; set; }

        public String Value { get; set; }

        #endregion

        private PEFieldValueType GetFieldType(string type)
        {
            return (PEFieldValueType)Enum.Parse(typeof(PEFieldValueType), type);
        }

        #region IBaseSetup-Interface

        /// <summary>
        /// Loads a update field value from an xml-file.
        /// </summary>
        /// <param name="xmlTextReader"></param>
        /// <returns></returns>
        public bool Load(XmlTextReader xmlTextReader)
        {
            // Called with the reader on a FieldValue start tag. ReadElementContentAsString leaves
            // the reader on the node after the Value end tag. The end-tag check runs before the
            // next Read, so a FieldValue end tag that directly follows Value still ends the loop.
            bool bRetVal = true;

            while (xmlTextReader.Read())
            {
                switch (xmlTextReader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (xmlTextReader.Name.Equals("Value"))
                        {
                            Value = xmlTextReader.ReadElementContentAsString();
                        }
                        break;
                }
                if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name.Equals("FieldValue"))
                {
                    break;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Saves a update field value as an xml-file.
        /// </summary>
        /// <param name="xmlTextWriter"></param>
        /// <returns></returns>
        public bool Save(XmlTextWriter xmlTextWriter)
        {
            bool bRetVal = true;

            // The element and attribute names match what SetupUpdate.LoadFieldValues and Load
            // read.
            xmlTextWriter.WriteStartElement("FieldValue");
            xmlTextWriter.WriteAttributeString("name", ID);
            xmlTextWriter.WriteAttributeString("type", Enum.GetName(typeof(PEFieldValueType), Type));
            xmlTextWriter.WriteElementString("Value", Value);
            xmlTextWriter.WriteEndElement();

            return bRetVal;
        }

        /// <summary>
        /// Clones the instance of this class.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone gets a null Field, unlike the copy constructor, which duplicates Field.
            return new SetupUpdateFieldValue(ID, Type, Value);
        }

        #endregion
    }
}
