// Stand-in for the filter framework's bilingual content model (Garletor.FileTypeSupport.Framework.BilingualApi):
// paragraph units of source/target segment pairs, handed to a content handler file by file.
using System;
using System.Collections.Generic;

namespace Garletor.FileTypeSupport.Framework.BilingualApi
{
    public enum ConfirmationLevel
    {
        Unspecified,
        Draft,
        Translated,
        RejectedTranslation,
        ApprovedTranslation,
        RejectedSignOff,
        ApprovedSignOff
    }

    [Flags]
    public enum LockTypeFlags
    {
        Unlocked = 0
    }

    /// <summary>A piece of segment content.</summary>
    public interface IAbstractMarkupData
    {
    }

    public interface IText : IAbstractMarkupData
    {
        string Text { get; }
    }

    public interface ISegment
    {
        IEnumerable<IAbstractMarkupData> AllSubItems { get; }
    }

    public interface ISegmentPairProperties
    {
        ConfirmationLevel ConfirmationLevel { get; }
    }

    public interface ISegmentPair
    {
        ISegment Source { get; }

        ISegment Target { get; }

        ISegmentPairProperties Properties { get; }
    }

    public interface IParagraphUnitProperties
    {
        LockTypeFlags LockType { get; }
    }

    public interface IParagraphUnit
    {
        /// <summary>Structure (not translatable text), such as a heading of the format.</summary>
        bool IsStructure { get; }

        IParagraphUnitProperties Properties { get; }

        IEnumerable<ISegmentPair> SegmentPairs { get; }
    }

    public interface IDocumentProperties
    {
    }

    public interface IFileConversionProperties
    {
        /// <summary>When the file was made (its last write time).</summary>
        DateTime CreationDate { get; }
    }

    public interface IFileProperties
    {
        IFileConversionProperties FileConversionProperties { get; }
    }

    /// <summary>Takes the content of the files a converter parses.</summary>
    public interface IBilingualContentHandler
    {
        void Initialize(IDocumentProperties documentInfo);

        void SetFileProperties(IFileProperties fileInfo);

        void ProcessParagraphUnit(IParagraphUnit paragraphUnit);

        void FileComplete();

        void Complete();
    }
}
