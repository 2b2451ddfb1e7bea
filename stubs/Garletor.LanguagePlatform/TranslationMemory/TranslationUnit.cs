// Stand-in for the language platform's translation unit (Garletor.LanguagePlatform.TranslationMemory):
// a source and a target segment with the system fields and user field values a memory keeps.
using System;
using System.Collections.Generic;
using Garletor.LanguagePlatform.Core;

namespace Garletor.LanguagePlatform.TranslationMemory
{
    public enum TranslationUnitConfirmationLevel
    {
        Unspecified,
        Draft,
        Translated,
        RejectedTranslation,
        ApprovedTranslation,
        RejectedSignOff,
        ApprovedSignOff
    }

    /// <summary>Who made a unit and when, and how often it was used.</summary>
    [Serializable]
    public class SystemFields
    {
        /// <summary>The names under which filters read the system fields of a unit.</summary>
        public static readonly string[] Names =
        {
            "CreationDate", "CreationUser", "ChangeDate", "ChangeUser", "UseDate", "UseUser", "UsageCounter"
        };

        public DateTime CreationDate { get; set; }

        public string CreationUser { get; set; }

        public DateTime ChangeDate { get; set; }

        public string ChangeUser { get; set; }

        public DateTime UseDate { get; set; }

        public string UseUser { get; set; }

        public int UseCount { get; set; }

        public SystemFields Clone()
        {
            return (SystemFields)MemberwiseClone();
        }
    }

    [Serializable]
    public class TranslationUnit : PersistentObject
    {
        private SystemFields _systemFields = new SystemFields();
        private FieldValues _fieldValues = new FieldValues();

        public TranslationUnit()
        {
        }

        public TranslationUnit(Segment sourceSegment, Segment targetSegment)
        {
            SourceSegment = sourceSegment;
            TargetSegment = targetSegment;
        }

        public Segment SourceSegment { get; set; }

        public Segment TargetSegment { get; set; }

        public SystemFields SystemFields
        {
            get { return _systemFields; }
            set { _systemFields = value; }
        }

        public FieldValues FieldValues
        {
            get { return _fieldValues; }
            set { _fieldValues = value; }
        }

        public TranslationUnitConfirmationLevel ConfirmationLevel { get; set; }

        /// <summary>
        /// Pairs the tags of the target with those of the source: a target tag whose id a source tag
        /// has takes that tag's anchor, so a start tag and its end keep one anchor on both sides.
        /// </summary>
        public void CheckAndComputeTagAssociations()
        {
            if (SourceSegment == null || TargetSegment == null)
            {
                return;
            }
            Dictionary<string, int> anchors = new Dictionary<string, int>();
            foreach (SegmentElement element in SourceSegment.Elements)
            {
                Tag tag = element as Tag;
                if (tag != null && tag.TagID != null && !anchors.ContainsKey(tag.TagID + tag.Type))
                {
                    anchors[tag.TagID + tag.Type] = tag.Anchor;
                }
            }
            foreach (SegmentElement element in TargetSegment.Elements)
            {
                Tag tag = element as Tag;
                int anchor;
                if (tag != null && tag.TagID != null && anchors.TryGetValue(tag.TagID + tag.Type, out anchor))
                {
                    tag.Anchor = anchor;
                }
            }
        }
    }
}
