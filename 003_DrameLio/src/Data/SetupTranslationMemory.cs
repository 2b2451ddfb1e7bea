/*
 * Holds the settings for one translation memory: name, type, location, enable flag, a bit mask of
 * search options, a penalty, an update flag, field definitions and users. The search options live
 * in one int that the flag setters and testers change and read bit by bit. Load reads the child
 * elements of a TranslationMemory element; its caller has already consumed the start tag and the
 * name attribute. Save writes those same element names, so its output can be read back by Load.
 * Equality looks only at the scalar settings.
 */
using System;
using System.Xml;
using DrameLio.Contracts;

namespace DrameLio.Data
{
    public class SetupTranslationMemory : ISetupTranslationMemory
    {
        /// <summary>
        /// Bit mask of PFileTMSearchOptions flags; after SetDefault only the pre-translation and
        /// fuzzy bits are set, since the field starts at zero.
        /// </summary>
        private int _searchOptions;
        private PFieldDefinitions _fields;
        private FileTMUsers _users;

        /// <summary>
        /// Name stays null with this constructor.
        /// </summary>
        public SetupTranslationMemory()
        {
            _fields = new PFieldDefinitions();
            _users = new FileTMUsers();
            // Must come after the collections are created, because SetDefault clears them and
            // would throw on null fields.
            SetDefault();
        }

        public SetupTranslationMemory(string name)
        {
            Name = name;
            _fields = new PFieldDefinitions();
            _users = new FileTMUsers();
            SetDefault();
        }

        /// <summary>
        /// The search mask is copied as a raw int, so every bit is kept. Fields and users are given
        /// new collection objects built from the source's collections.
        /// </summary>
        public SetupTranslationMemory(ISetupTranslationMemory copy)
        {   
            Name = copy.Name;
            Type = copy.Type;
            Uri = copy.Uri;
            Enable = copy.Enable;
            _searchOptions = copy.SearchOption;
            Penalty = copy.Penalty;
            Update = copy.Update;
            _fields = new PFieldDefinitions(copy.Fields);
            _users = new FileTMUsers(copy.Users);
        }

        /// <summary>
        /// The flag setters only OR bits in here, so any bits already set would survive; this is
        /// only called from constructors, where the mask is still zero.
        /// </summary>
        private void SetDefault()
        {
            Type = PETMType.FileBased;
            Uri = string.Empty;
            Enable = true;
            SetPreTranslationFlag(true);
            SetFuzzyTranslationFlag(true);
            Penalty = 0;
            Update = false;
            _fields.Clear();
            _users.Clear();
        }

        /// <summary>
        /// Fields and Users are not compared: two memories that differ only in their users compare
        /// equal.
        /// </summary>
        public static bool operator ==(SetupTranslationMemory a, SetupTranslationMemory b)
        {
            if (Object.ReferenceEquals(a, b))
                return true;

            if (((object)a == null) || ((object)b == null))
                return false;

            return a.Name == b.Name &&
                    a.Type == b.Type &&
                    a.Uri == b.Uri &&
                    a.Enable == b.Enable &&
                    a.SearchOption == b.SearchOption &&
                    a.Penalty == b.Penalty &&
                    a.Update == b.Update;
        }

        public static bool operator !=(SetupTranslationMemory a, SetupTranslationMemory b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The runtime types must match exactly; the compared members are the same as in the
        /// operator.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (this.GetType() != obj.GetType())
                return false;

            SetupTranslationMemory p = obj as SetupTranslationMemory;
            if ((object)p == null)
                return false;

            return Name == p.Name &&
                    Type == p.Type &&
                    Uri == p.Uri &&
                    Enable == p.Enable &&
                    SearchOption == p.SearchOption &&
                    Penalty == p.Penalty &&
                    Update == p.Update;
        }

        #region ISetupTranslationMemory Interface

        public String Name { get; set; }

        public PETMType Type { get; set; }

        public string Uri { get; set; }

        public bool Enable { get; set; }

        public int SearchOption
        {
            get
            {
                return _searchOptions;
            }
        }

        public int Penalty { get; set; }

        public bool Update { get; set; }

        public PFieldDefinitions Fields
        {
            get
            {
                return _fields;
            }
        }

        public FileTMUsers Users
        {
            get
            {
                return _users;
            }
        }

        /// <summary>
        /// A flag counts as set when its bit is nonzero in the mask, whatever other bits are set.
        /// </summary>
        public bool IsForPreTranslation()
        {
            return ((_searchOptions & (int)PFileTMSearchOptions.forPreTranslation) == 0 ? false : true);
        }

        public bool IsForFuzzyTranslation()
        {
            return ((_searchOptions & (int)PFileTMSearchOptions.forFuzzyTranslation) == 0 ? false : true);
        }

        public bool IsForConcordance()
        {
            return ((_searchOptions & (int)PFileTMSearchOptions.forConcordance) == 0 ? false : true);
        }

        public bool IsForUpdate()
        {
            return Update;
        }

        /// <summary>
        /// OR sets the bit and AND with its complement clears it; the other bits are left
        /// untouched. The fuzzy and concordance setters below work the same way.
        /// </summary>
        public void SetPreTranslationFlag(bool flag)
        {
            if (flag)
                _searchOptions |= (int)PFileTMSearchOptions.forPreTranslation;
            else
                _searchOptions &= (~(int)PFileTMSearchOptions.forPreTranslation);
        }

