/*
 * Wraps one server-hosted TM container record, an ITMContainerInfo read back as Entity, and turns
 * client calls into named queries on an IObjectProvider. The creation overloads all end in one
 * method: it validates input, builds a CeafTranslationMemorySetup from the container's ids and the
 * TM setup, resolves both culture names to language ids, and sends the result. Lookups build an
 * ObjectQueryFilter scoped to the entity's organization and wrap each returned setup as a
 * ServerBasedTranslationMemory. The update methods write into the local container info first and
 * only then send it, so a failed send still leaves the local changes in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.LanguagePlatform.Core.Tokenization.Proxies;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Api.ObjectModel;
using Garletor.TMServer.Entities;
using BelroTec.Globalization;

namespace Garletor.TMServer.Client.ServerBased
{
    /// <summary>
    /// Client-side view of one TM container: it creates, lists and finds TMs in it and pushes edits
    /// to its own record. Every server call opens a connection through Connect and disposes it when
    /// the query returns.
    /// </summary>
    public class TranslationMemoryContainer :
        TranslationEntity<ITMContainerInfo>, ITranslationMemoryContainer, ISecurityEntity, INamedEntity
    {
        internal TranslationMemoryContainer()
        {
        }

        /// <summary>
        /// Both arguments go to the base. ContainerInfo reads back the base's Entity, so the ids
        /// used by every query below come from this record.
        /// </summary>
        public TranslationMemoryContainer(ITMContainerInfo containerInfo, TranslationProviderServer translationMemoryServer) :
            base(containerInfo, translationMemoryServer)
        {
        }

        #region Properties

        /// <summary>
        /// Entity typed as the container record. Creation takes the host and container ids from it,
        /// and updates write into this same object before sending it.
        /// </summary>
        internal ITMContainerInfo ContainerInfo
        {
            get { return Entity; }
        }

        #endregion

        #region CreateServerBasedTranslationMemory

        /// <summary>
        /// Turns a culture name such as the source or target of a language pair into the Guid the
        /// create request needs. An empty string is rejected with ArgumentNullException just as
        /// null is.
        /// </summary>
        private Guid _resolveCeafLanguageId(string isoAbbreviation)
        {
            if (String.IsNullOrEmpty(isoAbbreviation))
            {
                throw new ArgumentNullException("isoAbbreviation");
            }

            // Could do a remote call to the service to access CEAF language definition, but that would
            // be too slow (especially when TranslationMemAccess.Connect() is called on the server).
            // We could also make local CeafLanguageDefinitions dictionary and maintain synchronization
            // etc, but that is less robust, the CeafLanguageDefinitions in CEAF can always change a bit later
            Guid? result = CeafLanguageIdCache.ToCeafLanguageId(ServerConnection, isoAbbreviation);
            // A null from the cache means the name has no known id; this throws, so creation stops
            // before any server call is made.
            if (!result.HasValue)
            {
                throw new InvalidOperationException(String.Format("Could not resolve CEAF language ID for ISO code {0}", isoAbbreviation));
            }

            return result.Value;
        }

        /// <summary>
        /// Shortcut for a plain TM: no field group or language resource template (Guid.Empty for
        /// both) and not limited to a single project. It forwards to the eight-argument overload.
        /// </summary>
        public IServerBasedTranslationMemory CreateServerBasedTranslationMemory(Guid organizationId,
                                                                                string name,
                                                                                string description,
                                                                                Language sourceLanguage,
                                                                                Language targetLanguage)
        {
            // These empty ids are copied unchanged into the setup's template id fields by the
            // final overload.
            Guid fieldGroupTemplateId = Guid.Empty;
            Guid languageResourceGroupTemplateId = Guid.Empty;
            bool isProjectTranslationMemory = false;
            IServerBasedTranslationMemory tm = CreateServerBasedTranslationMemory(organizationId,
                                                                                  name,
                                                                                  description,
                                                                                  sourceLanguage,
                                                                                  targetLanguage,
                                                                                  fieldGroupTemplateId,
                                                                                  languageResourceGroupTemplateId,
                                                                                  isProjectTranslationMemory);
            return tm;
        }

        /// <summary>
        /// Same defaults as the overload above, but for a caller that already has a complete
        /// TranslationMemorySetup.
        /// </summary>
        public IServerBasedTranslationMemory CreateServerBasedTranslationMemory(Guid organizationId, TranslationMemorySetup translationMemorySetup)
        {
            Guid fieldGroupTemplateId = Guid.Empty;
            Guid languageResourceGroupTemplateId = Guid.Empty;
            bool isProjectTranslationMemory = false;
            IServerBasedTranslationMemory tm = CreateServerBasedTranslationMemory(organizationId,
                                                                                  translationMemorySetup,
                                                                                  fieldGroupTemplateId,
                                                                                  languageResourceGroupTemplateId,
                                                                                  isProjectTranslationMemory);
            return tm;
        }

        /// <summary>
        /// Create a new TM in server hosted TM database container
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="sourceLanguage"></param>
        /// <param name="targetLanguage"></param>
        /// <param name="fieldGroupTemplateId"></param>
        /// <param name="languageResourceGroupTemplateId"></param>
        /// <param name="isProjectTranslationMemory">
        /// Is this a TM that is meant to be used only for a single project ? If TM is used for a single project only, then its
        /// langauge resources and locking keys do not need to be recyled.
        /// </param>
        public IServerBasedTranslationMemory CreateServerBasedTranslationMemory(Guid organizationId,
                                                                                string name,
                                                                                string description,
                                                                                Language sourceLanguage,
                                                                                Language targetLanguage,
                                                                                Guid fieldGroupTemplateId,
                                                                                Guid languageResourceGroupTemplateId,
                                                                                bool isProjectTranslationMemory)
        {
            // An empty organization id is rejected with ArgumentException, not
            // ArgumentNullException as for the other arguments.
            if (organizationId == Guid.Empty)
            {
                throw new ArgumentException("organizationId");
            }

            // A null or empty name fails here. The description is not checked and may be null,
            // since it is copied as is.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (sourceLanguage == null)
            {
                throw new ArgumentNullException("sourceLanguage");
            }

            if (targetLanguage == null)
            {
                throw new ArgumentNullException("targetLanguage");
            }

            TranslationMemorySetup ts = new TranslationMemorySetup();
            ts.Name = name;
            ts.Description = description;
            // The pair is built from each Language's CultureInfo. The final overload later reads
            // its SourceCultureName and TargetCultureName to resolve the language ids.
            ts.LanguageDirection = new LanguagePlatform.Core.LanguagePair(sourceLanguage.CultureInfo,
                                                                          targetLanguage.CultureInfo);

            // All validation of the setup and the actual server request happen in the overload
            // below.
            return CreateServerBasedTranslationMemory(organizationId,
                                                      ts,
                                                      fieldGroupTemplateId,
                                                      languageResourceGroupTemplateId,
                                                      isProjectTranslationMemory);
        }

        /// <summary>
        /// Create new TM in server hosted TM database container
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="translationMemorySetup"></param>
        /// <param name="fieldGroupTemplateId"></param>
        /// <param name="languageResourceGroupTemplateId"></param>
        /// <param name="isProjectTranslationMemory">
        /// Is this a TM that is meant to be used only for a single project ? If TM is used for a single project only, then its
        /// langauge resources and locking keys do not need to be recyled.
        /// </param>
        public IServerBasedTranslationMemory CreateServerBasedTranslationMemory(Guid organizationId,
                                                                          TranslationMemorySetup translationMemorySetup,
                                                                          Guid fieldGroupTemplateId,
                                                                          Guid languageResourceGroupTemplateId,
                                                                          bool isProjectTranslationMemory)
        {
            if (organizationId == Guid.Empty)
            {
                throw new ArgumentException("organizationId");
            }

            if (translationMemorySetup == null)
            {
                throw new ArgumentNullException("translationMemorySetup");
            }

            // This request object carries everything the server needs to create the TM: the
            // container record, organization, ids, languages, templates and the project flag.
            CeafTranslationMemorySetup ceafMemorySetup = new CeafTranslationMemorySetup();

            // The container record itself travels with the request, in addition to its ids set
            // just below.
            ceafMemorySetup.CeafObjects.Add(ContainerInfo);

            ceafMemorySetup.OrganizationId = organizationId;
            // The host id is the container's parent guid and the container id is its own unique
            // id. Both come from the record this instance wraps.
            ceafMemorySetup.ContainerHostId = ContainerInfo.ParentGuid;
            ceafMemorySetup.ContainerId = ContainerInfo.UniqueId;
            ceafMemorySetup.TranslationMemorySetup = translationMemorySetup;
            ceafMemorySetup.IsProjectTranslationMemory = isProjectTranslationMemory;

            // Source is resolved before target. If either culture name cannot be resolved, an
            // exception is thrown and nothing is sent.
            ceafMemorySetup.SourceLanguageId = _resolveCeafLanguageId(translationMemorySetup.LanguageDirection.SourceCultureName);
            ceafMemorySetup.TargetLanguageId = _resolveCeafLanguageId(translationMemorySetup.LanguageDirection.TargetCultureName);

            ceafMemorySetup.FieldGroupTemplateId = fieldGroupTemplateId;
            ceafMemorySetup.LanguageResourceTemplateId = languageResourceGroupTemplateId;

            // A setup that arrives without a resource id is given a new Guid, so the TM has an id
            // before it reaches the server. A non-empty id is kept as given.
            if (ceafMemorySetup.TranslationMemorySetup.ResourceId.Guid == Guid.Empty)
            {
                ceafMemorySetup.TranslationMemorySetup.ResourceId.Guid = Guid.NewGuid();
            }

            System.ServiceModel.Channels.Message tmCreateResponseMessage = null;
            // The connection exists only for this one query and is disposed as soon as the reply
            // message is returned.
            using (var connection = Connect<IObjectProvider>())
            {
                tmCreateResponseMessage = connection.Query("garletor.tm.createtm", null, null, ceafMemorySetup);
            }

            // The TM object is built from the setup the server sends back, not from the one sent,
            // so values the server sets are the ones the caller sees.
            var tmSetup = tmCreateResponseMessage.GetBody<CeafTranslationMemorySetup>();
            return new ServerBasedTranslationMemory(tmSetup, TranslationProviderServer);
        }

        #endregion

        #region ITranslationMemoryContainer Members

        public void Delete()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Get existing TMs. Note that target ID filters are not yet supported
        /// </summary>
        public ReadOnlyCollection<IServerBasedTranslationMemory> GetTranslationMemories(TranslationMemoryStatus statusFilter)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Lists the TMs of this container. The filter pairs the entity's organization with this
        /// container's unique id as the object id.
        /// </summary>
        public ReadOnlyCollection<IServerBasedTranslationMemory> GetTranslationMemories()
        {
            ObjectQueryFilter filter = new ObjectQueryFilter();
            filter.ByOrganizationId = Entity.OrganizationGuid;
            filter.ByObjectId = ContainerInfo.UniqueId;
            System.ServiceModel.Channels.Message tmsResponseMessage = null;
            using (var connection = Connect<IObjectProvider>())
            {
                tmsResponseMessage = connection.Query("garletor.tm.sgetbycontainer", null, null, filter);
            }

            // Each returned setup is wrapped with the same provider server. An empty list gives an
            // empty read-only collection.
            List<CeafTranslationMemorySetup> ceafTmSetupList = tmsResponseMessage.GetBody<List<CeafTranslationMemorySetup>>();
            List<IServerBasedTranslationMemory> translationMemoryList = new List<IServerBasedTranslationMemory>();
            foreach (CeafTranslationMemorySetup ceafTmSetup in ceafTmSetupList)
            {
                translationMemoryList.Add(new ServerBasedTranslationMemory(ceafTmSetup, TranslationProviderServer));
            }

            return new ReadOnlyCollection<IServerBasedTranslationMemory>(translationMemoryList);
        }

        /// <summary>
        /// Name lookup. The filter carries the entity's organization and the name as its only
        /// string filter, but not this container's id.
        /// </summary>
        public ReadOnlyCollection<IServerBasedTranslationMemory> GetTranslationMemories(String nameFilter)
        {
            if (String.IsNullOrEmpty(nameFilter))
            {
                throw new ArgumentNullException("nameFilter");
            }

            ObjectQueryFilter filter = new ObjectQueryFilter();
            filter.ByOrganizationId = Entity.OrganizationGuid;
            filter.StringFilters = new[] { nameFilter };
            System.ServiceModel.Channels.Message tmsResponseMessage = null;
            using (var connection = Connect<IObjectProvider>())
            {
                tmsResponseMessage = connection.Query("garletor.tm.sgetbyname", null, null, filter);
            }

            List<CeafTranslationMemorySetup> ceafTmSetupList = tmsResponseMessage.GetBody<List<CeafTranslationMemorySetup>>();
            List<IServerBasedTranslationMemory> translationMemoryList = new List<IServerBasedTranslationMemory>();
            foreach (CeafTranslationMemorySetup ceafTmSetup in ceafTmSetupList)
            {
                translationMemoryList.Add(new ServerBasedTranslationMemory(ceafTmSetup, TranslationProviderServer));
            }

            return new ReadOnlyCollection<IServerBasedTranslationMemory>(translationMemoryList);
        }

        /// <summary>
        /// Fetches one TM by its id within the entity's organization, using the filter's object id
        /// for the TM rather than for the container.
        /// </summary>
        public IServerBasedTranslationMemory GetTranslationMemory(Guid translationMemoryId)
        {
            ObjectQueryFilter filter = new ObjectQueryFilter();
            filter.ByOrganizationId = Entity.OrganizationGuid;
            filter.ByObjectId = translationMemoryId;
            System.ServiceModel.Channels.Message tmsResponseMessage = null;
            using (var connection = Connect<IObjectProvider>())
            {
                tmsResponseMessage = connection.Query("garletor.tm.sgetbyid", null, null, filter);
            }

            List<CeafTranslationMemorySetup> ceafTmSetupList = tmsResponseMessage.GetBody<List<CeafTranslationMemorySetup>>();
            // Exactly one match is required. Zero or several matches throw
            // InvalidOperationException with the TM id and the container id in the message.
            if (ceafTmSetupList.Count != 1)
            {
                throw new InvalidOperationException(String.Format("Could not find TM with ID {0} in container {1}", filter.ByObjectId, ContainerInfo.UniqueId));
            }

            return new ServerBasedTranslationMemory(ceafTmSetupList[0], TranslationProviderServer);
        }

        /// <summary>
        /// Only null is rejected here. An empty name passes this check, but then the name-based
        /// GetTranslationMemories throws ArgumentNullException.
        /// </summary>
        public IServerBasedTranslationMemory GetTranslationMemory(String translationMemoryName)
        {
            if (null == translationMemoryName)
            {
                throw new ArgumentNullException("translationMemoryName");
            }

            ReadOnlyCollection<IServerBasedTranslationMemory> collectionTMs = GetTranslationMemories(translationMemoryName);

			// Unlike the lookup by id, which throws, this returns null when there are no matches
			// or when several TMs match the name.
			if (collectionTMs.Count != 1)
				return null;

			return collectionTMs[0];
        }

        /// <summary>
        /// The container's name as exposed here is the DatabaseName of its record.
        /// </summary>
        public string ContainerName
        {
            get 
            {
                return ContainerInfo.DatabaseName;
            }
        }
        
        public string Status
        {
            get 
            {
                return ContainerInfo.Status;
            }
        }

        public string StatusMessage
        {
            get
            {
                return ContainerInfo.StatusMessage;
            }
        }

        #region Update Methods

        /// <summary>
        /// Checks the name before changing anything. It then writes status, status message and the
        /// database user name and password properties into the local record, and leaves the send to
        /// the two-argument Update.
        /// </summary>
        public void Update(String name, String description, String containerName,
                           String status, String statusMessage, String userName, String password)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            this.ContainerInfo.Status = status;
            this.ContainerInfo.StatusMessage = statusMessage;
            this.ContainerInfo.SetProperty("DatabaseUsername", userName);
            this.ContainerInfo.SetProperty("DatabasePassword", password);

            // This call checks the name again, sets name and description, and sends the whole
            // record, including the values set above.
            this.Update(name, description);
        }

        /// <summary>
        /// Overwrites name and description on the local record, then sends that record to the
        /// server. A failed send does not undo the local change.
        /// </summary>
        public void Update(String name, String description)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            this.ContainerInfo.Name = name;
            this.ContainerInfo.Description = description;

            // The collection holds only this container's record, which is what gets sent.
            ICeafObjectCollection objectCollection = GenericObjectModelManager.CreateCeafObjectCollection();
            objectCollection.Add(ContainerInfo);

            using (var connection = Connect<IObjectProvider>())
            {
                connection.Execute("garletor.tm.updatecontainer",
                                   null, null, objectCollection as IXmlSerializable);
            }
        }

        #endregion

        #endregion
    }
}
