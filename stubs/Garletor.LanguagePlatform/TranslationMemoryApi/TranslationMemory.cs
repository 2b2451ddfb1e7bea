// Stand-in for the language platform's memory base class (Garletor.LanguagePlatform.TranslationMemoryApi):
// a translation memory over the store its descriptor opens. Searches, units and setup all go to the
// store's service; a derived class gives the Uri and may widen the status.
using System;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.LanguagePlatform.TranslationMemoryApi
{
    public abstract class TranslationMemory : ITranslationProvider
    {
        private readonly ITranslationMemoryDescriptor _descriptor;
        private TranslationMemorySetup _setup;

        protected TranslationMemory(ITranslationMemoryDescriptor descriptor)
        {
            _descriptor = descriptor;
        }

        public ITranslationMemoryDescriptor Descriptor
        {
            get { return _descriptor; }
        }

        public ITranslationMemoryService Service
        {
            get { return _descriptor.Service; }
        }

        /// <summary>The setup as last read from the store.</summary>
        protected TranslationMemorySetup Setup
        {
            get
            {
                if (_setup == null)
                {
                    _setup = _descriptor.GetTranslationMemorySetup();
                }
                return _setup;
            }
        }

        /// <summary>Stores the changed setup.</summary>
        protected void UpdateSetup()
        {
            Service.UpdateTranslationMemory(null, Setup);
        }

        public void RefreshSetup()
        {
            _setup = null;
        }

        public abstract string Uri { get; }

        /// <summary>Available while the store can give the memory's setup.</summary>
        public virtual ProviderStatusInfo StatusInfo
        {
            get
            {
                try
                {
                    return new ProviderStatusInfo(Setup != null, Setup.Name);
                }
                catch (Exception e)
                {
                    return new ProviderStatusInfo(false, e.Message);
                }
            }
        }

        public string Name
        {
            get { return Setup.Name; }
        }

        public LanguagePair LanguageDirection
        {
            get { return Setup.LanguageDirection; }
        }

        public int GetTuCount()
        {
            return Service.GetTuCount(null, _descriptor.Id);
        }

        public TranslationUnit GetTranslationUnit(PersistentObjectToken tuId)
        {
            return Service.GetTranslationUnit(null, _descriptor.Id, tuId);
        }

        public TranslationUnit[] GetTranslationUnits(ref RegularIterator iterator)
        {
            return Service.GetTranslationUnits(null, _descriptor.Id, ref iterator);
        }

        public bool DeleteTranslationUnit(PersistentObjectToken tuId)
        {
            return Service.DeleteTranslationUnits(null, _descriptor.Id, new[] { tuId }) > 0;
        }

        public SearchResults SearchSegment(SearchSettings settings, Segment segment)
        {
            return Stamp(Service.SearchSegment(null, _descriptor.Id, settings, segment));
        }

        public SearchResults[] SearchSegments(SearchSettings settings, Segment[] segments)
        {
            return Array.ConvertAll(segments, s => SearchSegment(settings, s));
        }

        public SearchResults SearchText(SearchSettings settings, string segment)
        {
            return Stamp(Service.SearchText(null, _descriptor.Id, settings, segment));
        }

        public SearchResults SearchTranslationUnit(SearchSettings settings, TranslationUnit tu)
        {
            return SearchSegment(settings, tu.SourceSegment);
        }

        public ImportResult AddTranslationUnit(TranslationUnit tu, ImportSettings settings)
        {
            return AddTranslationUnits(new[] { tu }, settings)[0];
        }

        public ImportResult[] AddTranslationUnits(TranslationUnit[] tus, ImportSettings settings)
        {
            return Service.AddTranslationUnits(null, _descriptor.Id, tus, settings);
        }

        public ImportResult UpdateTranslationUnit(TranslationUnit tu)
        {
            return UpdateTranslationUnits(new[] { tu })[0];
        }

        public ImportResult[] UpdateTranslationUnits(TranslationUnit[] tus)
        {
            return Service.UpdateTranslationUnits(null, _descriptor.Id, tus);
        }

        /// <summary>Marks each result with this memory's Uri and name.</summary>
        private SearchResults Stamp(SearchResults results)
        {
            foreach (SearchResult result in results)
            {
                result.TranslationMemoryUri = Uri;
                result.TranslationMemoryName = Name;
            }
            return results;
        }
    }
}