        public void SetFuzzyTranslationFlag(bool flag)
        {
            if (flag)
                _searchOptions |= (int)PFileTMSearchOptions.forFuzzyTranslation;
            else
                _searchOptions &= (~(int)PFileTMSearchOptions.forFuzzyTranslation);
        }

        public void SetConcordanceFlag(bool flag)
        {
            if (flag)
                _searchOptions |= (int)PFileTMSearchOptions.forConcordance;
            else
                _searchOptions &= (~(int)PFileTMSearchOptions.forConcordance);
        }

        #endregion

        /// <summary>
        /// Enum.Parse is case-sensitive and throws ArgumentException for a name that is not a
        /// PETMType member.
        /// </summary>
        private void SetTMTypeFromString(string type)
        {
            Type = (PETMType)Enum.Parse(typeof(PETMType), type);
        }

        /// <summary>
        /// Enum.GetName returns null for a value that is not a defined member.
        /// </summary>
        private string GetTMTypeString()
        {
            return Enum.GetName(typeof(PETMType), Type);
        }

        #region IBaseSetupInterface

        /// <summary>
        /// Loads the translation memory information from an XML reader.
        /// </summary>
        /// <param name="xmlTextReader"></param>
        /// <returns></returns>
        public bool Load(XmlTextReader xmlTextReader)
        {
            bool bRetVal = false;

            // Remembers the most recent start-element name so that the Text node which follows is
            // assigned to the right setting.
            string element = string.Empty;
            while (xmlTextReader.Read())
            {
                switch (xmlTextReader.NodeType)
                {
                    case XmlNodeType.Element:
                        element = xmlTextReader.Name;
                        // The field and user collections read their own subtrees and return
                        // control to this loop.
                        if (element == "FieldValues")
                            _fields.Load(xmlTextReader);
                        else if (element == "TMUsers")
                            _users.Load(xmlTextReader);
                        break;
                    case XmlNodeType.Text:
                        // Text under any element not listed here is ignored.
                        switch (element)
                        {
                            case "TMType":
                                SetTMTypeFromString(xmlTextReader.Value);
                                break;
                            case "TMUri":
                                Uri = xmlTextReader.Value;
                                break;
                            case "TMEnableOption":
                                // Only the exact text "1" means true; any other text gives false.
                                Enable = ((xmlTextReader.Value == "1") ? true : false);
                                break;
                            case "TMSearchOption":
                                // Convert.ToInt32 throws FormatException for non-numeric text and
                                // OverflowException for values outside the int range.
                                _searchOptions = Convert.ToInt32(xmlTextReader.Value);
                                break;
                            case "TMPenaltyOption":
                                Penalty = Convert.ToInt32(xmlTextReader.Value);
                                break;
                            case "TMUpdateOption":
                                Update = ((xmlTextReader.Value == "1") ? true : false);
                                break;
                        }
                        break;
                }

                // Exit the while loop.
                if (xmlTextReader.NodeType == XmlNodeType.EndElement &&
                    xmlTextReader.Name.Equals("TranslationMemory"))
                {
                    break;
                }
            }            
            return bRetVal;
        }

        /// <summary>
        /// Saves the translation memory information to an XML writer.
        /// </summary>
        /// <param name="xmlTextWriter"></param>
        /// <returns></returns>
        public bool Save(XmlTextWriter xmlTextWriter)
        {
            bool bRetVal = true;

            // The name goes into an attribute because SetupTranslationMemories.Load reads it there
            // before it calls this class's Load.
            xmlTextWriter.WriteStartElement("TranslationMemory");
            xmlTextWriter.WriteAttributeString("name", Name);
            xmlTextWriter.WriteElementString("TMType", GetTMTypeString());
            xmlTextWriter.WriteElementString("TMUri", Uri);
            xmlTextWriter.WriteElementString("TMEnableOption", Enable ? "1" : "0");
            xmlTextWriter.WriteElementString("TMSearchOption", _searchOptions.ToString());
            xmlTextWriter.WriteElementString("TMPenaltyOption", Penalty.ToString());
            xmlTextWriter.WriteElementString("TMUpdateOption", Update ? "1" : "0");
            // Empty field and user sections are left out entirely, and Load then leaves those
            // collections empty.
            if (_fields.Count > 0)
                _fields.Save(xmlTextWriter);
            if (_users.Count > 0)
                _users.Save(xmlTextWriter);
            xmlTextWriter.WriteEndElement();

            return bRetVal;
        }

        /// <summary>
        /// Clones the instance of this class.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The new instance starts with SetDefault's bits, and the three setters then set or
            // clear each known flag. Any other bits in the mask are not carried over, unlike in
            // the copy constructor.
            ISetupTranslationMemory copyTM = new SetupTranslationMemory(Name);
            copyTM.Type = Type;
            copyTM.Uri = Uri;
            copyTM.Enable = Enable;
            copyTM.SetPreTranslationFlag(IsForPreTranslation());
            copyTM.SetFuzzyTranslationFlag(IsForFuzzyTranslation());
            copyTM.SetConcordanceFlag(IsForConcordance());
            copyTM.Penalty = Penalty;
            copyTM.Update = Update;
            // Field and user items are added one by one to the clone's own collections.
            foreach (PField fieldItem in _fields)
            {
                copyTM.Fields.Add(fieldItem);
            }
            foreach (FileTMUser userItem in _users)
            {
                copyTM.Users.Add(userItem);
            }
            return copyTM;
        }

        #endregion
    }
}
