using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;
using BelroTec.Globalization;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Connection;
using static Garletor.Enterprise.Api.Factories.CeafManagers;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Api.ObjectModel;
using Garletor.TMServer.Entities;

namespace Garletor.TMServer.Client.ServerBased
{
	//Provides a connection to a Server Based TM Provider
	public class TranslationProviderServer : TranslationClientBase, ITranslationProviderServer
	{
		/// <summary>
		/// Shared by every query in this class that passes it; changing it changes what all of
		/// those reads return.
		/// </summary>
		internal static readonly QueryOptions DefaultQueryOptions = QueryOptions.RetrieveForeignIds;

		// Needed by spring in some usage scenarios
		internal TranslationProviderServer()
		{
		}

		/// <summary>
		/// A null connection is rejected here. The internal parameterless constructor leaves
		/// ServerConnection unset, so members that use it need it assigned before they are called.
		/// </summary>
		public TranslationProviderServer(IServerConnection serverConnection)
		{
			if (null == serverConnection)
				throw new ArgumentNullException("serverConnection");

            ServerConnection = serverConnection;
		}
        #region Server support

        /// <summary>
        /// Create a <see cref="ITranslationProviderCascade"/> on the TM Server.
        /// </summary>
        /// <param name="name">Name of the cascade</param>
        /// <param name="description">Description of the cascade</param>
        /// <param name="surceLanguage">Language of the source content</param>
        /// <param name="targetLanguage">Language of the target content</param>
        /// <param name="entries">The TM's and TM Group's to include</param>
        /// <returns></returns>
        public ITranslationProviderCascade CreateTranslationProviderCascade(string name, string description, Language surceLanguage, Language targetLanguage, TranslationProviderCascadeEntry[] entries)
        {
            // Cascades are not supported; this always throws.
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Creates a <see cref="DatabaseServer"/> Container Host in the default organization
        /// </summary>
        /// <param name="name">name of the DatabaseServer</param>
        /// <param name="description">description of the DatabaseServer</param>
        /// <param name="databaseServerName">name of the server the database will reside on</param>
        /// <param name="provider">SQL provider to use (eg System.Data.SqlClient)</param>
        /// <returns>A <see cref="DatabaseServer"/> instance - if the provider does not support multiple database server connections the returned instance will be null.</returns>
        public IDatabaseServer CreateDatabaseServer(string name, string description, string databaseServerName, string provider)
        {
            return CreateDatabaseServer(DefaultOrganization, name, description, databaseServerName, provider);
        }

        /// <summary>
        /// Creates a <see cref="DatabaseServer"/> Container Host
        /// </summary>
        /// <param name="organizationId">id of the organization to create the DatabaseServer in</param>
        /// <param name="name">name of the DatabaseServer</param>
        /// <param name="description">description of the DatabaseServer</param>
        /// <param name="databaseServerName">name of the server the database will reside on</param>
        /// <param name="provider">SQL provider to use (eg System.Data.SqlClient)</param>
        /// <returns>A <see cref="DatabaseServer"/> instance - if the provider does not support multiple database server connections the returned instance will be null.</returns>
        public IDatabaseServer CreateDatabaseServer(Guid organizationId, string name, string description, string databaseServerName, string provider)
        {
            // Empty strings are rejected in the same way as null for all three required arguments.
            // Description may be null or empty.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            
            if (string.IsNullOrEmpty(databaseServerName))
            {
                throw new ArgumentNullException("connectionStringPart");
            }
            
            if (string.IsNullOrEmpty(provider))
            {
                throw new ArgumentNullException("provider");
            }

            ICeafObjectCollection objectCollection = GenericObjectModelManager.CreateCeafObjectCollection();
            ITMContainerHostInfo info = objectCollection.CreateObject<ITMContainerHostInfo>("garletor.tmserver.tmdb");
            // The organization is used as the parent as well, so the new host sits directly under
            // the organization.
            info.OrganizationGuid = organizationId;
            info.ParentGuid = organizationId;
            // A fresh id is generated on the client for each call, so calling twice with the same
            // name registers two separate entries.
            info.UniqueId = Guid.NewGuid();
            info.Name = name;
            info.Description = description;
            info.ServerName = databaseServerName;
            info.Provider = provider;
            using (IObjectProvider provider1 = Connect<IObjectProvider>())
            {
                // Registration goes through the "garletor.tm.registerdbsrv" command with the collection
                // holding the new info, not through Save.
                provider1.Execute("garletor.tm.registerdbsrv", null, null, objectCollection);
            }
            // The returned instance wraps the locally built info, not a copy read back from the
            // server.
            return new DatabaseServer(info, this);
        }

        /// <summary>
        /// Retrieves the <see cref="DatabaseServer"/> instance with the passed id in the default organization
        /// </summary>
        /// <param name="databaseServerId">id of the DatabaseServer to retrieve</param>
        /// <returns>The DatabaseServer instance with the passed id</returns>
        public IDatabaseServer GetDatabaseServer(Guid databaseServerId)
        {
            return GetDatabaseServer(databaseServerId, DefaultOrganization, DefaultOrganization);
        }

        /// <summary>
        /// Retrieves the <see cref="DatabaseServer"/> instance with the specified organization
        /// </summary>
        /// <param name="databaseServerId">id of the DatabaseServer to retrieve</param>
        /// <param name="org">OrganizationId the DataabaseServer resides in</param>
        /// <param name="parent">ParentId the DatabaseServer resides in</param>
        /// <returns>The DatabaseServer instance with the passed id</returns>
        public IDatabaseServer GetDatabaseServer(Guid databaseServerId, Guid org, Guid parent)
        {
            IDatabaseServer returnValue = null;
            ICeafObjectCollection dbServerCollection = null;
            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                dbServerCollection = provider.GetObjectCollection(org, parent,
                                                                  GenericQueryManager.
                                                                      CreateQuery(SearchScope.TypePersistent,
                                                                                  DefaultQueryOptions,
                                                                                  "garletor.tmserver.tmdb",
                                                                                  null, new Guid[] { databaseServerId }));
            }
            // A null collection gives a null result. A collection that lacks the id is still
            // passed to the DatabaseServer constructor.
            if (null != dbServerCollection){
                returnValue = new DatabaseServer(dbServerCollection.GetObject<ITMContainerHostInfo>(databaseServerId), this);
            }
            return returnValue;
        }

