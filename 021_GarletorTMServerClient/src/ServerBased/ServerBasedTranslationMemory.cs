/*
 * Represents a translation memory that lives on a server, carrying out status checks, template
 * links, deletion and background tuning jobs as remote calls through ServerConnection. Reindex and
 * recompute status come from a query on the server's object collection for this TM's Id, limited
 * to one named definition. The two template setters first reset the TM's own fields or language
 * resources. They then record or clear the template link with the "garletor.tm.setrltdobj"
 * command. The organization, container and status info are cached in fields after the first read,
 * and RefreshStatusInfo replaces the cached status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Client;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.LanguagePlatform.TranslationMemoryImpl;
using Garletor.LanguagePlatform.TranslationMemoryTools;
using Garletor.TMServer.Api.ObjectModel;
using Garletor.TMServer.Client.Tools;
using Garletor.TMServer.Entities;
using Garletor.TMServer.Entities.DataContracts;
using FieldDefinitions=Garletor.LanguagePlatform.TranslationMemory.FieldDefinitions;

namespace Garletor.TMServer.Client.ServerBased
{
    public class ServerBasedTranslationMemory : TranslationMemory, IServerBasedTranslationMemory
    {
        #region Members

        /// <summary>
        /// Organization connection created on the first read of Organization and kept for the life
        /// of this object.
        /// </summary>
        private IOrganization _organization;
        /// <summary>
        /// Null means the status has not been computed yet, and StatusInfo fills it on demand.
        /// </summary>
        private ProviderStatusInfo _statusInfo;
        /// <summary>
        /// Wrapper around SetupInfo.TMContainer, built on first access.
        /// </summary>
        private ITranslationMemoryContainer _container;

        #endregion
    
        #region Properties

        /// <summary>
        /// Not cached, so every read is a server round trip through GetSetupInfo.
        /// </summary>
        public bool IsReindexing
        {
            get
            {
                return GetReindexingStatus();
            }
        }

        public bool IsRecomputing
        {
            get
            {
                return GetRecomputingStatus();
            }
        }

        /// <summary>
        /// Only the InProgress status counts as reindexing; every other status the server reports
        /// gives false.
        /// </summary>
        private bool GetReindexingStatus()
        {
            ITMSetupInfo setupsInfo = GetSetupInfo("tmReindexStatus");

            return setupsInfo.ReindexStatus.Status == TMTuningStatus.TuningStatus.InProgress;
        }

        private bool GetRecomputingStatus()
        {
            ITMSetupInfo setupsInfo = GetSetupInfo("tmRecomputeStatus");

            return setupsInfo.RecomputeStatus.Status == TMTuningStatus.TuningStatus.InProgress;
        }

        /// <summary>
        /// The query names the "garletor.tm.tm" type, this TM's Id and a single definition, so the
        /// server returns just that part of the setup. The organization id is passed for both
        /// organization arguments. The object provider is disposed once the result has been read.
        /// </summary>
        private ITMSetupInfo GetSetupInfo(string definitionFilter)
        {
            var query = CeafManagers.QueryManager.CreateQuery();

            query.AddObjectType(CeafManagers.QueryManager.CreateCeafObjectType("garletor.tmserver.tm", QueryOptions.ReturnDefinitions));
            query.ObjectTypes["garletor.tmserver.tm"].AddObject(Id);
            query.ObjectTypes["garletor.tmserver.tm"].AddDefinition(definitionFilter);

            using (var objectProvider = ServerConnection.CreateInstanceProvider<IObjectProvider>())
            {
                var searchResult = objectProvider.GetObjectCollection(OrganizationId, OrganizationId, query);
                ITMSetupInfo setupInfo = searchResult.GetObject<ITMSetupInfo>(Id);

                return setupInfo;
            }
        }

        #endregion

        #region Constructors

        internal ServerBasedTranslationMemory()
        {
        }

        public ServerBasedTranslationMemory(CeafTranslationMemorySetup setupInfo, TranslationProviderServer translationProviderServer)
            : base(setupInfo, translationProviderServer)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Two translation memories are equal when their Uri strings compare equal, whatever their
        /// other state. Any object that does not implement IServerBasedTranslationMemory is never
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            IServerBasedTranslationMemory tm = obj as IServerBasedTranslationMemory;
            if (tm == null)
            {
                return false;
            }

            return string.Compare(tm.Uri, Uri) == 0;
        }

        public void ScheduleTmxFileImport(ImportSettings settings, string tmxFilePath, bool continueOnError, bool reportBatchResponse)
        {
        }

        public bool IsProjectTranslationMemory
        {
            get
            {
                return SetupInfo.IsProjectTranslationMemory;
            }
        }


        /// <summary>
        /// Checks the path and hands the exporter this TM and the current connection; nothing is
        /// exported here.
        /// </summary>
        public ITranslationMemoryExporter CreateAsynchronousExporter(string tmxFilePath)
        {
            if (tmxFilePath == null)
            {
                throw new ArgumentNullException("tmxFilePath");
            }

            AsynchronousTMXExporter exporter = new AsynchronousTMXExporter(this, ServerConnection, tmxFilePath);

            return exporter;
        }

        /// <summary>
        /// A null chunkSize is passed through unchanged to the importer.
        /// </summary>
        public ITranslationMemoryImporter CreateAsynchronousImporter(ImportSettings settings, int? chunkSize)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            return new AsynchronousImporter(this, ServerConnection, settings, chunkSize);
        }

        public IOrganization Organization
        {
            get
            {
                if (_organization == null)
                {
                    _organization = Garletor.Enterprise.Client.Organization.Connect(ServerConnection, SetupInfo.OrganizationId);
                }
                return _organization;
            }
        }

        public Guid OrganizationId
        {
            get
            {
                return SetupInfo.OrganizationId;
            }
        }

        public IFieldGroupTemplate FieldGroupTemplate
        {
            get
            {
                // Asked from the server on every read, using the TM's organization for both
                // organization arguments.
                return TranslationProviderServer.GetFieldGroupTemplateForTM(TranslationMemoryId, OrganizationId, OrganizationId);
            }
            // Removes all current field definitions first, so assigning null leaves the TM with no
            // fields and clears the "tmFieldGroup" link. For a template, its fields replace the
            // whole set through UpdateFields, which sets BreakTemplateLink. The link to the
            // template's Id is recorded only after that.
            set
            {
                FieldGroup.Clear();
                SetupInfo.CeafObjects.GetObject(Id);
                if (value == null)
                {
                    SetRelatedObjectData(Id, OrganizationId, "tmFieldGroup", null);
                    return;
                }

                // The template is enumerated into a list because UpdateFields takes an
                // ICollection<Field>.
                List<Field> fields = new List<Field>();

                foreach (Field group in value)
                {
                    fields.Add(group);
                }

                FieldGroup.UpdateFields(fields);

                SetRelatedObjectData(Id, OrganizationId, "tmFieldGroup", value.Id);
            }
        }

        public IServerBasedLanguageResourceGroupTemplate LanguageResourceGroupTemplate
        {
            get
            {
                return TranslationProviderServer.GetLanguageResourceGroupTemplateForTM(TranslationMemoryId, SetupInfo.OrganizationId, SetupInfo.OrganizationId);
            }
            // Starts by rewriting every existing language resource with null data, which keeps
            // each type and culture but drops its content. Only after that does it clear or set
            // the template link.
            set
            {
                List<LanguageResourceEntity> data = new List<LanguageResourceEntity>();

                foreach (ILanguageResource resource in LanguageResourceGroup.Resources)
                {
                    LanguageResourceEntity res = new LanguageResourceEntity(resource.Type, resource.Culture, null);
                    data.Add(res);
                }

                // Skips the server update when the TM currently has no language resources.
                if (data.Count > 0)
                {
                    LanguageResourceGroup.UpdateLanguageResources(data);
                }

                if (value == null)
                {
                    SetRelatedObjectData(Id, OrganizationId, "tmResourceGroup", null);
                    return;
                }

                // Example: with a source culture of en-US (LCID 1033), a template holding en-US
                // and de-DE resources gives only the en-US resource. That resource keeps its data
                // and replaces the group's resources.
                List<LanguageResourceEntity> sourceOnly = new List<LanguageResourceEntity>(value.Resources.Count);

                foreach (ILanguageResource resource in value.Resources)
                {
                    LanguageResourceEntity res = new LanguageResourceEntity(resource.Type, resource.Culture, resource.Data);
                    // Cultures are matched by LCID, not by name or object identity.
                    if (LanguageDirection.SourceCulture.LCID != res.Culture.LCID)
                    {
                        continue; // Only source language resources from templates are valid
                    }
                    sourceOnly.Add(res);
                }

                LanguageResourceGroup.UpdateLanguageResources(sourceOnly);

                SetRelatedObjectData(Id, OrganizationId, "tmResourceGroup", value.Id);
            }
        }

        /// <summary>
        /// Sends a TmRelatedObjectUpdate naming the TM, its organization and the kind of link. The
        /// setters pass a null relatedObjId when the template is set to null.
        /// </summary>
        private void SetRelatedObjectData(Guid tmId, Guid organisationId, string relatedObjConstant, Guid? relatedObjId)
        {
            TmRelatedObjectUpdate data = new TmRelatedObjectUpdate()
            {
                TmId = tmId,
                OrganisationId = organisationId,
                RelatedObjectId = relatedObjId,
                RelatedObjectConstant = relatedObjConstant,
            };

            using (var objectProvider = ServerConnection.CreateInstanceProvider<IObjectProvider>())
            {
                objectProvider.Execute("garletor.tm.setrltdobj", null, null, data);
            }
        }

        /// <summary>
        /// _lazyLanguageResourceGroup is inherited; this override makes the group a
        /// ServerBasedLanguageResourceGroup tied to this TM.
        /// </summary>
        public override ILanguageResourceGroup LanguageResourceGroup
        {
            get
            {
                if (_lazyLanguageResourceGroup == null)
                {
                    _lazyLanguageResourceGroup = new ServerBasedLanguageResourceGroup(this);
                }
                return _lazyLanguageResourceGroup;
            }
        }

        /// <summary>
        /// The first read contacts the server; later reads return the cached value until
        /// RefreshStatusInfo is called.
        /// </summary>
        public override ProviderStatusInfo StatusInfo
        {
            get
            {
                if (_statusInfo == null)
                {
                    RefreshStatusInfo();
                }
                return _statusInfo;
            }
        }

        public override void RefreshStatusInfo()
        {
            _statusInfo = GetStatusInfo();
        }

        /// <summary>
        /// When not logged on, returns a failed status without contacting the server. Otherwise, a
        /// successful RefreshSetup means the TM still exists on the server. Any exception is turned
        /// into a failed status carrying its message, so errors never leave this method.
        /// </summary>
        private ProviderStatusInfo GetStatusInfo()
        {
            if (!ServerConnection.IsLoggedOn)
            {
                return new ProviderStatusInfo(false, "Not logged in.");
            }

            try
            {
                // we should check the TM object existence within the server, try to retrive it 
                RefreshSetup();

                return new ProviderStatusInfo(true, "OK");
            }
            catch (Exception ex)
            {
                return new ProviderStatusInfo(false, ex.Message);
            }
        }

        /// <summary>
        /// Sends the full SetupInfo to the server's delete command. The cached organization,
        /// container and status fields are left as they are.
        /// </summary>
        public override void Delete()
        {
            using (var objectProvider = ServerConnection.CreateInstanceProvider<IObjectProvider>())
            {
                objectProvider.Execute("garletor.tm.deletetm", null, null, SetupInfo);
            }
        }

        public ITranslationMemoryContainer Container
        {
            get
            {
                if (_container == null)
                {
                    _container = new TranslationMemoryContainer(SetupInfo.TMContainer, TranslationProviderServer);
                }
                return _container;
            }
        }

        /// <summary>
        /// Only asks the server to start the job and returns at once; IsRecomputing reads the
        /// recompute status the server reports.
        /// </summary>
        public void AsyncRecomputeStatistics()
        {
            using (var objectProvider = ServerConnection.CreateInstanceProvider<IObjectProvider>())
            {
                objectProvider.Execute("garletor.tm.asyncrecomputestatistics", null, null, this.TmToken);
            }
        }

        /// <summary>
        /// Runs the "garletor.tm.asyncreindextm" command with this TM's token and does not wait for
        /// it to finish; IsReindexing reads the reindex status.
        /// </summary>
        public void AsyncReindexStatistics()
        {
            using (var objectProvider = ServerConnection.CreateInstanceProvider<IObjectProvider>())
            {
                objectProvider.Execute("garletor.tm.asyncreindextm", null, null, this.TmToken);
            }
        }
   #endregion
    }
}
