using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;

using Garletor.Enterprise.Api.Providers;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.TMServer.Entities;

namespace Garletor.TMServer.Client.ServerBased
{
    /// <summary>
    /// <see cref="Garletor.LanguagePlatform.TranslationMemory.ITranslationProvider"/> implementation against the TMServer 2011.
    /// </summary>
    public abstract class TranslationMemoryTranslationProvider : TranslationClientBase, ITranslationProvider
    {
        private CeafTranslationMemorySetup _setup;
		
		public abstract ProviderStatusInfo StatusInfo { get; }
		
		public abstract void RefreshStatusInfo();
		
        /// <summary>
        /// This constructor leaves _setup null. SetupInfo must be assigned before any member that
        /// reads _setup, such as Uri, Name or the search methods, or those members throw
        /// NullReferenceException.
        /// </summary>
        internal TranslationMemoryTranslationProvider()
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="TranslationMemoryTranslationProvider"/>.
        /// </summary>
        /// <param name="setupInfo">A <see cref="CeafTranslationMemorySetup"/> object for the container.</param>
        /// <param name="translationProviderServer">The <see cref="TranslationProviderServer"/> providing access to the server.</param>
        protected TranslationMemoryTranslationProvider(
            CeafTranslationMemorySetup setupInfo, TranslationProviderServer translationProviderServer)
            : base(translationProviderServer)
        {
            _setup = setupInfo;
        }

        /// <summary>
        /// Replacing the setup changes what every derived member reports, because
        /// TranslationMemoryId, ContainerId, LanguageDirection, Name and the capability flags all
        /// read through _setup on each call.
        /// </summary>
        internal CeafTranslationMemorySetup SetupInfo
        {
            get { return _setup; }
            set { _setup = value; }
        }

        /// <summary>
        /// This Guid is the identity sent with every search request, and in string form it becomes
        /// Uri, the value stamped on each result.
        /// </summary>
        internal Guid TranslationMemoryId
        {
            get { return _setup.TranslationMemorySetup.ResourceId.Guid; }
        }

        internal Guid ContainerId
        {
            get { return _setup.ContainerId; }
        }

        #region AbstractTranslationProvider implementation

        /// <summary>
        /// Provider initialization method called when loading the provider.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Returns the language direction this translation provider has been initialized with.
        /// </summary>
        public LanguagePair LanguageDirection
        {
            get { return _setup.TranslationMemorySetup.LanguageDirection; }
        }

