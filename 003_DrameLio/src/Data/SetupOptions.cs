using System;
using System.Xml;
using DrameLio.Contracts;

namespace DrameLio.Data
{
    /// <summary>
    /// The add-in's general options (element SetupOptions of the settings file). They hold no
    /// values yet, so any two compare equal.
    /// </summary>
    public class SetupOptions : ISetupOptions
    {
        public static bool operator ==(SetupOptions a, SetupOptions b)
        {
            return ((object)a == null) == ((object)b == null);
        }

        public static bool operator !=(SetupOptions a, SetupOptions b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is SetupOptions;
        }

        /// <summary>
        /// Reads up to the end of the SetupOptions element the reader stands on.
        /// </summary>
        public bool Load(XmlTextReader xmlTextReader)
        {
            if (xmlTextReader.IsEmptyElement)
            {
                return true;
            }
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name.Equals("SetupOptions"))
                {
                    break;
                }
            }
            return true;
        }

        public bool Save(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("SetupOptions");
            xmlTextWriter.WriteEndElement();
            return true;
        }

        public object Clone()
        {
            return new SetupOptions();
        }
    }
}