        /// <summary>
        /// Retrieves all <see cref="DatabaseServer"/> instances registered with the Server in the specified organization.
        /// </summary>
        /// <returns>All DatabaseServer instances registered with the Server in the specified organization.</returns>
        public ReadOnlyCollection<IDatabaseServer> GetDatabaseServers(Guid organization)
        {
            List<IDatabaseServer> resultList = new List<IDatabaseServer>();

            ICeafObjectCollection dbServerCollection = null;
            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                dbServerCollection = provider.GetObjectCollection(organization, organization, GenericQueryManager.CreateQuery(SearchScope.TypePersistent, DefaultQueryOptions, "garletor.tmserver.tmdb"));
            }
            if (null != dbServerCollection)
            {
                // Only objects of type "garletor.tmserver.tmdb" are enumerated. An empty or null
                // collection gives an empty list, never null.
                IEnumerator<ITMContainerHostInfo> e =
                    dbServerCollection.GetEnumerator<ITMContainerHostInfo>("garletor.tmserver.tmdb");
                while (e.MoveNext())
                {
                    resultList.Add(new DatabaseServer(e.Current, this));
                }
            }
            return new ReadOnlyCollection<IDatabaseServer>(resultList);
        }
        #endregion

        #region Container Support
        /// <summary>
        /// Retrieves the TranslationMemoryContainer instance with the passed id in the default organization
        /// </summary>
        /// <param name="containerId">id of the TranslationMemoryContainer to retrieve</param>
        /// <returns>The TranslationMemoryContainer instance with the passed id</returns>
        [Obsolete("This method has been deprecated in favour of GetContainer(Guid, Guid, Guid)")]
        public ITranslationMemoryContainer GetContainer(Guid containerId)
        {
            return GetContainer(containerId, DefaultOrganization, DefaultOrganization);
        }

