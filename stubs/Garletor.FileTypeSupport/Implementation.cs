// Stand-in for the filter framework's content classes (Garletor.FileTypeSupport.Framework.BilingualApi.Implementation):
// plain implementations of the bilingual model, and the adapter that puts a content handler into
// a converter's processor chain.
using System;
using System.Collections.Generic;

namespace Garletor.FileTypeSupport.Framework.BilingualApi.Implementation
{
    public class PlainText : IText
    {
        public PlainText(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    public class Segment : ISegment
    {
        private readonly List<IAbstractMarkupData> _items = new List<IAbstractMarkupData>();

        public List<IAbstractMarkupData> Items
        {
            get { return _items; }
        }

        public IEnumerable<IAbstractMarkupData> AllSubItems
        {
            get { return _items; }
        }
    }

    public class SegmentPair : ISegmentPair, ISegmentPairProperties
    {
        public SegmentPair(ISegment source, ISegment target, ConfirmationLevel confirmationLevel)
        {
            Source = source;
            Target = target;
            ConfirmationLevel = confirmationLevel;
        }

        public ISegment Source { get; private set; }

        public ISegment Target { get; private set; }

        public ConfirmationLevel ConfirmationLevel { get; private set; }

        public ISegmentPairProperties Properties
        {
            get { return this; }
        }
    }

    public class ParagraphUnit : IParagraphUnit, IParagraphUnitProperties
    {
        private readonly List<ISegmentPair> _segmentPairs = new List<ISegmentPair>();

        public bool IsStructure { get; set; }

        public LockTypeFlags LockType { get; set; }

        public IParagraphUnitProperties Properties
        {
            get { return this; }
        }

        public List<ISegmentPair> Pairs
        {
            get { return _segmentPairs; }
        }

        public IEnumerable<ISegmentPair> SegmentPairs
        {
            get { return _segmentPairs; }
        }
    }

    public class FileProperties : IFileProperties, IFileConversionProperties, IDocumentProperties
    {
        public FileProperties(DateTime creationDate)
        {
            CreationDate = creationDate;
        }

        public DateTime CreationDate { get; private set; }

        public IFileConversionProperties FileConversionProperties
        {
            get { return this; }
        }
    }

    /// <summary>Passes everything a converter gives on to the handler it wraps.</summary>
    public class BilingualContentHandlerAdapter : IBilingualContentHandler
    {
        private readonly IBilingualContentHandler _handler;

        public BilingualContentHandlerAdapter(IBilingualContentHandler handler)
        {
            _handler = handler;
        }

        public void Initialize(IDocumentProperties documentInfo)
        {
            _handler.Initialize(documentInfo);
        }

        public void SetFileProperties(IFileProperties fileInfo)
        {
            _handler.SetFileProperties(fileInfo);
        }

        public void ProcessParagraphUnit(IParagraphUnit paragraphUnit)
        {
            _handler.ProcessParagraphUnit(paragraphUnit);
        }

        public void FileComplete()
        {
            _handler.FileComplete();
        }

        public void Complete()
        {
            _handler.Complete();
        }
    }
}
