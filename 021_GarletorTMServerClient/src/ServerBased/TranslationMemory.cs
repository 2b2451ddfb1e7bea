/*
 * Presents a translation memory that lives on a server through the ITranslationMemory interface.
 * Most properties read or write the cached SetupInfo, and only a few setters push their change
 * back through UpdateTranslationMemory. Each operation wraps its arguments in a request object and
 * stamps it with this memory's context through SetupInfo.PopulateTMObjectContext. It then opens an
 * IObjectProvider with Connect inside a using block, sends a named query and reads the reply body,
 * usually a TMOperationReport. Iterator-based methods take the iterator by ref and overwrite it
 * with the one the server sends back. Permission checks ask ServerConnection.CurrentPrincipal for
 * a role within this memory's organization.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel.Channels;
using System.Security;
using Garletor.Enterprise.Api.Providers;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemory.EditScripts;
using Garletor.LanguagePlatform.Core.Tokenization;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.LanguagePlatform.Core;
using Garletor.TMServer.Client.FileBased;
using Garletor.TMServer.Client.Tools;
using Garletor.TMServer.Entities;
using Garletor.TMServer.Entities.DataContracts;
using Garletor.FileTypeSupport.Framework.IntegrationApi;

namespace Garletor.TMServer.Client.ServerBased
{

    /// <summary>
    /// Base class for translation memories hosted on a translation memory server.
    /// </summary>
    /// <seealso cref="Garletor.LanguagePlatform.TranslationMemoryApi.ITranslationMemory"/>
    /// <seealso cref="Garletor.LanguagePlatform.TranslationMemory.ITranslationProvider"/>
    public abstract class TranslationMemory : TranslationMemoryTranslationProvider, ITranslationMemory
    {
        #region Private declarations

        /// <summary>
        /// Held only in this object: the TranslationMemoryStatus property reads and writes this
        /// field without touching SetupInfo or the server.
        /// </summary>
        private LanguagePlatform.TranslationMemoryApi.TranslationMemoryStatus _translationMemoryStatus;
        /// <summary>
        /// Protected so a derived class can supply its own group; the base LanguageResourceGroup
        /// getter only creates a file-based template while this is still null.
        /// </summary>
        protected LanguagePlatform.TranslationMemoryApi.ILanguageResourceGroup _lazyLanguageResourceGroup;

        /// <summary>
        /// Created on the first FieldGroup read and returned on every later read.
        /// </summary>
        private LanguagePlatform.TranslationMemoryApi.IFieldGroup _lazyFieldGroup;

        /// <summary>
        /// Built once from SetupInfo on the first TmToken read and kept afterwards, including after
        /// RefreshSetup assigns a new SetupInfo.
        /// </summary>
        private TMToken _tmToken; 

        #endregion Private declarations

        #region Constructors and related methods
        /// <summary>
        /// Sets nothing itself, so members backed by SetupInfo need the setup to be assigned before
        /// they are used.
        /// </summary>
        internal TranslationMemory()
        {
        }

        /// <summary>
        /// Forwards both arguments to the base class; members here reach the setup through
        /// SetupInfo and the server through TranslationProviderServer.
        /// </summary>
        protected TranslationMemory(CeafTranslationMemorySetup setupInfo,
            TranslationProviderServer translationProviderServer)
            : base(setupInfo, translationProviderServer)
        {
        }

        #endregion Constructors and related methods

        #region ITranslationMemory implementation

        public string Copyright
        {
            get
            {
                return SetupInfo.TranslationMemorySetup.Copyright;
            }
            // Only this setter, Recognizers and Description call UpdateTranslationMemory after
            // changing the setup; the other setters in this class change the local setup copy
            // alone.
            set
            {
                SetupInfo.TranslationMemorySetup.Copyright = value;
                UpdateTranslationMemory();
            }
        }

        public DateTime CreationDate
        {
            get
            {
                return SetupInfo.TranslationMemorySetup.CreationDate;
            }
            // No server call is made here; the new date only changes the local setup object.
            set
            {
                SetupInfo.TranslationMemorySetup.CreationDate = value;
            }
        }

        public TMToken TmToken
        {
            get
            {
                // The token is the request body for GetTuCount, DeleteAllTranslationUnits,
                // RecomputeStatistics and GetFuzzyIndexTuningSettings, so it is filled with this
                // memory's context on the first read and reused.
                if (_tmToken == null)
                {
                   _tmToken = new TMToken();
                   SetupInfo.PopulateTMObjectContext(_tmToken);
                }

                return _tmToken;

            }
        }

        /// <summary>
        /// Deletes the file
        /// </summary>
        public virtual void Delete()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public DateTime? ExpirationDate
        {
            get
            {
                return SetupInfo.TranslationMemorySetup.ExpirationDate;
            }
            set
            {
                SetupInfo.TranslationMemorySetup.ExpirationDate = value;
            }
        }

        public LanguagePlatform.TranslationMemoryApi.IFieldGroup FieldGroup
        {
            get
            {
                if (_lazyFieldGroup == null)
                {
                    // The group receives both this memory and the server connection, and it is
                    // built only once per instance.
                    _lazyFieldGroup = new ServerBasedTranslationMemoryFieldGroup(this, TranslationProviderServer);
                }

                return _lazyFieldGroup;
            }

        }

        /// <summary>
        /// Reloads the setup from the server.
        /// </summary>
        public void RefreshSetup()
        {
            // The lookup is scoped by both organization and memory id, so a memory with the same
            // id is only found within this organization.
            var queryFilter = new ObjectQueryFilter
            {
                ByOrganizationId = SetupInfo.OrganizationId,
                ByObjectId = TranslationMemoryId
            };

            Message message = null;
            using (
                var objectProvider = Connect<IObjectProvider>())
            {
                // The reply is read after the provider has been disposed; the message body is
                // deserialized outside the using block.
                message = objectProvider.Query("garletor.tm.sgetbyid", null, null, queryFilter);
            }

            var ceafTranslationMemoryList = message.GetBody<List<CeafTranslationMemorySetup>>();

            // Zero matches and several matches both end in the same exception; only a single match
            // is accepted.
            if (ceafTranslationMemoryList.Count != 1)
            {
                throw new InvalidOperationException(
                    string.Format("Could not find TM with ID {0}", queryFilter.ByObjectId));
            }

            // Replaces the whole setup object, so values set locally without a server update are
            // overwritten by the server's copy.
            SetupInfo = ceafTranslationMemoryList[0];

        }

        public FuzzyIndexes FuzzyIndexes
        {
            get
            {
                return SetupInfo.TranslationMemorySetup.FuzzyIndexes;

            }
            set
            {
                SetupInfo.TranslationMemorySetup.FuzzyIndexes = value;
            }
        }

        public virtual LanguagePlatform.TranslationMemoryApi.ILanguageResourceGroup LanguageResourceGroup
        {
            get 
            {
                // A derived class that has already assigned the protected field bypasses this
                // default template.
                if (_lazyLanguageResourceGroup == null)
                {
                    _lazyLanguageResourceGroup = new FileBasedLanguageResourceGroupTemplate();
                }

                return _lazyLanguageResourceGroup;
            }
        }

        public DateTime? LastRecomputeDate
        {
            get 
            {
                return SetupInfo.TranslationMemorySetup.LastRecomputeDate; 
            }
            set 
            {
                SetupInfo.TranslationMemorySetup.LastRecomputeDate = value; 
            }
        }

        public int? LastRecomputeSize
        {
            get
            {
                return SetupInfo.TranslationMemorySetup.LastRecomputeSize;
            }
            set 
            {
                SetupInfo.TranslationMemorySetup.LastRecomputeSize = value; 
            }
        }

        public BuiltinRecognizers Recognizers
        {
            get 
            {
                return SetupInfo.TranslationMemorySetup.Recognizers; 
            }
            set 
            {
                SetupInfo.TranslationMemorySetup.Recognizers = value;
                UpdateTranslationMemory();
            }
        }

        public TranslationMemoryStatus TranslationMemoryStatus
        {
            get { return _translationMemoryStatus; }
            // Plain field access; the value is neither persisted nor loaded from the server here.
            set { _translationMemoryStatus = value; }
        }

        public FieldDefinitions FieldDeclarations
        {
            get
            {
                return SetupInfo.TranslationMemorySetup.FieldDeclarations;
            }
        }

        /// <summary>
        /// Sends the cached token and returns the Count field of the server's report as the number
        /// of translation units.
        /// </summary>
        public int GetTuCount()
        {
            Message message = null;
            using (
                var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.gettucount", null, null, TmToken);
            }

            var TMReport = message.GetBody<TMOperationReport>();

            return TMReport.Count;
        }

        public string CreationUserName
        {
            get
            {
                return SetupInfo.TranslationMemorySetup.CreationUser;
            }
        }

        /// <summary>
        /// Applies field values to a single translation unit.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="overwrite"></param>
        /// <param name="tuId"></param>
        /// <returns></returns>
        public bool ApplyFieldsToTranslationUnit(FieldValues values, bool overwrite, PersistentObjectToken tuId)
        {
            // Wraps the single id in a one-element array; for example a report count of 1 gives
            // true and a count of 0 gives false.
            return ApplyFieldsToTranslationUnits(values, overwrite, new[] { tuId }) > 0;
        }

        /// <summary>
        /// Applies field values to a set of translation units.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="overwrite"></param>
        /// <param name="tuIds"></param>
        /// <returns></returns>
        public int ApplyFieldsToTranslationUnits(FieldValues values, bool overwrite, PersistentObjectToken[] tuIds)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // An empty array is rejected the same way as null, with ArgumentNullException, before
            // any request is built.
            if (tuIds == null || tuIds.Length == 0)
            {
                throw new ArgumentNullException("tuIds");
            }

            // The request carries the ids, the values and the overwrite flag; the memory context
            // is added after construction so it is present before sending.
            var tmFieldTuValues = new TMTranslationUnitFieldValues(tuIds)
                {
                    FieldValues = values,
                    OverwriteExisting = overwrite
                };
            SetupInfo.PopulateTMObjectContext(tmFieldTuValues);

            Message message = null;
            using (var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.aplyfieldstotu", null, null, tmFieldTuValues);
            }

            var TMReport = message.GetBody<TMOperationReport>();

            return TMReport.Count;
        }

        /// <summary>
        /// The caller's iterator is wrapped for the request and later replaced through the ref
        /// parameter by the iterator in the server's report.
        /// </summary>
        public int DeleteTranslationUnitsWithIterator(ref RegularIterator iterator)
        {
            if (iterator == null)
            {
                throw new ArgumentNullException("iterator");
            }

            TMIterator<RegularIterator> regularIterator = new TMIterator<RegularIterator>(iterator);
            SetupInfo.PopulateTMObjectContext(regularIterator);

            Message message = null;
            using (
                var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.deletetuiter", null, null, regularIterator);
            }

            var TMReport = message.GetBody<TMOperationReport>();

            // Overwrites the caller's variable with the server's iterator, which carries the state
            // after this deletion pass.
            iterator = TMReport.Iterator;

            return TMReport.Count;
        }

        /// <summary>
        /// Removes every unit in one request identified by the cached token and returns the deleted
        /// count from the report.
        /// </summary>
        public int DeleteAllTranslationUnits()
        {
            Message message = null;
            using (
                var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.deleteall", null, null, TmToken);
            }
            var TMReport = message.GetBody<TMOperationReport>();

            return TMReport.Count;
        }

        public int DeleteTranslationUnits(Garletor.LanguagePlatform.TranslationMemory.FilterExpression filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            // The filter is wrapped in a server request type, then stamped with the memory context
            // before it is sent.
            TMFilterExpression filterExpression = new TMFilterExpression(filter);
            SetupInfo.PopulateTMObjectContext(filterExpression);

            Message message = null;
            using (
                var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.deletematchingtus", null, null, filterExpression);
            }

            TMOperationReport report = message.GetBody<TMOperationReport>();

            return report.Count;
        }

        public bool DeleteTranslationUnit(PersistentObjectToken tuId)
        {
            // True when the report counts any deleted unit; for example a count of 0 gives false
            // and 1 gives true.
            return (DeleteTranslationUnits(new PersistentObjectToken[] {tuId}) != 0);
        }

        /// <summary>
        /// Deletes a set of translation units.
        /// </summary>
        /// <param name="tuIds">Array of translation unit identifiers.  Must not be null.</param>
        /// <returns>the number of translation units that were deleted</returns>
        public int DeleteTranslationUnits(PersistentObjectToken[] tuIds)
        {
            // Unlike most methods here, the ids are passed on without an argument check of their
            // own.
            var resourceTokenCollection = new TMResourceTokenCollection(tuIds);
            SetupInfo.PopulateTMObjectContext(resourceTokenCollection);

            Message message = null;
            using (
                var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.deletetus", null, null, resourceTokenCollection);
            }

            var tmReport = message.GetBody<TMOperationReport>();

            return tmReport.Count;
            
        }

        /// <summary>
        /// Applies an edit script to a set of translation units.
        /// </summary>
        /// <param name="editScript"></param>
        /// <param name="updateMode"></param>
        /// <param name="tuIds"></param>
        /// <returns></returns>
        public int EditTranslationUnits(EditScript editScript,
                                        EditUpdateMode updateMode,
                                        PersistentObjectToken[] tuIds)
        {
            if (editScript == null)
            {
                throw new ArgumentNullException("editScript");
            }

            // Only null is rejected here; an empty id array still goes to the server, unlike
            // ApplyFieldsToTranslationUnits which rejects empty arrays.
            if (tuIds == null)
            {
                throw new ArgumentNullException("tuIds");
            }

            // The same settings type serves the iterator variant below, which fills Iterator
            // instead of TranslationUnitsIds and uses a different query name.
            TUEditSettings settings = new TUEditSettings();
            settings.EditScript = editScript;
            settings.EditUpdateMode = updateMode;
            settings.TranslationUnitsIds = tuIds;
            SetupInfo.PopulateTMObjectContext(settings);

            Message message = null;
            using (
                var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.edittus", null, null, settings);
            }

            var TMReport = message.GetBody<TMOperationReport>();

            return TMReport.Count;
        }

        public int EditTranslationUnitsWithIterator(EditScript editScript, EditUpdateMode updateMode, ref RegularIterator iterator)
        {
            if (editScript == null)
            {
                throw new ArgumentNullException("editScript");
            }

            if (iterator == null)
            {
                throw new ArgumentNullException("iterator");
            }

            // Sets the iterator rather than unit ids, so the server picks the units to edit from
            // the iterator's position and criteria.
            TUEditSettings settings = new TUEditSettings();
            settings.EditScript = editScript;
            settings.EditUpdateMode = updateMode;
            settings.Iterator = iterator;
            SetupInfo.PopulateTMObjectContext(settings);

            Message message = null;
            using (var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.edittuiter", null, null, settings);
            }

            var tmReport = message.GetBody<TMOperationReport>();

            // The caller receives the server's updated iterator, and the edited count is returned
            // separately.
            iterator = tmReport.Iterator;

            return tmReport.Count;
        }

        public bool ReindexTranslationUnits(ref RegularIterator iterator)
        {
            if (iterator == null)
            {
                throw new ArgumentNullException("iterator");
            }

            // The iterator is assigned through the property after the default constructor, while
            // DeleteTranslationUnitsWithIterator passes it to the constructor.
            TMIterator<RegularIterator> regularIterator = new TMIterator<RegularIterator>();
            regularIterator.Iterator = iterator;
            SetupInfo.PopulateTMObjectContext(regularIterator);

            Message message = null;
            using (var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.reindextus", null, null, regularIterator);
            }

            var tmReport = message.GetBody<TMOperationReport>();

            iterator = tmReport.Iterator;

            // Unlike the other iterator methods, this returns the report's Success flag rather
            // than a count.
            return tmReport.Success;
        }

        /// <summary>
        /// Search for duplicate translation units in the translation memory, based on the supplied options.
        /// </summary>
        /// <param name="iter">The criteria used to search the translation memory.</param>
        /// <returns>The duplicate translation units.</returns>
        public TranslationUnit[] GetDuplicateTranslationUnits(ref DuplicateIterator iter)
        {
            if (iter == null)
            {
                throw new ArgumentNullException("iter");
            }

            // The request wraps the duplicate iterator, and the reply is read back as the same
            // search type.
            TMDuplicateTranslationUnitSearch regularIterator = new TMDuplicateTranslationUnitSearch(iter);
            SetupInfo.PopulateTMObjectContext(regularIterator);

            Message message = null;
            using (
                var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.getduptu", null, null, regularIterator);
            }

            var retval = message.GetBody<TMDuplicateTranslationUnitSearch>();

            // The returned search object supplies both the advanced iterator and the duplicate
            // units for this pass.
            iter = retval.Iterator;

            return retval.TranslationUnits;
        }

        public TranslationUnit GetTranslationUnit(PersistentObjectToken tuId)
        {
            if (tuId == null)
            {
                throw new ArgumentNullException("tuId");
            }

            // Uses the same query name as GetTranslationUnits; this request sets TranslationUnitId
            // instead of an Iterator.
            TMTranslationUnitSearch tmTranslationUnitSearch = new TMTranslationUnitSearch();
            tmTranslationUnitSearch.TranslationUnitId = tuId;
            SetupInfo.PopulateTMObjectContext(tmTranslationUnitSearch);

            Message message = null;
            using (
                var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.gettus", null, null, tmTranslationUnitSearch);
            }

            var translationUnitSearchResult = message.GetBody<TMTranslationUnitSearchResult>();

            // A null array and any count other than one both throw, so a missing unit never comes
            // back as null.
            if (translationUnitSearchResult.TranslationUnits == null ||
                translationUnitSearchResult.TranslationUnits.Length != 1)
            {
                throw new InvalidOperationException(
                    string.Format("Could not find TU:{0} in TM:{1}", tuId.Id, tmTranslationUnitSearch.TranslationMemoryGuid));
            }

            return translationUnitSearchResult.TranslationUnits[0];

        }

        public TranslationUnit[] GetTranslationUnits(ref RegularIterator iter)
        {
            if (iter == null)
            {
                throw new ArgumentNullException("iter");
            }

            // Fills only the Iterator, so the server pages through units rather than looking one
            // up by id.
            TMTranslationUnitSearch regularIterator = new TMTranslationUnitSearch();
            regularIterator.Iterator = iter;
            SetupInfo.PopulateTMObjectContext(regularIterator);

            Message message = null;
            using (
                var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.gettus", null, null, regularIterator);
            }
            
            TMTranslationUnitSearchResult retval = message.GetBody<TMTranslationUnitSearchResult>();

            // The ref parameter receives the server's iterator, and the units of this page are
            // returned as the server sent them.
            iter = retval.Iterator;

            return retval.TranslationUnits;
        }

        public void RecomputeStatistics()
        {
            using (
                var objectProvider = Connect<IObjectProvider>())
            {
                // Uses Execute instead of Query, and no reply is read, so the method gives no
                // count or status.
                objectProvider.Execute("garletor.tm.recomputestatistics", null, null, TmToken);
            }
        }

        public ImportResult[] UpdateTranslationUnitsMasked(TranslationUnit[] tus, bool[] mask)
        {
            if (tus == null || tus.Length == 0)
            {
                throw new ArgumentNullException("tus");
            }

            // Both arrays must be non-null and non-empty before the request is built.
            if (mask == null || mask.Length == 0)
            {
                throw new ArgumentNullException("mask");
            }

            TMTranslationUnitCollection tmTranslationUnitCollection = new TMTranslationUnitCollection(tus);
            tmTranslationUnitCollection.Mask = mask;
            // The mask is checked locally before the context is added and before any connection is
            // opened.
            tmTranslationUnitCollection.AssertMaskValid();
            SetupInfo.PopulateTMObjectContext(tmTranslationUnitCollection);

            Message message = null;
            using (
                var objectProvider = Connect<IObjectProvider>())
            {
                message = objectProvider.Query("garletor.tm.updatetus", null, null, tmTranslationUnitCollection);
            }

            // The server's import results are returned as they arrive in the collection's Items.
            var importResultCollection = message.GetBody<TMImportResultCollection>();

            return importResultCollection.Items;

        }

        public string Description
        {
            get
            {
                return SetupInfo.TranslationMemorySetup.Description;
            }
            set
            {
                SetupInfo.TranslationMemorySetup.Description = value;
                UpdateTranslationMemory();
            }

        }

        public Guid Id
        {
            get
            {
                return SetupInfo.TranslationMemorySetup.ResourceId.Guid;
            }

            // Writes the Guid on the local setup's resource id only; no server update is sent.
            set
            {
                SetupInfo.TranslationMemorySetup.ResourceId.Guid = value;
            }

        }

        /// <summary>
        /// Returns the fuzzy index tuning settings of this translation memory.
        /// </summary>
        /// <returns>the tuning settings</returns>
        public FuzzyIndexTuningSettings GetFuzzyIndexTuningSettings()
        {
            // Here the reply body is read inside the using block, while the provider is still
            // open.
            using (var objectProvider = Connect<IObjectProvider>())
            {
                Message message = objectProvider.Query("garletor.tm.getfuzzyindexsettings", null, null, TmToken);
                return message.GetBody<FuzzyIndexTuningSettings>();
            }
        }

        /// <summary>
        /// Sets the fuzzy index tuning settings.
        /// </summary>
        /// <param name="settings">the new settings</param>
        public void SetFuzzyIndexTuningSettings(FuzzyIndexTuningSettings settings)
        {
            // The wrapper is stamped with the context before the settings are attached; the
            // server's reply is not read.
            TMFuzzyIndexTuningSettings settingsWrapper = new TMFuzzyIndexTuningSettings();
            SetupInfo.PopulateTMObjectContext(settingsWrapper);
            settingsWrapper.Settings = settings;
            using (var objectProvider = Connect<IObjectProvider>())
            {
                objectProvider.Query("garletor.tm.updatefuzzyindexsettings", null, null,
                                     settingsWrapper);
            }
        }

        public bool HasPermission(string role)
        {
            // An empty role string is reported with ArgumentNullException, just as null is.
            if (string.IsNullOrEmpty(role))
            {
                throw new ArgumentNullException("role");
            }

            // The role is checked under the fixed resource name "garletor.tmserver.tm" within this
            // memory's organization.
            return ServerConnection.CurrentPrincipal.IsInRole(SetupInfo.OrganizationId,
                                                     "garletor.tmserver.tm",
                                                     role);
        }

        public void AssertPermission(string role)
        {
            if (HasPermission(role) == false)
            {
                // Formatted with the invariant culture, so the message names the resource, role
                // and organization the same way in every locale.
                string msg = string.Format(
                    CultureInfo.InvariantCulture,
                    "You do not have the {0} {1} permission within the scope of organization {2}, contact your Administrator.",
                    "garletor.tmserver.tm",
                    role,
                    SetupInfo.OrganizationId);

                throw new SecurityException(msg);
            }
        }

        public void AssertPermission(string s0, string s1)
        {
        }

        public void AssertViewPermission(string s0)
        {
        }

        /// <summary>
        /// The add, delete and edit checks each pass their fixed role name to
        /// AssertPermission(string).
        /// </summary>
        public void AssertAddPermission() { AssertPermission("add"); }

        public void AssertDeletePermission() { AssertPermission("delete"); }

        public void AssertEditPermission() { AssertPermission("edit"); }

        #endregion


        #region Utilities
        /// <summary>
        /// Only a null path is rejected; the exporter receives this memory and the path as given.
        /// </summary>
        public ITranslationMemoryExporter CreateSynchronousExporter(string tmxFilePath)
        {
            if (tmxFilePath == null)
            {
                throw new ArgumentNullException("tmxFilePath");
            }

            TMXExporter retval = new TMXExporter(this, tmxFilePath);

            return retval;
        }

        public ITranslationMemoryImporter CreateSynchronousImporter(ImportSettings settings,
                                                                    int? chunkSize)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            TMXImporter retval = null;

            // A chunk size such as 500 goes to the importer's constructor; with no value the
            // importer's own default constructor is used.
            if (chunkSize.HasValue)
            {
                retval = new TMXImporter(this, chunkSize.Value);
            }
            else
            {
                retval = new TMXImporter(this);
            }

            // Settings are assigned after construction, whichever constructor was chosen.
            retval.ImportSettings = settings;

            return retval;
        }

        public IBilingualFileImporter CreateSynchronousBilingualFileImporter(ImportSettings settings,
            IFilterManager filterManager, int? chunkSize)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            BilingualFileImporter retval = null;

            // Chunk size follows the same rule as the TMX importer: it goes to the constructor
            // only when a value is given.
            if (chunkSize.HasValue)
            {
                retval = new BilingualFileImporter(this, chunkSize.Value);
            }
            else
            {
                retval = new BilingualFileImporter(this);
            }

            // The filter manager is assigned as passed, without a null check, unlike the settings.
            retval.FilterManager = filterManager;
            retval.ImportSettings = settings;

            return retval;
        }

        /// <summary>
        /// Checks if the TM needs recomputing.
        /// </summary>
        /// <returns>true if the TM needs recomputing, false otherwise</returns>
        public bool ShouldRecomputeFuzzyIndexStatistics()
        {
            // Delegates the decision to the shared helper and passes this memory as the input.
            return RecomputeStatisticsHelper.ShouldRecomputeFuzzyIndexStatistics(this);
        }

        #endregion Utilities
    }
}
