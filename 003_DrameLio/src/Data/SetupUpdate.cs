/*
 * Holds the update target for a translation memory: the URI of the memory to update, a user type
 * and an ordered list of field values to write. Save writes an UpdateOptions element that holds an
 * UpdateOption element named by the URI, with the field values nested inside, and then the
 * UpdateUser text. Load reads that same layout back until the UpdateOptions end tag. It passes the
 * field values to SetupUpdateFieldValue instances. The copy constructor and Clone build a new list
 * of cloned field values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DrameLio.Contracts;

namespace DrameLio.Data
{
    public class SetupUpdate : ISetupUpdate
    {
        /// <summary>
        /// Order is kept for Save and for the position-by-position equality check.
        /// </summary>
        private List<ISetupUpdateFieldValue> _updateFieldValues;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetupUpdate()
        {
            // Defaults: an empty URI and the PassoloUser type, with no field values.
            UpdateTMUri = string.Empty;
            UpdateUserType = PEUserType.PassoloUser;
            _updateFieldValues = new List<ISetupUpdateFieldValue>();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetupUpdate(SetupUpdate copy)
        {
            // Each field value is copied through its own Clone, so the new list shares no entries
            // with the source.
            UpdateTMUri = copy.UpdateTMUri;
            UpdateUserType = copy.UpdateUserType;
            _updateFieldValues = new List<ISetupUpdateFieldValue>();

            for (int i = 0; i < copy.GetFieldCount(); i++)
            {
                _updateFieldValues.Add((ISetupUpdateFieldValue)copy.GetFieldValue(i).Clone());
            }
        }    

        /// <summary>
        /// Compares the URI, the user type and the count first, then the field values by index with
        /// SetupUpdateFieldValue's operator (ID, Type, Value); the same values in a different order
        /// compare unequal.
        /// </summary>
        public static bool operator ==(SetupUpdate a, SetupUpdate b)
        {
            if (Object.ReferenceEquals(a, b))
                return true;

            if (((object)a == null) || ((object)b == null))
                return false;

            if (a.UpdateTMUri != b.UpdateTMUri || a.UpdateUserType != b.UpdateUserType ||
                a.GetFieldCount() != b.GetFieldCount())
                return false;

            for (int i = 0; i < a.GetFieldCount(); i++)
            {
                SetupUpdateFieldValue valueA = a.GetFieldValue(i) as SetupUpdateFieldValue;
                SetupUpdateFieldValue valueB = b.GetFieldValue(i) as SetupUpdateFieldValue;

                if (valueA != valueB)
                    return false;
            }

            return true;
        }

        public static bool operator !=(SetupUpdate a, SetupUpdate b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The runtime types must match exactly. After the count check, p's count equals this one,
        /// so either count can bound the loop.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (this.GetType() != obj.GetType())
                return false;

            SetupUpdate p = obj as SetupUpdate;
            if ((object)p == null)
                return false;

            if (UpdateTMUri != p.UpdateTMUri || UpdateUserType != p.UpdateUserType ||
                GetFieldCount() != p.GetFieldCount())
                return false;

            for (int i = 0; i < p.GetFieldCount(); i++)
            {
                SetupUpdateFieldValue valueA = this.GetFieldValue(i) as SetupUpdateFieldValue;
                SetupUpdateFieldValue valueB = p.GetFieldValue(i) as SetupUpdateFieldValue;

                if (valueA != valueB)
                    return false;
            }

            return true;
        }

        #region ISetupUpdate Interface

        public String UpdateTMUri { get; set; }

        public PEUserType UpdateUserType { get; set; }

        /// <summary>
        /// Returns the number of field values for this TM.
        /// </summary>
        /// <returns></returns>
        public int GetFieldCount()
        {
            return _updateFieldValues.Count;
        }

        /// <summary>
        /// Adds a field value for this TM.
        /// </summary>
        /// <param name="fieldValue"></param>
        public void AddFieldValue(ISetupUpdateFieldValue fieldValue)
        {
            // Nulls are rejected, but duplicate IDs are accepted; GetFieldValue(string) then
            // returns the first match.
            if (null == fieldValue)
                throw new ArgumentNullException();

            _updateFieldValues.Add(fieldValue);
        }

        /// <summary>
        /// Returns a field value to an index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ISetupUpdateFieldValue GetFieldValue(int index)
        {
            if (index < 0 || index >= GetFieldCount())
                throw new IndexOutOfRangeException();

            return _updateFieldValues[index];
        }

        /// <summary>
        /// Linear search in list order; returns null when no entry has the id.
        /// </summary>
        public ISetupUpdateFieldValue GetFieldValue(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException();

            foreach (ISetupUpdateFieldValue item in _updateFieldValues)
            {
                if (item.ID == id)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Removes all registered field values for this TM.
        /// </summary>
        public void ClearFieldValues()
        {
            // Also resets the URI to empty, but keeps UpdateUserType.
            UpdateTMUri = string.Empty;
            _updateFieldValues.Clear();
        }

        #endregion

        #region IEnumerable<ISetupUpdateFieldValue> Member

        public IEnumerator<ISetupUpdateFieldValue> GetEnumerator()
        {
            return _updateFieldValues.GetEnumerator();
        }

        #endregion

        #region IEnumerable Member

        /// <summary>
        /// Non-generic enumeration over the same list, in the same order.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (System.Collections.IEnumerator)_updateFieldValues.GetEnumerator();
        }

        #endregion

        #region IBaseSetupInterface

        /// <summary>
        /// Loads the field values of the update option.
        /// </summary>
        /// <param name="xmlTextReader"></param>
        private void LoadFieldValues(XmlTextReader xmlTextReader)
        {
            // Each non-empty FieldValue element becomes a value built from its name and type
            // attributes. The constructor parses the type with Enum.Parse, so a missing or unknown
            // type throws. The value then reads up to its own end tag, and the loop stops at the
            // FieldValues end tag.
            while (xmlTextReader.Read())
            {
                if ((xmlTextReader.NodeType == XmlNodeType.Element) &&
                    (!xmlTextReader.IsEmptyElement) &&
                    (xmlTextReader.Name.Equals("FieldValue")))
                {
                    string id = xmlTextReader.GetAttribute("name");
                    string type = xmlTextReader.GetAttribute("type");
                    ISetupUpdateFieldValue fieldValue = new SetupUpdateFieldValue(id, type);
                    fieldValue.Load(xmlTextReader);
                    _updateFieldValues.Add(fieldValue);
                }
                if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name.Equals("FieldValues"))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Loads a update information from a xml-file.
        /// </summary>
        /// <param name="xmlTextReader"></param>
        /// <returns></returns>
        public bool Load(XmlTextReader xmlTextReader)
        {
            // Expects the reader to be inside UpdateOptions and reads until that element's end
            // tag.
            bool bRetVal = true;

            string element = string.Empty;
            while (xmlTextReader.Read())
            {
                switch (xmlTextReader.NodeType)
                {
                    case XmlNodeType.Element:
                        element = xmlTextReader.Name;
                        // Self-closing elements have no end tag. Save writes an empty FieldValues
                        // element when there are no values, so passing it to LoadFieldValues would
                        // make that loop read past its section looking for a closing tag.
                        if (!xmlTextReader.IsEmptyElement)
                        {
                            if (element.Equals("UpdateOption"))
                                UpdateTMUri = xmlTextReader.GetAttribute("name");
                            else if (element.Equals("FieldValues"))
                                LoadFieldValues(xmlTextReader);
                        }
                        break;
                    case XmlNodeType.Text:
                            // Enum.Parse throws for text that is not a PEUserType member.
                            if (element.Equals("UpdateUser"))
                                UpdateUserType = (PEUserType)Enum.Parse(typeof(PEUserType), xmlTextReader.Value);
                        break;
                }
                if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name.Equals("UpdateOptions"))
                {
                    break;
                }
            }            
            return bRetVal;
        }

        /// <summary>
        /// Saves a update information as a xml-file.
        /// </summary>
        /// <param name="xmlTextWriter"></param>
        /// <returns></returns>
        public bool Save(XmlTextWriter xmlTextWriter)
        {
            bool bRetVal = true;

            xmlTextWriter.WriteStartElement("UpdateOptions");
            xmlTextWriter.WriteStartElement("UpdateOption");
            xmlTextWriter.WriteAttributeString("name", UpdateTMUri);
            xmlTextWriter.WriteStartElement("FieldValues");
            foreach (ISetupUpdateFieldValue fieldValue in _updateFieldValues)
            {
                fieldValue.Save(xmlTextWriter);
            }
            // The first end closes FieldValues and the second closes UpdateOption; the UpdateUser
            // element then sits directly under UpdateOptions, where Load looks for it.
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            string userType = Enum.GetName(typeof(PEUserType), UpdateUserType);
            xmlTextWriter.WriteElementString("UpdateUser", userType);
            xmlTextWriter.WriteEndElement();
                        
            return bRetVal;
        }

        /// <summary>
        /// Clones the instance of this class.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Goes through the copy constructor, so the field values are cloned as well.
            return new SetupUpdate(this);
        }

        #endregion
    }
}
