using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.ObjectModel;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Entities;
using Garletor.TMServer.Entities.DataContracts;
using Garletor.TMServer.Entities.ObjectModel;
using Garletor.LanguagePlatform.Core;
using Garletor.Enterprise.Api.Client;

namespace Garletor.TMServer.Client.ServerBased
{
    /// <summary>
    /// This class allows the access to language resources which are associated with a 
    /// server based translation memory.
    /// </summary>
    internal class ServerBasedLanguageResourceGroup : ILanguageResourceGroup
    {
        /// <summary>
        /// Holds the Server Based translation memory to which this language resource group
        /// belongs
        /// </summary>
        private IServerBasedTranslationMemory _tm;

        /// <summary>
        /// Holds a resource data accessor for this resource group
        /// </summary>
        CompositeResourceDataAccessor _lazyResourceDataAccessor;

            
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tm">The TM which this resource group belongs to</param>
        public ServerBasedLanguageResourceGroup(IServerBasedTranslationMemory tm)
        {
            _tm = tm;
        }

        /// <summary>
        /// Helper method to create an instance provider on the server connection
        /// </summary>
        /// <returns>An instance provider of the requested type</returns>
        protected T Connect<T>() where T : IInstanceProvider
        {
            return _tm.ServerConnection.CreateInstanceProvider<T>();
        }

        /// <summary>
        /// Adds a language resource of the given type to the TM
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public ILanguageResource AddResource(LanguageResourceType type, byte[] data, CultureInfo culture)
        {
            LanguageResourceEntity resource = new LanguageResourceEntity(type, culture, data);

            // The resource is sent to the server before the local wrapper is built, so if the
            // update call throws, no resource object is returned to the caller.
            this.UpdateLanguageResources(new[] { resource });

            // The returned wrapper is built from the caller's own data rather than read back from
            // the server.
            return new ServerBasedLanguageResource(this, culture, type, data, false);
        }

        /// <summary>
        /// Removes the specified LanguageResource
        /// </summary>
        /// <param name="resource"></param>
        public void RemoveResource(ILanguageResource resource)
        {
            // A null data payload is how a removal is expressed: the entity carries only type and
            // culture, and the update call with no data asks the server to drop that resource.
            LanguageResourceEntity resource2 = new LanguageResourceEntity(resource.Type, resource.Culture, null);

            this.UpdateLanguageResources(new[] {resource2});
        }

        /// <summary>
        /// Updates the given language resources on the TM itself.
        /// </summary>
        /// <param name="languageResources">The language resources that have to be updated</param>
        public void UpdateLanguageResources(IEnumerable<LanguageResourceEntity> languageResources)
        {
            UpdateResources(languageResources, LanguageResourceGroupUpdate.UpdateTarget.Self);
        }

        /// <summary>
        /// Updates the given language resources using the template of the TM.
        /// </summary>
        /// <param name="languageResources"></param>
        public void UpdateLanguageResourcesFromTemplate(IEnumerable<LanguageResourceEntity> languageResources)
        {
            UpdateResources(languageResources, LanguageResourceGroupUpdate.UpdateTarget.FromTemplate);
        }

        private void UpdateResources(IEnumerable<LanguageResourceEntity> languageResources,
            LanguageResourceGroupUpdate.UpdateTarget target)
        {
            LanguageResourceGroupUpdate update = new LanguageResourceGroupUpdate();

            update.LanguageResourceGroupGuid = _tm.Id;
            update.LanguageResourceGroupGuidOrgId = _tm.OrganizationId;

            // The sequence is copied into a list here, so a lazy enumerable is enumerated exactly
            // once, before the connection is opened.
            update.LanguageResources = new List<LanguageResourceEntity>(languageResources);

            update.Target = target;

            // Each update opens its own provider and disposes it straight after the call, so no
            // connection is held between calls on this group.
            using (IObjectProvider provider = Connect<IObjectProvider>())
            {
                provider.Execute("garletor.tm.lrgt.updt", null, null, update);
            }
        }

