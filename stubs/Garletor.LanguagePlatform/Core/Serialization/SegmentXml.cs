// Stand-in for the language platform's segment serialization (Garletor.LanguagePlatform.Core.Serialization):
// a segment as XML content in the TMX manner - text, <bpt>/<ept> for paired tags (i = anchor,
// x = tag id) and <ph> for placeholders - as TMX files and the memory file hold it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Garletor.LanguagePlatform.Core.Serialization
{
    public static class SegmentXml
    {
        /// <summary>Writes the elements of the segment as content of the current element.</summary>
        public static void Write(XmlWriter writer, Segment segment)
        {
            foreach (SegmentElement element in segment.Elements)
            {
                Tag tag = element as Tag;
                if (tag == null)
                {
                    writer.WriteString(element.ToString());
                    continue;
                }
                writer.WriteStartElement(tag.Type == TagType.Start ? "bpt" : tag.Type == TagType.End ? "ept" : "ph");
                if (tag.Type == TagType.Start || tag.Type == TagType.End)
                {
                    writer.WriteAttributeString("i", tag.Anchor.ToString(CultureInfo.InvariantCulture));
                }
                if (tag.TagID != null)
                {
                    writer.WriteAttributeString("x", tag.TagID);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads the content of the element the reader is on into a segment and leaves the reader
        /// after that element's end. Text of highlights (&lt;hi&gt;) is kept; other markup is dropped.
        /// </summary>
        public static Segment Read(XmlReader reader, CultureInfo culture)
        {
            Segment segment = new Segment(culture);
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return segment;
            }
            int depth = reader.Depth;
            int lastAnchor = 0;
            List<Tag> placeholders = new List<Tag>();
            reader.Read();
            while (!(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
                if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.SignificantWhitespace
                    || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.CDATA)
                {
                    segment.Add(reader.Value);
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name != "hi")
                {
                    TagType type = reader.Name == "bpt" ? TagType.Start : reader.Name == "ept" ? TagType.End : reader.Name == "ph" ? TagType.Placeholder : TagType.Unknown;
                    if (type != TagType.Unknown)
                    {
                        string i = reader.GetAttribute("i");
                        Tag tag = new Tag(type, reader.GetAttribute("x") ?? i, i == null ? 0 : int.Parse(i, CultureInfo.InvariantCulture));
                        lastAnchor = Math.Max(lastAnchor, tag.Anchor);
                        if (i == null)
                        {
                            placeholders.Add(tag);
                        }
                        segment.Add(tag);
                    }
                    reader.Skip();
                    continue;
                }
                reader.Read();
            }
            reader.Read();
            // Tags without an anchor of their own (placeholders) are numbered after the paired ones.
            foreach (Tag tag in placeholders)
            {
                tag.Anchor = ++lastAnchor;
                tag.TagID = tag.TagID ?? tag.Anchor.ToString(CultureInfo.InvariantCulture);
            }
            return segment;
        }
    }
}
