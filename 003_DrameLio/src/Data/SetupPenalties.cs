/*
 * Holds the five penalty values of a language pair and moves them to and from the attributes of
 * one PenaltyOptions element. Load reads the attributes of the element the reader stands on
 * without moving the reader, and Save writes the whole element, so the two use the same attribute
 * names.
 */
using System;
using System.Xml;
using DrameLio.Contracts;

namespace DrameLio.Data
{
    /// <summary>
    /// Penalties of a language pair, taken off the match rate of a hit they apply to (element
    /// PenaltyOptions, its values as attributes).
    /// </summary>
    public class SetupPenalties : ISetupPenalties
    {
        public int MissingFormatting { get; set; }

        public int DifferentFormatting { get; set; }

        public int MultipleTranslation { get; set; }

        public int AutoLocalization { get; set; }

        public int TextReplacement { get; set; }

        public bool Load(XmlTextReader xmlTextReader)
        {
            // Convert.ToInt32 turns a missing attribute (null) into 0, so an absent penalty reads
            // as no penalty; text that is not a whole number throws FormatException.
            MissingFormatting = Convert.ToInt32(xmlTextReader.GetAttribute("missingFormatting"));
            DifferentFormatting = Convert.ToInt32(xmlTextReader.GetAttribute("differentFormatting"));
            MultipleTranslation = Convert.ToInt32(xmlTextReader.GetAttribute("multipleTranslation"));
            AutoLocalization = Convert.ToInt32(xmlTextReader.GetAttribute("autoLocalization"));
            TextReplacement = Convert.ToInt32(xmlTextReader.GetAttribute("textReplacement"));
            return true;
        }

        public bool Save(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("PenaltyOptions");
            xmlTextWriter.WriteAttributeString("missingFormatting", MissingFormatting.ToString());
            xmlTextWriter.WriteAttributeString("differentFormatting", DifferentFormatting.ToString());
            xmlTextWriter.WriteAttributeString("multipleTranslation", MultipleTranslation.ToString());
            xmlTextWriter.WriteAttributeString("autoLocalization", AutoLocalization.ToString());
            xmlTextWriter.WriteAttributeString("textReplacement", TextReplacement.ToString());
            xmlTextWriter.WriteEndElement();
            return true;
        }

        public object Clone()
        {
            // A shallow copy is a full copy here, since every property is an int.
            return MemberwiseClone();
        }
    }
}