        private ILanguageResource SearchForLanguageResource(LanguageResourceQueryFilter queryFilter)
        {
            IEnumerable<LanguageResourceEntity> languageResourceEntityCollection = 
                CallSearchHandler(queryFilter);

            // The server may return a null body; a null result and an empty result both end with
            // no resource being returned.
            if (languageResourceEntityCollection != null)
            {
                IEnumerator<LanguageResourceEntity> enumerator = languageResourceEntityCollection.GetEnumerator();

                // Only the first entity is used; any further matches returned by the handler are
                // ignored, so the handler's ordering decides which one wins when fallback yields
                // several.
                if (enumerator.MoveNext())
                {
                    LanguageResourceEntity languageResourceEntity = enumerator.Current;

                    return new ServerBasedLanguageResource(this, languageResourceEntity.Culture, languageResourceEntity.Type, languageResourceEntity.Data, false);
                }
            }

            return null;
        }

        /// <summary>
        /// This is an iterator, so nothing is queried until the result is enumerated; callers wrap
        /// it in a list to force the query to run at once.
        /// </summary>
        private IEnumerable<ILanguageResource> SearchForLanguageResources(LanguageResourceQueryFilter queryFilter)
        {
            IEnumerable<LanguageResourceEntity> languageResourceEntityCollection = 
                CallSearchHandler(queryFilter);

            if (languageResourceEntityCollection != null)
            {
                foreach (LanguageResourceEntity languageResourceEntity in languageResourceEntityCollection)
                {
                    yield return new ServerBasedLanguageResource(
                       this, languageResourceEntity.Culture, languageResourceEntity.Type, 
                       languageResourceEntity.Data, false);
                }
            }
        }

        private IEnumerable<LanguageResourceEntity> CallSearchHandler(LanguageResourceQueryFilter queryFilter)
        {
            IEnumerable<LanguageResourceEntity> queryResult = null;

            // The body is read while the provider is still open, so the result is fully taken
            // before disposal.
            using (IObjectProvider provider = this.Connect<IObjectProvider>())
            {
                var result = provider.Query(queryFilter.HandlerName, null, null, queryFilter);
                queryResult = result.GetBody<IEnumerable<LanguageResourceEntity>>();
            }

            return queryResult;
        }

        private LanguageResourceQueryFilter getBasicFilterConfiguration(Guid tmId, Guid organisationId)
        {
            LanguageResourceQueryFilter queryFilter = new LanguageResourceQueryFilter()
            {
                TMId = tmId,
                OrganisationId = organisationId
            };

            return queryFilter;
        }

        /// <summary>
        /// Gets the language resource of the specified type for the given culture, 
        /// optionally falling back to the neutral culture.
        /// </summary>
        /// <param name="type">The language resource type to get.</param>
        /// <param name="culture">The language corresponding to the translation memory or language resource.</param>
        /// <param name="fallbackToNeutralCulture">Specifies whether the retrieval should fallback on a neutral language
        /// culture if the specified culture was not found.</param>
        public ILanguageResource GetLanguageResource(LanguageResourceType type, CultureInfo culture, bool fallbackToNeutralCulture)
        {
            // Queries take the organization id from _tm.Organization, while updates use
            // _tm.OrganizationId; both must name the same organization for reads to see what
            // writes stored.
            var queryFilter = getBasicFilterConfiguration(_tm.Id, _tm.Organization.OrganizationId);

            // The handler name picks the server-side query; culture, type and fallback are only
            // read by the handler that is named.
            queryFilter.HandlerName = "garletor.tm.lrg.getbyculttype";
            // culture must not be null here, or this line throws before any server call is made.
            queryFilter.CultureName = culture.Name;
            queryFilter.LanguageResourceType = type;
            queryFilter.Fallback = fallbackToNeutralCulture;

            return this.SearchForLanguageResource(queryFilter);
        }

        /// <summary>
        /// Gets the language resource of the specified type for the given culture, 
        /// without falling back to the neutral culture.
        /// </summary>
        /// <param name="type">The language resource type to get.</param>
        /// <param name="culture">The language corresponding to the translation memory or language resource.</param>
        public ILanguageResource GetLanguageResource(LanguageResourceType type, CultureInfo culture)
        {
            return GetLanguageResource(type, culture, false);
        }

