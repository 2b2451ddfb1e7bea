// Stand-in for the language platform's segment model (Garletor.LanguagePlatform.Core): a segment is
// a run of text and tag elements in one culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;

namespace Garletor.LanguagePlatform.Core
{
    [Serializable]
    public abstract class SegmentElement
    {
    }

    [Serializable]
    public class Text : SegmentElement
    {
        public Text(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public override string ToString()
        {
            return Value;
        }
    }

    public enum TagType
    {
        Unknown,
        Start,
        End,
        Placeholder,
        LockedContentStart,
        LockedContentEnd
    }

    /// <summary>
    /// A tag; a start and its end share an anchor.
    /// </summary>
    [Serializable]
    public class Tag : SegmentElement
    {
        public Tag(TagType type, string tagId, int anchor)
        {
            Type = type;
            TagID = tagId;
            Anchor = anchor;
        }

        public Tag(Tag other)
            : this(other.Type, other.TagID, other.Anchor)
        {
        }

        public TagType Type { get; set; }

        public string TagID { get; set; }

        public int Anchor { get; set; }
    }

    [DataContract]
    [KnownType(typeof(Text))]
    [KnownType(typeof(Tag))]
    public class Segment
    {
        public enum DeleteTagsAction
        {
            /// <summary>The tags go; the text stays as it is.</summary>
            RetainOriginal
        }

        [DataMember(Name = "Elements")]
        private List<SegmentElement> _elements = new List<SegmentElement>();

        public Segment(CultureInfo culture)
        {
            Culture = culture;
        }

        public CultureInfo Culture { get; set; }

        /// <summary>The culture, by its name, as a segment travels in a message.</summary>
        [DataMember(Name = "Culture")]
        private string CultureName
        {
            get { return Culture == null ? null : Culture.Name; }
            set { Culture = value == null ? null : CultureInfo.GetCultureInfo(value); }
        }

        public List<SegmentElement> Elements
        {
            get { return _elements; }
        }

        public bool HasTags
        {
            get { return _elements.Exists(e => e is Tag); }
        }

        /// <summary>Appends text, joined to text that ends the segment.</summary>
        public void Add(string text)
        {
            Text last = _elements.Count > 0 ? _elements[_elements.Count - 1] as Text : null;
            if (last != null)
            {
                last.Value += text;
            }
            else
            {
                _elements.Add(new Text(text));
            }
        }

        public void Add(SegmentElement element)
        {
            Text text = element as Text;
            if (text != null)
            {
                Add(text.Value);
            }
            else
            {
                _elements.Add(element);
            }
        }

        /// <summary>The text without tags.</summary>
        public string ToPlain()
        {
            StringBuilder builder = new StringBuilder();
            foreach (SegmentElement element in _elements)
            {
                Text text = element as Text;
                if (text != null)
                {
                    builder.Append(text.Value);
                }
            }
            return builder.ToString();
        }

        /// <summary>Every end tag closes the last open start tag of its anchor.</summary>
        public bool IsValid()
        {
            Stack<int> open = new Stack<int>();
            foreach (SegmentElement element in _elements)
            {
                Tag tag = element as Tag;
                if (tag == null)
                {
                    continue;
                }
                if (tag.Type == TagType.Start)
                {
                    open.Push(tag.Anchor);
                }
                else if (tag.Type == TagType.End && (open.Count == 0 || open.Pop() != tag.Anchor))
                {
                    return false;
                }
            }
            return open.Count == 0;
        }

        public void DeleteTags(DeleteTagsAction action)
        {
            List<SegmentElement> elements = new List<SegmentElement>(_elements);
            _elements.Clear();
            foreach (SegmentElement element in elements)
            {
                if (!(element is Tag))
                {
                    Add(element);
                }
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            foreach (SegmentElement element in _elements)
            {
                Tag tag = element as Tag;
                if (tag == null)
                {
                    builder.Append(element);
                }
                else
                {
                    builder.Append(tag.Type == TagType.End ? "</" : "<").Append(tag.Anchor).Append(tag.Type == TagType.Placeholder ? "/>" : ">");
                }
            }
            return builder.ToString();
        }
    }
}