        /// <summary>
        /// Gets the execution Uri for a translation memory. This URI uniquely indentifies the translation memory.
        /// </summary>
        public string Uri { get { return TranslationMemoryId.ToString(); } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsConcordanceSearch { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsSourceConcordanceSearch { get { return true; } }

        /// <summary>
        /// Returns true if target concordance is enabled.
        /// </summary>
        public bool SupportsTargetConcordanceSearch
        {
            get
            {
                // FuzzyIndexes is a flag set, so target concordance is reported only when the
                // TargetCharacterBased bit is present, whatever other fuzzy indexes are set. For
                // example, a memory with only source indexes returns false here.
                return 
                    (_setup.TranslationMemorySetup.FuzzyIndexes &
                        FuzzyIndexes.TargetCharacterBased) != 0;
            }
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsDocumentSearches { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsFilters { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsFuzzySearch { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsTranslation { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsMultipleResults { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsPenalties { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsPlaceables { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsScoring { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsSearchForTranslationUnits { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsStructureContext { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsTaggedInput { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsUpdate { get { return true; } }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SupportsWordCounts { get { return true; } }

        /// <summary>
        /// Returns whether this TM can be used with the reversed language resource in translations.
        /// </summary>
        public bool CanReverseLanguageDirection
        {
            get { return _setup.TranslationMemorySetup.CanReverseLanguageDirection; }
        }

        /// <summary>
        /// Returns whether this TM is readonly.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _setup.TranslationMemorySetup.IsReadOnly; }
        }

        /// <summary>
        /// Returns <see cref="Garletor.LanguagePlatform.TranslationMemory.TranslationMethod.TranslationMemory" />.
        /// </summary>
        public TranslationMethod TranslationMethod
        {
            get { return TranslationMethod.TranslationMemory; }
        }

        #endregion

        #region ITranslationProvider and ICachedTranslationProvider implementation

        /// <summary>
        /// Overwrites a single translation unit in the translation memory. 
        /// Acts as a trigger for updating internal data structures like calculated alignments.
        /// </summary>
        /// <param name="tu">The translation unit that is to be updated into the current translation memory.</param>
        /// <returns>Information about the result of the import.</returns>
        public ImportResult UpdateTranslationUnit(TranslationUnit tu)
        {
            // The single unit is wrapped in a one-element array and sent as a batch. Anything
            // other than exactly one result comes back to the caller as null rather than as an
            // exception.
            var result = UpdateTranslationUnits(new[] { tu });
            if (result == null || result.Length != 1) { return null; }
            else { return result[0]; }
        }

        /// <summary>
        /// Overwrites multiple translation units in the translation memory. 
        /// Acts as a trigger for updating internal data structures like calculated alignments.
        /// </summary>
        /// <param name="tus">The translation units that are to be updated.</param>
        /// <returns>Information about the result(s) of the import.</returns>
        public ImportResult[] UpdateTranslationUnits(TranslationUnit[] tus)
        {
            if (tus == null) { throw new ArgumentNullException("tus"); }

            var tmTranslationUnitCollection = new TMTranslationUnitCollection(tus);
            // The setup adds its memory context to the request before the request is sent, so this
            // call must come after the collection is built and before the query.
            SetupInfo.PopulateTMObjectContext(tmTranslationUnitCollection);

            Message result = null;
            // Each call opens its own connection and disposes it as soon as the one query returns.
            // The reply body is read after the using block, from the returned Message.
            using (var provider = Connect<IObjectProvider>())
            {
                // The query name selects the server-side operation. The type read from the reply
                // must match what the server returns for that name, here TMImportResultCollection.
                result = provider.Query("garletor.tm.updatetus", null, null, tmTranslationUnitCollection);
            }

            // GetBody deserializes the reply into the given type, and a Message body can be read
            // only once.
            var results = result.GetBody<TMImportResultCollection>();
            return results.Items;
        }

        /// <summary>
        /// Adds a single translation unit to the translation memory.
        /// Acts as a trigger for updating internal data structures like calculated alignments.
        /// </summary>
        /// <param name="tu">The translation unit to add.</param>
        /// <param name="settings">Settings that describe how to perform the action.</param>
        /// <returns>Information about the result of the import.</returns>
        public ImportResult AddTranslationUnit(TranslationUnit tu, ImportSettings settings)
        {
            // This uses the same one-element batch as the update. A null or wrong-length result
            // array becomes null.
            var result = AddTranslationUnits(new[] { tu }, settings);
            if (result == null || result.Length != 1) { return null; }
            else { return result[0]; }
        }

        /// <summary>
        /// Adds multiple translation units to the translation memory.
        /// Acts as a trigger for updating internal data structures like calculated alignments.
        /// </summary>
        /// <param name="tus">The translation units to add.</param>
        /// <param name="settings">Settings that describe how to perform the action.</param>
        /// <returns>Information about the results of the import.</returns>
        public ImportResult[] AddTranslationUnits(TranslationUnit[] tus, ImportSettings settings)
        {
            if (tus == null) { throw new ArgumentNullException("tus"); }
            if (settings == null) { throw new ArgumentNullException("settings"); }

            var tuImport = new TMTranslationUnitImport(tus);
            // Settings travel with the import request rather than as a separate query argument.
            tuImport.ImportSettings = settings;
            SetupInfo.PopulateTMObjectContext(tuImport);

            Message result = null;
            using (var provider = Connect<IObjectProvider>())
            {
                result = provider.Query("garletor.tm.addtus", null, null, tuImport);
            }

            var results = result.GetBody<TMImportResultCollection>();
            // A reply whose body deserializes to null gives a null array rather than an empty one.
            if (results == null) { return null; }
            else { return results.Items; }
        }

        /// <summary>
        /// Adds multiple translation units to the translation memory.
        /// Acts as a trigger for updating internal data structures like calculated alignments.
        /// </summary>
        /// <param name="tus">The translation units to add.</param>
        /// <param name="settings">Settings that describe how to perform the action.</param>
        /// <param name="mask">Specifies which translation units should be imported at all.</param>
        /// <returns>Information about the results of the import.</returns>
        public ImportResult[] AddTranslationUnitsMasked(TranslationUnit[] tus, ImportSettings settings, bool[] mask)
        {
            // No previous translation hashes are passed, so this is a plain masked add with no
            // hash-based update conditions.
            return AddOrUpdateTranslationUnitsMasked(tus, null, settings, mask);
        }

        /// <summary>
        /// Adds multiple translation units to the translation memory dependent on their hash values.
        /// Acts as a trigger for updating internal data structures like calculated alignments.
        /// </summary>
        /// <param name="tus">The translation units to add.</param>
        /// <param name="previousTranslationHashes">The previous translation hashes to use for update conditions.</param>
        /// <param name="settings">Settings that describe how to perform the action.</param>
        /// <param name="mask">Specifies which translation units should be imported at all.</param>
        /// <returns>Information about the results of the import.</returns>
        public ImportResult[] AddOrUpdateTranslationUnitsMasked(TranslationUnit[] tus, int[] previousTranslationHashes, ImportSettings settings, bool[] mask)
        {
            if (tus == null) { throw new ArgumentNullException("tus"); }
            if (settings == null) { throw new ArgumentNullException("settings"); }
            // Unlike the masked searches, this method requires a mask, and a null mask throws here
            // before any connection is opened.
            if (mask == null) { throw new ArgumentNullException("mask"); }

            var tuImport = new TMTranslationUnitImport(tus);
            tuImport.ImportSettings = settings;
            tuImport.Mask = mask;            
            // Hashes may be null, which is how AddTranslationUnitsMasked reuses this path for a
            // plain add.
            tuImport.PreviousTranslationHashes = previousTranslationHashes;
            SetupInfo.PopulateTMObjectContext(tuImport);

            Message result = null;
            using (var provider = Connect<IObjectProvider>())
            {
                // Both masked add and masked add-or-update go to the server as
                // "garletor.tm.addtusmasked". The presence of hashes in the request is what
                // distinguishes them.
                result = provider.Query("garletor.tm.addtusmasked", null, null, tuImport);
            }

            var results = result.GetBody<TMImportResultCollection>();
            if (results == null) { return null; }
            else { return results.Items; }
        }

        /// <summary>
        /// Searches the translation memory for a single segment.
        /// </summary>
        /// <param name="settings">The search settings.</param>
        /// <param name="segment">The segment to retrieve translations for.</param>
        /// <returns>The search results.</returns>
        public SearchResults SearchSegment(SearchSettings settings, Segment segment)
        {
            // A null result, or a count other than one, returns null, so callers of the
            // single-segment search must handle null.
            var results = SearchSegments(settings, new[] { segment });
            if (results == null || results.Length != 1) { return null; }
            else { return results[0]; }
        }

        /// <summary>
        /// Searches the translation memory for multiple segments.
        /// </summary>
        /// <param name="settings">The search settings.</param>
        /// <param name="segments">The segments to retrieve translations for.</param>
        /// <returns>The search results.</returns>
        public SearchResults[] SearchSegments(SearchSettings settings, Segment[] segments)
        {
            if (settings == null) { throw new ArgumentNullException("settings"); }
            if (segments == null) { throw new ArgumentNullException("segments"); }

            // build TM search request
            var searchRequest = new TMSegmentSearch(TranslationMemoryId, this.ContainerId, settings, segments);
            SetupInfo.PopulateTMObjectContext(searchRequest);

            // execute query
            Message result = null;
            using (var provider = Connect<IObjectProvider>())
            {
                result = provider.Query("garletor.tm.searchsegments", null, null, searchRequest);
            }

            var searchResults = result.GetBody<TMSearchResultsCollection>();
            // Every returned hit is stamped with this memory's Uri and Name so callers can tell
            // which memory produced it.
            SetUri(searchResults.Items);

            return searchResults.Items;
        }

        /// <summary>
        /// Searches the translation memory for multiple segments.
        /// </summary>
        /// <param name="settings">The search settings.</param>
        /// <param name="segments">The segments to get translations for.</param>
        /// <param name="mask">A mask determining the segments that should be in the result.</param>
        /// <returns>The search results.</returns>
        public SearchResults[] SearchSegmentsMasked(SearchSettings settings, Segment[] segments, bool[] mask)
        {
            if (settings == null) { throw new ArgumentNullException("settings"); }
            if (segments == null) { throw new ArgumentNullException("segments"); }
            // A null mask is allowed and is passed on as null. A non-null mask must match the
            // segments one to one, for example 3 segments with a 3-element mask.
            if (mask != null && mask.Length != segments.Length)
            {
                throw new ArgumentException(
                    "If provided, the mask must have the same cardinality as the search segment collection.");
            }

            // build TM search request
            var searchRequest = new TMSegmentSearch(TranslationMemoryId, this.ContainerId, settings, segments, null, mask);
            SetupInfo.PopulateTMObjectContext(searchRequest);

            // execute query
            Message result = null;
            using (var provider = Connect<IObjectProvider>())
            {
                result = provider.Query("garletor.tm.searchsegmentsmasked", null, null, searchRequest);
            }

            var searchResults = result.GetBody<TMSearchResultsCollection>();
            SetUri(searchResults.Items);

            return searchResults.Items;
        }

        /// <summary>
        /// Searches the translation memory for given text.
        /// </summary>
        /// <param name="settings">The search settings.</param>
        /// <param name="segment">The text to retrieve translations for.</param>
        /// <returns>The search results.</returns>
        public SearchResults SearchText(SearchSettings settings, string segment)
        {
            if (settings == null) { throw new ArgumentNullException("settings"); }
            // An empty string is rejected the same way as null, with ArgumentNullException, so
            // both fail before any request is built.
            if (String.IsNullOrEmpty(segment)) { throw new ArgumentNullException("segment"); }

            // build TM search request
            var searchRequest = new TMSegmentSearch(TranslationMemoryId, this.ContainerId, settings);
            searchRequest.Text = segment;
            SetupInfo.PopulateTMObjectContext(searchRequest);

            // execute query
            Message result = null;
            using (var provider = Connect<IObjectProvider>())
            {
                result = provider.Query("garletor.tm.searchtext", null, null, searchRequest);
            }

            var searchResults = result.GetBody<TMSearchResultsCollection>();

            SetUri(searchResults.Items);

            // The text search expects exactly one result set, and any other count returns null.
            if (searchResults == null || searchResults.Count != 1) { return null; }
            else { return searchResults[0];  }
        }

        /// <summary>
        /// Searches the translation memory for a translation unit.
        /// </summary>
        /// <param name="settings">The search settings.</param>
        /// <param name="tu">The translation unit to retrieve translations for.</param>
        /// <returns>The search results.</returns>
        public SearchResults SearchTranslationUnit(SearchSettings settings, TranslationUnit tu)
        {
            // Same single-item wrapping as SearchSegment: more or fewer than one result set gives
            // null.
            var results = SearchTranslationUnits(settings, new[] { tu });
            if (results == null || results.Length != 1) { return null; }
            else { return results[0]; }
        }

        /// <summary>
        /// Searches the translation memory for translation units.
        /// </summary>
        /// <param name="settings">The search settings.</param>
        /// <param name="tus">The translation units to retrieve translations for.</param>
        /// <returns>The search results.</returns>
        public SearchResults[] SearchTranslationUnits(SearchSettings settings, TranslationUnit[] tus)
        {
            if (settings == null) { throw new ArgumentNullException("settings"); }
            if (tus == null) { throw new ArgumentNullException("tus"); }

            // build TM search request
            var searchRequest = new TMSegmentSearch(TranslationMemoryId, this.ContainerId, settings, null, tus);
            SetupInfo.PopulateTMObjectContext(searchRequest);

            // execute query
            Message result = null;
            using (var provider = Connect<IObjectProvider>())
            {
                result = provider.Query("garletor.tm.searchtus", null, null, searchRequest);
            }

            var searchResults = result.GetBody<TMSearchResultsCollection>();
            SetUri(searchResults.Items);

            return searchResults.Items;
        }

        /// <summary>
        /// Searches the translation memory for translation units.
        /// </summary>
        /// <param name="settings">The search settings.</param>
        /// <param name="tus">The translation units to retrieve translations for.</param>
        /// <param name="mask">A mask determining the segments</param>
        /// <returns>The search results.</returns>
        public SearchResults[] SearchTranslationUnitsMasked(SearchSettings settings, TranslationUnit[] tus, bool[] mask)
        {
            if (settings == null) { throw new ArgumentNullException("settings"); }
            if (tus == null) { throw new ArgumentNullException("tus"); }
            // The mask is optional. When present it must have one entry per translation unit.
            if (mask != null && mask.Length != tus.Length)
            {
                throw new ArgumentException(
                    "If provided, the mask must have the same cardinality as the search TU collection.");
            }

            // build TM search request
            var searchRequest = new TMSegmentSearch(TranslationMemoryId, this.ContainerId, settings, null, tus, mask);
            SetupInfo.PopulateTMObjectContext(searchRequest);

            // execute query
            Message result = null;
            using (var provider = Connect<IObjectProvider>())
            {
                result = provider.Query("garletor.tm.searchtusmasked", null, null, searchRequest);
            }

            var searchResults = result.GetBody<TMSearchResultsCollection>();
            SetUri(searchResults.Items);

            return searchResults.Items;
        }

        /// <summary>
        /// The result set is enumerated as individual hits, and each hit receives the memory Uri
        /// and Name. A null set is skipped.
        /// </summary>
        private void SetUri(SearchResults results)
        {
            if (results != null)
            {
                foreach (SearchResult result in results)
                {
                    result.TranslationMemoryUri = this.Uri;
                    result.TranslationMemoryName = this.Name;
                }
            }
        }

        /// <summary>
        /// This overload walks each result set, one per searched item, and tags it. A null
        /// collection is ignored, and null entries are skipped by the other overload.
        /// </summary>
        private void SetUri(IEnumerable<SearchResults> results)
        {
            if (results != null)
            {
                foreach (SearchResults result in results)
                {
                    SetUri(result);
                }
            }
        }

        /// <summary>
        /// Returns the name of the translation memory.
        /// </summary>
        public string Name { get { return _setup.TranslationMemorySetup.Name; } }
        #endregion

        /// <summary>
        /// This pushes the current setup back to the server so changes made through SetupInfo are
        /// stored there.
        /// </summary>
        protected void UpdateTranslationMemory()
        {
            // The server receives a copy of the setup, so clearing CeafObjects on that copy leaves
            // the CeafObjects held in _setup untouched for later requests.
            CeafTranslationMemorySetup setupInfo = new CeafTranslationMemorySetup(_setup);
            setupInfo.CeafObjects = null;

            using (var provider = Connect<IObjectProvider>())
            {
                // The copy goes out as a one-element array under the "garletor.tm.updatetms"
                // command, and Execute is used because no reply body is read here.
                provider.Execute("garletor.tm.updatetms", null, null, new[] { setupInfo });
            }
        }
    }
}