        public ITranslationMemoryContainer GetContainer(Guid containerId, Guid orgId, Guid parentId)
        {
            ITranslationMemoryContainer returnValue = null;
            ICeafObjectCollection containerCollection = null;
            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                containerCollection = provider.GetObjectCollection(orgId, parentId,
                    GenericQueryManager.CreateQuery(SearchScope.TypePersistent,
                                                    DefaultQueryOptions,
                                                    "garletor.tmserver.tmct",
                                                    null, new Guid[] { containerId }));
            }
            // As with database servers, only a null collection produces a null return.
            if (null != containerCollection)
            {
                returnValue = new TranslationMemoryContainer(containerCollection.GetObject<ITMContainerInfo>(containerId), this);
            }
            return returnValue;
        }

        /// <summary>
        /// Retrieves all the TranslationMemoryContainer instances in the specified organization
        /// </summary>
        /// <returns>All the TranslationMemoryContainer instances in the specified organization</returns>
        public ReadOnlyCollection<ITranslationMemoryContainer> GetContainers(Guid organizationId, TranslationMemoryStatus statusFilter)
        {
            List<ITranslationMemoryContainer> resultList = new List<ITranslationMemoryContainer>();
            ICeafObjectCollection containerCollection = null;
            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                containerCollection =
                    provider.GetObjectCollection(organizationId, organizationId, GenericQueryManager.CreateQuery(SearchScope.TypePersistent, DefaultQueryOptions, "garletor.tmserver.tmct"));
            }
            if (null != containerCollection)
            {
                // A null collection gives an empty read-only list. The statusFilter argument plays
                // no part in this query.
                IEnumerator<ITMContainerInfo> e =
                    containerCollection.GetEnumerator<ITMContainerInfo>(
                        "garletor.tmserver.tmct");
                while (e.MoveNext())
                {
                    resultList.Add(new TranslationMemoryContainer(e.Current, this));
                }
            }
            return new ReadOnlyCollection<ITranslationMemoryContainer>(resultList);
        }

        /// <summary>
        /// Retrieves all the TranslationMemoryContainer instances in the specified organization
        /// </summary>
        /// <returns>All the TranslationMemoryContainer instances in the specified organization</returns>
        public ReadOnlyCollection<ITranslationMemoryContainer> GetContainers(Guid organization)
        {
            // Unknown is passed as the status, and GetContainers does not use that argument in its
            // query.
            return GetContainers(organization, TranslationMemoryStatus.Unknown);
        }
        #endregion 
        #region ServerBasedTranslationMemory Functions

		///<inheritdoc />
	    public IServerBasedTranslationMemory GetTranslationMemory(Guid translationMemoryId)
		{
            return GetTranslationMemory(translationMemoryId, DefaultOrganization);
		}

        /// <summary>
        /// Retrieves the <see cref="IServerBasedTranslationMemory"/> instance with the specified organization
        /// </summary>
        /// <param name="translationMemoryId">id of the IServerBasedTranslationMemory to retrieve</param>
        /// <param name="orgId">OrganizationId the container resides in</param>
        /// <returns>The ServerBasedTranslationMemory instance with the passed id </returns>
        public IServerBasedTranslationMemory GetTranslationMemory(Guid translationMemoryId, Guid orgId)
        {
            var query = new ObjectQueryFilter { ByOrganizationId = orgId, ByObjectId = translationMemoryId };

		    Message returnValue;

            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                returnValue = provider.Query("garletor.tm.sgetbyid", null, null, query);
            }

		    // The reply body is read after the provider has been disposed, so the whole result has
		    // to be held in the returned Message.
		    List<CeafTranslationMemorySetup> tmSetup = returnValue.GetBody<List<CeafTranslationMemorySetup>>();

		    // Zero matches and more than one match are both treated as "not found", so callers get
		    // an exception rather than null.
		    if (tmSetup.Count != 1)
            throw new InvalidOperationException(string.Format("Could not find TM with ID {0}", query.ByObjectId));

		    return new ServerBasedTranslationMemory(tmSetup[0], this);
        }


        /// <summary>
        /// Retrieves the TranslationMemory instance with the specified organization. If the server connection is logged on
        /// it is retrieved from the server; if that is not possible, an instance is made "in place"
        /// </summary>
        /// <param name="translationMemoryId">id of the TM to retrieve</param>
        /// <param name="name">name the tm</param>
        /// <param name="organizationId">parentId the TM resides in</param>
        /// <returns>The TranslationMemory instance with the passed id</returns>
        public IServerBasedTranslationMemory GetTranslationMemory(Guid translationMemoryId, string name, Guid organizationId)
        {
            // When logged on, the server lookup is tried first, and any exception from it is
            // swallowed so that the in-place instance below is built instead. The server lookup
            // uses organizationId.
            if (ServerConnection.IsLoggedOn)
            {
                try
                {
                    // This overload ignores name. The id is looked up in organizationId.
                    return GetTranslationMemory(translationMemoryId, organizationId);
                }
                catch
                {
                }
            }
            // The in-place instance carries only the id, the name and the organization. The token
            // is built with 0 as its first argument and the TM id as its Guid, so nothing else is
            // read from the server here.
            CeafTranslationMemorySetup info = new CeafTranslationMemorySetup();
            info.TranslationMemorySetup = new TranslationMemorySetup();
            info.TranslationMemorySetup.ResourceId = new PersistentObjectToken(0, translationMemoryId);
            info.TranslationMemorySetup.Name = name;
            info.OrganizationId = organizationId;
            return new ServerBasedTranslationMemory(info, this);
        }

		///<inheritdoc />
		public ReadOnlyCollection<IServerBasedTranslationMemory> GetTranslationMemories(Guid organization)
		{
		    // The filter is set by organization only, so every TM setup the server returns for
		    // that organization is wrapped.
		    ObjectQueryFilter query = new ObjectQueryFilter { ByOrganizationId = organization };

		    Message returnValue;

            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                returnValue = provider.Query("garletor.tm.sgetbyorg", null, null, query);
            }

		    List<CeafTranslationMemorySetup> tmInfos = returnValue.GetBody<List<CeafTranslationMemorySetup>>();

		    List<IServerBasedTranslationMemory> tmList = new List<IServerBasedTranslationMemory>();

		    // An empty reply body gives an empty list. The order of the list follows the order in
		    // the reply.
		    foreach (CeafTranslationMemorySetup tmSetup in tmInfos)
		    {
		        tmList.Add(new ServerBasedTranslationMemory(tmSetup, this));
		    }

            return new ReadOnlyCollection<IServerBasedTranslationMemory>(tmList);
        }

        /// <summary>
        /// Retrieves a <see cref="ITranslationProviderCascade"/> on the server.
        /// </summary>
        /// <param name="cascadeId">The ID of the cascade to retrieve</param>
        /// <returns>The requested <see cref="ITranslationProviderCascade"/></returns>
        public ITranslationProviderCascade GetTranslationProviderCascade(Guid cascadeId)
        {
            // Cascades are not supported; this always throws.
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Retrieves the list of <see cref="ITranslationProviderCascade"/>s on the server.
        /// </summary>
        /// <returns>The requested <see cref="ITranslationProviderCascade"/></returns>
        public ReadOnlyCollection<ITranslationProviderCascade> GetTranslationProviderCascades(Guid organization)
        {
            // Cascades are not supported; this always throws.
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
        #region FieldGroupTemplate functions
        /// <summary>
        /// Creates a <see cref="FieldGroupTemplate"/> with the specified name for the specified organization.
        /// </summary>
        /// <param name="name">The name that will be given to the <see cref="FieldGroupTemplate"/>.</param>
        /// <param name="description">The description that will be given to the <see cref="FieldGroupTemplate"/>.</param>
        /// <param name="organizationId">The organization in which the instance to create will reside</param>
        /// <returns>A reference to the new <see cref="FieldGroupTemplate"/> instance.</returns>
        public IFieldGroupTemplate CreateFieldGroupTemplate(string name, string description, Guid organizationId)
        {
            // An empty FieldDefinitions is passed rather than null, so the indexing step in the
            // full overload still runs, on an empty set.
            return CreateFieldGroupTemplate(name, description, organizationId, new FieldDefinitions());
        }

        /// <summary>
        /// Creates a <see cref="FieldGroupTemplate"/> with the specified name for the specified organization.
        /// </summary>
        /// <param name="name">The name that will be given to the <see cref="FieldGroupTemplate"/>.</param>
        /// <param name="description">The description that will be given to the <see cref="FieldGroupTemplate"/>.</param>
        /// <param name="organizationId">The organization in which the instance to create will reside</param>
        /// <param name="fieldDefinitions">The <see cref="FieldDefinition"/>s to set for the new <see cref="FieldGroupTemplate"/>.</param>
        /// <returns>A reference to the new <see cref="FieldGroupTemplate"/> instance.</returns>
        public IFieldGroupTemplate CreateFieldGroupTemplate(string name, string description, Guid organizationId, FieldDefinitions fieldDefinitions)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            // Guid.Empty is rejected because the organization is used as both parent and
            // organization of the new object.
            if (organizationId == Guid.Empty)
                throw new ArgumentNullException("organizationId");

            ICeafObjectCollection collection = ObjectModelManager.CreateCeafObjectCollection();
            // The object is created inside the collection, so saving the collection below is what
            // persists it. Setting properties after Save would not reach the server.
            var fieldGroupInfo = collection.CreateObject<ITMFieldGroupTemplate>("garletor.tmserver.tmfgt", organizationId, organizationId);

            fieldGroupInfo.ParentGuid = organizationId;
            fieldGroupInfo.OrganizationGuid = organizationId;
            fieldGroupInfo.Name = name;
            fieldGroupInfo.Description = description;

            if (fieldDefinitions != null)
            {
                // Fields are indexed before being attached to the template info, so the saved
                // definitions carry whatever IndexFields sets on them. A null fieldDefinitions
                // skips both steps and saves the template without definitions.
                ServerBasedFieldGroupTemplate.IndexFields(fieldDefinitions);
                fieldGroupInfo.FieldDefinitions = fieldDefinitions;
            }
            using (var provider = Connect<IObjectProvider>())
            {
                provider.Save(collection);
            }
            return new ServerBasedFieldGroupTemplate(fieldGroupInfo, this);
        }

        /// <summary>
        /// Creates a <see cref="ServerBasedLanguageResourceGroupTemplate"/> with the specified name for the specified organization.
        /// </summary>
        /// <param name="name">The name that will be given to the <see cref="ServerBasedLanguageResourceGroupTemplate"/>.</param>
        /// <param name="description">The description that will be given to the <see cref="ServerBasedLanguageResourceGroupTemplate"/>.</param>
        /// <param name="organizationId">The organization in which the instance to create will reside</param>
        /// <returns>A reference to the new <see cref="ServerBasedLanguageResourceGroupTemplate"/> instance.</returns>
        public IServerBasedLanguageResourceGroupTemplate CreateLanguageResourceGroupTemplate(string name, string description, Guid organizationId)
        {
            // Passing null is allowed; the full overload then saves an empty resource collection.
            return CreateLanguageResourceGroupTemplate(name, description, organizationId, null);
        }

        /// <summary>
        /// Creates a <see cref="ServerBasedLanguageResourceGroupTemplate"/> with the specified name for the specified organization.
        /// </summary>
        /// <param name="name">The name that will be given to the <see cref="ServerBasedLanguageResourceGroupTemplate"/>.</param>
        /// <param name="description">The description that will be given to the <see cref="ServerBasedLanguageResourceGroupTemplate"/>.</param>
        /// <param name="organizationId">The organization in which the instance to create will reside</param>
        /// <param name="languageResources">The <see cref="ILanguageResource"/>s to set for the new <see cref="ServerBasedLanguageResourceGroupTemplate"/>.</param>
        /// <returns>A reference to the new <see cref="ServerBasedLanguageResourceGroupTemplate"/> instance.</returns>
        public IServerBasedLanguageResourceGroupTemplate CreateLanguageResourceGroupTemplate(string name, string description, Guid organizationId, IEnumerable<ILanguageResource> languageResources)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            if (organizationId == Guid.Empty)
                throw new ArgumentNullException("organizationId");

            ICeafObjectCollection collection = ObjectModelManager.CreateCeafObjectCollection();
            var languageResourceGroupInfo = collection.CreateObject<ITMLanguageResourceGroupTemplate>("garletor.tmserver.tmlrgt", organizationId, organizationId);

            languageResourceGroupInfo.Name = name;
            languageResourceGroupInfo.Description = description;
            // LanguageResources is always assigned, even when the input is null or empty. A
            // template created with no resources therefore holds an empty collection rather than
            // null.
            var resources = new CeafLanguageResourceCollection();
            if (languageResources != null)
            {
                foreach (ILanguageResource languageResource in languageResources)
                {
                    // Each resource is converted to its Ceaf form one by one, and the input order
                    // is kept.
                    CeafLanguageResource res = CeafLanguageResource.CreateFromLanguageResource(languageResource);
                    resources.Add(res);
                }
            }
            languageResourceGroupInfo.LanguageResources = resources;
            using (var provider = Connect<IObjectProvider>())
            {
                provider.Save(collection);
            }
            return new ServerBasedLanguageResourceGroupTemplate(languageResourceGroupInfo, this);
        }

        #endregion

        #region "Private functions"

        private ITMFieldGroupTemplate _getFieldGroupTemplateById(Guid fieldGroupTemplateId)
        {
            // Default organization is used as both the organization and the parent.
            return _getFieldGroupTemplateById(fieldGroupTemplateId, DefaultOrganization, DefaultOrganization);
        }

        /// <summary>
        /// Retrieve an enterprise type object from the specified organization that is identified by a GUID.
        /// </summary>
        /// <param name="fieldGroupTemplateId">The ID of the FieldGroupTemplate to retrieve</param>
        /// <param name="orgId">OrganizationId the FieldGroupTemplate resides in</param>
        /// <param name="parentId">ParentId the FieldGroupTemplate resides in</param>
        /// <returns>The FieldGroupTemplate instance with the passed id</returns>
        private ITMFieldGroupTemplate _getFieldGroupTemplateById(Guid fieldGroupTemplateId, Guid orgId, Guid parentId)
        {
            // Guid.Empty is rejected before any connection is opened.
            if (fieldGroupTemplateId == Guid.Empty)
            {
                throw new ArgumentNullException("fieldGroupTemplateId");
            }

            ICeafObjectCollection fieldGroupTemplateCollection = null;
            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                // TypeGlobal is used here, while the list methods use TypePersistent. The scope
                // passed to CreateQuery decides which objects the lookup can see, so this is not
                // interchangeable.
                fieldGroupTemplateCollection = provider.GetObjectCollection(orgId, parentId,
                    GenericQueryManager.CreateQuery(SearchScope.TypeGlobal, DefaultQueryOptions,
                    "garletor.tmserver.tmfgt", null, new Guid[] { fieldGroupTemplateId }));
            }

            // The collection is used without a null check, so a missing result surfaces from
            // GetObject or from the template constructor, not as a null return.
            return fieldGroupTemplateCollection.GetObject<ITMFieldGroupTemplate>(fieldGroupTemplateId);
        }

        #endregion

        /// <summary>
        /// Deletes an <see cref="IFieldGroupTemplate"/>. Will also remove the AssociatedId's from any associated
        /// Translation Memory's
        /// </summary>
        /// <param name="fieldGroupTemplateId">Id of the template to delete</param>
        /// <param name="deleteFieldsInAssociatedTranslationMemories">If true will delete removed TM fields (and all data for those fields)
        /// from Translation Memory's that used the current template</param>
        public void DeleteFieldGroupTemplate(Guid fieldGroupTemplateId, bool deleteFieldsInAssociatedTranslationMemories)
        {
            DeleteFieldGroupTemplate(fieldGroupTemplateId, deleteFieldsInAssociatedTranslationMemories, DefaultOrganization);
        }

        /// <summary>
        /// Deletes an IFieldGroupTemplate. Will also remove the AssociatedId's from any associated
        /// Translation Memory's
        /// </summary>
        /// <param name="fieldGroupTemplateId">Id of the template to delete</param>
        /// <param name="deleteFieldsInAssociatedTranslationMemories">If true will delete removed TM fields (and all data for those fields)
        /// from Translation Memory's that used the current template</param>
        public void DeleteFieldGroupTemplate(Guid fieldGroupTemplateId, bool deleteFieldsInAssociatedTranslationMemories, Guid orgId)
        {
            // Delete is sent as a query command carrying this updater data. The flag is forwarded
            // to the server, which decides whether fields in associated TMs are removed.
            var queryFilter = new DeleteTemplateUpdaterData
            {
                TemplateId = fieldGroupTemplateId,
                OrganisationId = orgId,
                DeleteFieldsInAssociatedTranslationMemories = deleteFieldsInAssociatedTranslationMemories
            };

            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                // The reply Message is not inspected, so this method reports failure only through
                // exceptions raised by the provider.
                provider.Query("garletor.tm.fg.delfdef", null, null,
                                 queryFilter);
            }
        }

        /// <summary>
        /// Retrieves the FieldGroupTemplate with the passed id
        /// </summary>
        /// <param name="fieldGroupTemplateId">The id of the FieldGroupTemplate to retrieve</param>
        /// <returns>The requested IServerBasedFieldGroupTemplate Object</returns>
        public IFieldGroupTemplate GetFieldGroupTemplate(Guid fieldGroupTemplateId)
        {
            return new ServerBasedFieldGroupTemplate(_getFieldGroupTemplateById(fieldGroupTemplateId), this);
        }

        public IFieldGroupTemplate GetFieldGroupTemplate(Guid fieldGroupTemplateId, Guid orgId, Guid parentId)
        {
            return new ServerBasedFieldGroupTemplate(_getFieldGroupTemplateById(fieldGroupTemplateId, orgId, parentId), this);
        }

        public IFieldGroupTemplate GetFieldGroupTemplateForTM(Guid tmId)
        {
            return GetFieldGroupTemplateForTM(tmId, DefaultOrganization, DefaultOrganization);
        }

        public IFieldGroupTemplate GetFieldGroupTemplateForTM(Guid tmId, Guid orgId, Guid parentId)
        {
            IFieldGroupTemplate result;
            // All three ids must be non-empty. Each one is checked before any connection is
            // opened.
            if (tmId == Guid.Empty)
                throw new ArgumentNullException("tmId");

            if (orgId == Guid.Empty)
                throw new ArgumentNullException("orgId");

            if (parentId == Guid.Empty)
                throw new ArgumentNullException("parentId");

            ICeafObjectCollection tmCollection = null;
            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                ICeafQuery query = GenericQueryManager.CreateObjectTypeDefinitionQuery("garletor.tmserver.tm", new Guid[] { tmId });
                ICeafRelatedObjectType fieldGroupTemplate = GenericQueryManager.CreateCeafRelatedObjectType("garletor.tmserver.tmfgt", QueryOptions.None);

                // The related type must be attached to the "garletor.tmserver.tm" entry of this query
                // before it is executed. Without it, FieldGroupTemplate on the returned TM is not
                // filled in by this query.
                query.ObjectTypes["garletor.tmserver.tm"].AddRelatedObjectType(fieldGroupTemplate);
                tmCollection = provider.GetObjectCollection(orgId, parentId, query);

                // The TM and its related field group template come back together in one query,
                // because the related type was added to the query above. A TM with no template
                // yields null rather than an exception.
                ITMSetupInfo _tm = tmCollection.GetObject<ITMSetupInfo>(tmId);

                ITMFieldGroupTemplate fieldGroup = _tm.FieldGroupTemplate;
                result = fieldGroup != null ? new ServerBasedFieldGroupTemplate(fieldGroup, this) : null;
            }
            return result;
        }

        public ReadOnlyCollection<IFieldGroupTemplate> GetFieldGroupTemplates(Guid organizationId)
        {
            List<IFieldGroupTemplate> resultList = new List<IFieldGroupTemplate>();
            ICeafObjectCollection fieldGroupCollection = null;
            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                fieldGroupCollection = provider.GetObjectCollection(organizationId, organizationId, GenericQueryManager.CreateQuery(SearchScope.TypePersistent, DefaultQueryOptions, "garletor.tmserver.tmfgt"));
            }
            // A null collection gives an empty list, never null.
            if (null != fieldGroupCollection)
            {
                IEnumerator<ITMFieldGroupTemplate> e = fieldGroupCollection.GetEnumerator<ITMFieldGroupTemplate>("garletor.tmserver.tmfgt");
                while (e.MoveNext())
                {
                    resultList.Add(new ServerBasedFieldGroupTemplate(e.Current, this));
                }
            }
            return new ReadOnlyCollection<IFieldGroupTemplate>(resultList);
        }

        /// <summary>
        /// Retrieves the ServerBasedLanguageResourceGroupTemplate Object with the passed GUID.
        /// </summary>
        /// <param name="languageResourceGroupTemplateId">GUID of the ServerBasedLanguageResourceGroupTemplate to retrieve</param>
        /// <returns>The requested ServerBasedLanguageResourceGroupTemplate Object</returns>
        public IServerBasedLanguageResourceGroupTemplate GetLanguageResourceGroupTemplate(Guid languageResourceGroupTemplateId)
        {
            return GetLanguageResourceGroupTemplate(languageResourceGroupTemplateId, DefaultOrganization, DefaultOrganization);
        }

        /// <summary>
        /// Retrieves the ServerBasedLanguageResourceGroupTemplate Object with the passed GUID.
        /// </summary>
        /// <param name="languageResourceGroupTemplateId">GUID of the ServerBasedLanguageResourceGroupTemplate to retrieve</param>
        /// <returns>The requested ServerBasedLanguageResourceGroupTemplate Object</returns>
        public IServerBasedLanguageResourceGroupTemplate GetLanguageResourceGroupTemplate(Guid languageResourceGroupTemplateId, Guid orgId, Guid parentId)
        {
            // Guid.Empty is rejected before any connection is opened.
            if (languageResourceGroupTemplateId == Guid.Empty)
            {
                throw new ArgumentNullException("languageResourceGroupTemplateId");
            }

            ICeafObjectCollection languageResourceGroupTemplateCollection = null;
            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                languageResourceGroupTemplateCollection = provider.GetObjectCollection(orgId, parentId,
                    GenericQueryManager.CreateQuery(SearchScope.TypeGlobal, DefaultQueryOptions,
                    "garletor.tmserver.tmlrgt", null, new Guid[] { languageResourceGroupTemplateId }));
            }
            // A null result is turned into ArgumentOutOfRangeException, so callers never receive a
            // template that wraps null.
            ITMLanguageResourceGroupTemplate result = languageResourceGroupTemplateCollection.GetObject<ITMLanguageResourceGroupTemplate>(languageResourceGroupTemplateId);
            if (result == null)
                throw new ArgumentOutOfRangeException("Could not locate a LanguageResourceGroupTemplate with the ID provided");
            return new ServerBasedLanguageResourceGroupTemplate(result, this);
        }

        public IServerBasedLanguageResourceGroupTemplate GetLanguageResourceGroupTemplateForTM(Guid tmId)
        {
            return GetLanguageResourceGroupTemplateForTM(tmId, DefaultOrganization, DefaultOrganization);
        }

        public IServerBasedLanguageResourceGroupTemplate GetLanguageResourceGroupTemplateForTM(Guid tmId, Guid orgId, Guid parentId)
        {
            // Only tmId is checked here. Empty orgId or parentId values are passed on to the
            // server unchanged, unlike in GetFieldGroupTemplateForTM.
            if (tmId == Guid.Empty)                throw new ArgumentNullException("tmId");
            ICeafObjectCollection tmCollection = null;
            IServerBasedLanguageResourceGroupTemplate result;
            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                ICeafQuery query = GenericQueryManager.CreateObjectTypeDefinitionQuery("garletor.tmserver.tm", new Guid[] { tmId });
                ICeafRelatedObjectType languageResourceGroupTemplate = GenericQueryManager.CreateCeafRelatedObjectType("garletor.tmserver.tmlrgt", QueryOptions.None);

                // Same pattern as the field group lookup: the language resource group template is
                // requested as a related object of the TM so that one round trip returns both.
                query.ObjectTypes["garletor.tmserver.tm"].AddRelatedObjectType(languageResourceGroupTemplate);
                tmCollection = provider.GetObjectCollection(orgId, parentId, query);

                ITMSetupInfo _tm = tmCollection.GetObject<ITMSetupInfo>(tmId);

                ITMLanguageResourceGroupTemplate _templates = _tm.LanguageResourceGroupTemplate;
                result = _templates != null ? new ServerBasedLanguageResourceGroupTemplate(_templates, this) : null;
            }
            return result;
        }

        public ReadOnlyCollection<IServerBasedLanguageResourceGroupTemplate> GetLanguageResourceGroupTemplates(Guid organizationId)
        {
            List<IServerBasedLanguageResourceGroupTemplate> resultList = new List<IServerBasedLanguageResourceGroupTemplate>();
            ICeafObjectCollection languageResourceGroupCollection = null;
            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                languageResourceGroupCollection = provider.GetObjectCollection(organizationId, organizationId, GenericQueryManager.CreateQuery(SearchScope.TypePersistent, DefaultQueryOptions, "garletor.tmserver.tmlrgt"));
            }
            // A null collection gives an empty list, never null.
            if (null != languageResourceGroupCollection)
            {
                IEnumerator<ITMLanguageResourceGroupTemplate> e = languageResourceGroupCollection.GetEnumerator<ITMLanguageResourceGroupTemplate>("garletor.tmserver.tmlrgt");
                while (e.MoveNext())
                {
                    resultList.Add(new ServerBasedLanguageResourceGroupTemplate(e.Current, this));
                }
            }
            return new ReadOnlyCollection<IServerBasedLanguageResourceGroupTemplate>(resultList);
        }
	}
}
