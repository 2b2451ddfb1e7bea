using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

using Garletor.LanguagePlatform.Core;

using DrameLio.Contracts;

using CoreTagType = Garletor.LanguagePlatform.Core.TagType;

namespace DrameLio.Tagging
{
    /// <summary>
    /// Converts the host's tagged text (PTX) to a segment and back. A tag of the text is written
    /// as markup: a start tag &lt;b&gt;, an end tag &lt;/b&gt;, a placeholder &lt;br/&gt;; all else
    /// is text. Each tag keeps its markup as its id, and an end tag takes the anchor of the start
    /// tag it closes.
    /// </summary>
    public class SearchTagHandler : ISearchTagHandler
    {
        private static readonly Regex TagPattern = new Regex(@"<(/?)[^<>/\s][^<>]*?(/?)>");

        private Segment _searchSegment;

        public Segment SearchSegment
        {
            get { return _searchSegment; }
        }

        /// <summary>
        /// False when the text gives an empty segment.
        /// </summary>
        public bool CreateSegmentFromPTX(string searchString, CultureInfo culture)
        {
            _searchSegment = new Segment(culture);
            Stack<int> open = new Stack<int>();
            int anchor = 0;
            int position = 0;
            foreach (Match match in TagPattern.Matches(searchString))
            {
                AddText(searchString.Substring(position, match.Index - position));
                CoreTagType type = (match.Groups[1].Length > 0) ? CoreTagType.End
                    : (match.Groups[2].Length > 0) ? CoreTagType.Placeholder : CoreTagType.Start;
                int tagAnchor = (type == CoreTagType.End && open.Count > 0) ? open.Pop() : ++anchor;
                if (type == CoreTagType.Start)
                {
                    open.Push(tagAnchor);
                }
                _searchSegment.Add(new Tag(type, match.Value, tagAnchor));
                position = match.Index + match.Length;
            }
            AddText(searchString.Substring(position));
            return _searchSegment.Elements.Count > 0;
        }

        private void AddText(string text)
        {
            if (text.Length > 0)
            {
                _searchSegment.Add(text);
            }
        }

        /// <summary>
        /// A tag with markup as its id is written as that markup; any other as markup of its id.
        /// </summary>
        public string GetPTXFromSegment(Segment segment)
        {
            StringBuilder ptx = new StringBuilder();
            foreach (SegmentElement element in segment.Elements)
            {
                Tag tag = element as Tag;
                if (tag == null)
                {
                    ptx.Append(element.ToString());
                }
                else if (tag.TagID != null && tag.TagID.StartsWith("<"))
                {
                    ptx.Append(tag.TagID);
                }
                else
                {
                    ptx.Append(tag.Type == CoreTagType.End ? "</" : "<").Append(tag.TagID ?? tag.Anchor.ToString()).Append(tag.Type == CoreTagType.Placeholder ? "/>" : ">");
                }
            }
            return ptx.ToString();
        }
    }
}
