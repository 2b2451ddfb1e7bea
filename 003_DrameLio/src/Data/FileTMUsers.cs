using System.Collections.Generic;
using System.Xml;

namespace DrameLio.Data
{
    /// <summary>
    /// List of SDLTM users
    /// </summary>
    public class FileTMUsers : List<FileTMUser>
    {
        public FileTMUsers()
        {
        }

        public FileTMUsers(IEnumerable<FileTMUser> users)
            : base(users)
        {
        }

        /// <summary>
        /// Tries to set a user as a new default user at specified position; the previous default user is first deleted.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool TrySetDefaultUser(string userName)
        {
            // Only the first occurrence is removed. The name is then inserted at index 0, so it
            // always ends up first, and the method always returns true.
            if (Contains(userName))
            {
                Remove(userName);
            }

            Insert(0, userName);

            return true;
        }

        /// <summary>
        /// Reads the TMUser elements up to the end of the TMUsers element the reader stands on.
        /// </summary>
        public bool Load(XmlTextReader xmlTextReader)
        {
            if (xmlTextReader.IsEmptyElement)
            {
                return true;
            }
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.Name.Equals("TMUser"))
                {
                    Add(new FileTMUser(xmlTextReader.GetAttribute("name")));
                }
                if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name.Equals("TMUsers"))
                {
                    break;
                }
            }
            return true;
        }

        public bool Save(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("TMUsers");
            foreach (FileTMUser user in this)
            {
                xmlTextWriter.WriteStartElement("TMUser");
                xmlTextWriter.WriteAttributeString("name", user.Name);
                xmlTextWriter.WriteEndElement();
            }
            xmlTextWriter.WriteEndElement();
            return true;
        }
    }
}