        /// <summary>
        /// Each call fetches every resource from the server again, so repeated calls cost one round
        /// trip each and reflect the latest server state.
        /// </summary>
        private IList<ILanguageResource> GetAllResources()
        {
            var queryFilter = this.getBasicFilterConfiguration(_tm.Id, _tm.Organization.OrganizationId);
            queryFilter.HandlerName = "garletor.tm.lrg.getall";

            List<ILanguageResource> result = new List<ILanguageResource>(this.SearchForLanguageResources(queryFilter));

            return result;
        }

        /// <summary>
        /// Use this method to get all resources from the TM that match the given predicate.
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public ReadOnlyCollection<ILanguageResource> GetResources(Predicate<ILanguageResource> predicate)
        {
            // Filtering by the predicate runs on the client after all resources are fetched, so
            // the predicate never travels to the server.
            IList<ILanguageResource> resources = this.GetAllResources();
            List<ILanguageResource> languageResources = new List<ILanguageResource>();

            foreach (ILanguageResource resource in resources)
            {
                if (predicate(resource))
                {
                    languageResources.Add(resource);
                }
            }

            return new ReadOnlyCollection<ILanguageResource>(languageResources);
        }

        /// <summary>
        /// Get a read-only collection of ILanguageResources filtered by the given culture
        /// </summary>
        /// <param name="culture">The culture to filter by</param>
        /// <returns>A read-only collection of ILanguageResources filtered by the given culture</returns>
        public ReadOnlyCollection<ILanguageResource> GetResources(CultureInfo culture)
        {
            var queryFilter = this.getBasicFilterConfiguration(_tm.Id, _tm.Organization.OrganizationId);
            queryFilter.HandlerName = "garletor.tm.lrg.getbycult";
            queryFilter.CultureName = culture.Name;

            List<ILanguageResource> result = new List<ILanguageResource>(this.SearchForLanguageResources(queryFilter));

            return new ReadOnlyCollection<ILanguageResource>(result);
        }

        /// <summary>
        /// Get a read-only collection of ILanguageResources filtered by the given type
        /// </summary>
        /// <param name="type">The language resource type to filter by</param>
        /// <returns>A read-only collection of ILanguageResources filtered by the given type</returns>
        public ReadOnlyCollection<ILanguageResource> GetResources(LanguageResourceType type)
        {
            var queryFilter = this.getBasicFilterConfiguration(_tm.Id, _tm.Organization.OrganizationId);
            queryFilter.HandlerName = "garletor.tm.lrg.getbytype";
            queryFilter.LanguageResourceType = type;

            List<ILanguageResource> result = new List<ILanguageResource>(this.SearchForLanguageResources(queryFilter));

            return new ReadOnlyCollection<ILanguageResource>(result);
        }

        /// <summary>
        /// Returns a data accessor for the resource
        /// </summary>
        public IResourceDataAccessor ResourceDataAccessor
        {
            get
            {
                // The accessor is created on first use and then reused; this check is not locked,
                // so two threads racing here may each build one.
                if (_lazyResourceDataAccessor == null)
                {
                    CompositeResourceDataAccessor dataAccessor = new CompositeResourceDataAccessor(true);
                    dataAccessor.Insert(new LanguageResourceGroupDataAccessor(this));
                    _lazyResourceDataAccessor = dataAccessor;
                }

                return _lazyResourceDataAccessor;
            }
        }

        /// <summary>
        /// Gets a read only collection of resources in this group.  Changes can be applied through the 
        /// methods for adding/removing items and saving changes.
        /// </summary>
        public ReadOnlyCollection<ILanguageResource> Resources
        {
            get
            {
                // Each read of this property queries the server again and returns a new snapshot
                // collection.
                IList<ILanguageResource> result = this.GetAllResources();
                return new ReadOnlyCollection<ILanguageResource>(result);
            }
        }

        /// <summary>
        /// Not used, do not use.
        /// </summary>
        /// <param name="stream"></param>
        public void Save(Stream stream)
        {
            // Saving to a stream is not supported for a server based group; changes go through the
            // update methods instead.
            throw new NotSupportedException();
        }
    }
}
