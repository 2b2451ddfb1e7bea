/*
 * Wraps a server-side language resource group template so callers can read, filter, add, remove
 * and replace its language resources by culture and type. Reads use the cached
 * Entity.LanguageResources and convert each entry into a ServerBasedLanguageResource. Writes go
 * through UpdateLanguageResources: it asks the server whether an update is already running, sends
 * one update query, then replaces the cached list with the one the server returns. AddResource and
 * RemoveResource both take that path, so a template flagged as updating rejects them. Default
 * resources come from a local provider and are merged in only on request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.ServiceModel.Channels;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Client;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Entities.DataContracts;
using Garletor.TMServer.Api.ObjectModel;
using Garletor.TMServer.Entities;

namespace Garletor.TMServer.Client.ServerBased
{
	class ServerBasedLanguageResourceGroupTemplate
		: TranslationEntity<ITMLanguageResourceGroupTemplate>, 
			IServerBasedLanguageResourceGroupTemplate
	{
		/// <summary>
		/// Filled on the first read of Organization and reused afterwards.
		/// </summary>
		private IOrganization _organization;
		/// <summary>
		/// Built on the first read of ResourceDataAccessor and reused afterwards.
		/// </summary>
		private IResourceDataAccessor _lazyResourceDataAccessor;

		/// <summary>
		/// Each read makes a fresh server round trip, so the value is not cached and can change
		/// between reads.
		/// </summary>
		public bool IsUpdating
		{
			get { return GetUpdatingStatus(); }
		}
		/// <summary>
		/// Gets the individual definition for the 'tmlrgtUpdating' property of the Template
		/// </summary>
		private bool GetUpdatingStatus()
		{
			// The query is limited to this object and asks only for the tmlrgtUpdating definition,
			// so the server returns just the updating flag.
			ICeafQuery query = CeafManagers.QueryManager.CreateQuery(SearchScope.Self, QueryOptions.None);
			query.AddObjectType(CeafManagers.QueryManager.CreateCeafObjectType("garletor.tmserver.tmlrgt", QueryOptions.WithDefinitions));

			query.ObjectTypes["garletor.tmserver.tmlrgt"].AddObject(Id);
			query.ObjectTypes["garletor.tmserver.tmlrgt"].AddDefinition("tmlrgtUpdating");

			using (IObjectProvider provider = ServerConnection.CreateInstanceProvider<IObjectProvider>())
			{
				// The fetched template is read only for its Updating value and is not stored into
				// Entity.
				ICeafObjectCollection result = provider.GetObjectCollection(Entity.OrganizationGuid, Entity.ParentGuid, query);
				ITMLanguageResourceGroupTemplate template = result.GetObject<ITMLanguageResourceGroupTemplate>(Id);
				return template.Updating;
			}
		}
		/// <summary>
		/// One provider per instance, shared by the union branch of GetResources and by
		/// DefaultResources.
		/// </summary>
		private DefaultLanguageResourceProvider _defaultResources = new DefaultLanguageResourceProvider();

		public ServerBasedLanguageResourceGroupTemplate(ITMLanguageResourceGroupTemplate template, 
														TranslationProviderServer translationMemoryServer)
			: base(template, translationMemoryServer)
		{
		}

		#region IServerBasedLanguageResourceGroupTemplate Members

		public ILanguageResource GetLanguageResource(LanguageResourceType type, 
													 CultureInfo culture, 
													 bool fallback)
		{
			// A miss produces null here, and the conversion passes null through, so callers can
			// receive null.
			CeafLanguageResource languageResource = Entity.LanguageResources.GetLanguageResource(culture, type, fallback);
			ILanguageResource result = ConvertCeafResourceToLanguageResource(languageResource);
			return result;
		}

		public ILanguageResource GetLanguageResource(LanguageResourceType type, 
													 CultureInfo culture)
		{
			// Exact match only, with no fallback.
			return GetLanguageResource(type, culture, false);
		}

		public ReadOnlyCollection<ILanguageResource> GetResources(Predicate<ILanguageResource> predicate)
		{
			// First, grab all resources from the template.
			ReadOnlyCollection<ILanguageResource> result = GenerateReadOnlyLanguageResourceCollection(Entity.LanguageResources);

			// Then, apply the predicate passed in by the user.
			ILanguageResource[] filteredResults = Array.FindAll(result.ToArray<ILanguageResource>(), predicate);

			// The predicate runs after every resource has been converted, and the filtered array
			// is wrapped in a new read-only collection.
			return new ReadOnlyCollection<ILanguageResource>(filteredResults);
		}

		public ReadOnlyCollection<ILanguageResource> GetResources(CultureInfo culture, bool unionWithDefaults)
		{
			ReadOnlyCollection<ILanguageResource> resources = GetResourcesByCulture(culture);

			//dictionary of expicit resources of the specified culture
			Dictionary<LanguageResourceType, ILanguageResource> dictionary = new Dictionary<LanguageResourceType, ILanguageResource>();
			foreach (ILanguageResource resource in resources)
			{
				// Dictionary.Add throws if two explicit resources of the same culture share a
				// type.
				dictionary.Add(resource.Type, resource);
			}

			// If we're unioning with defaults, then we need to return (resources + defaults that aren't in resources).
			if (unionWithDefaults)
			{
				//get default resources that don't overlap with expicit resources
				ReadOnlyCollection<ILanguageResource> defaults = _defaultResources.GetDefaultResources(culture);
				foreach (ILanguageResource r in defaults)
				{
					// Explicit resources take precedence. For example, an explicit Abbreviations
					// resource plus defaults Abbreviations and Variables yields the explicit
					// Abbreviations and the default Variables.
					if (!dictionary.ContainsKey(r.Type))
						dictionary.Add(r.Type, r);
				}
			}

			// The order follows the dictionary's value enumeration, not the template's order.
			ReadOnlyCollection<ILanguageResource> result = new ReadOnlyCollection<ILanguageResource>(dictionary.Values.ToArray());
			return result;
		}

		public ReadOnlyCollection<ILanguageResource> GetResources(CultureInfo culture)
		{
			// Without the flag, defaults are merged in.
			return GetResources(culture, true);
		}

		private ReadOnlyCollection<ILanguageResource> GetResourcesByCulture(CultureInfo culture)
		{
			// Culture names must match exactly, so "de" does not match "de-DE", and there is no
			// fallback here.
			IEnumerable<CeafLanguageResource> ceafResources = from r in Entity.LanguageResources
															  where r.CultureName == culture.Name
															  select r;

			ReadOnlyCollection<ILanguageResource> result = GenerateReadOnlyLanguageResourceCollection(ceafResources);
			return result;
		}

		public ReadOnlyCollection<ILanguageResource> GetResources(LanguageResourceType type)
		{
			IEnumerable<CeafLanguageResource> ceafResources = from r in Entity.LanguageResources
															  where r.ResourceType == type
															  select r;

			ReadOnlyCollection<ILanguageResource> result = GenerateReadOnlyLanguageResourceCollection(ceafResources);
			return result;
		}

		private ILanguageResource ConvertCeafResourceToLanguageResource(CeafLanguageResource clr)
		{
			if (clr != null)
			{
				// The culture is rebuilt from the stored name, and the content is read as UTF-8
				// bytes.
				ILanguageResource result = new ServerBasedLanguageResource(
					this,
					new CultureInfo(clr.CultureName),
					clr.ResourceType,
					clr.GetResourceContentAsUTF8EncodedBytes(),
					false);
				return result;
			}

			return null;
		}

		private ReadOnlyCollection<ILanguageResource> GenerateReadOnlyLanguageResourceCollection(IEnumerable<CeafLanguageResource> ceafResources)
		{
			CeafLanguageResource[] resourcesArray = ceafResources.ToArray();
			// Null entries become null results, because the converter returns null for them.
			ILanguageResource[] result = Array.ConvertAll<CeafLanguageResource, ILanguageResource>(resourcesArray, ConvertCeafResourceToLanguageResource);
			ReadOnlyCollection<ILanguageResource> readOnlyResources = new ReadOnlyCollection<ILanguageResource>(result);

			return readOnlyResources;
		}

		public ILanguageResource AddResource(LanguageResourceType type, byte[] data, CultureInfo culture)
		{
			LanguageResourceEntity entity = new LanguageResourceEntity(type, culture, data);
			UpdateLanguageResources(new LanguageResourceEntity[] { entity });

			// Reads back from the cache that the update has just replaced, so the result reflects
			// what the server stored, or null if nothing matched.
			return ConvertCeafResourceToLanguageResource(Entity.LanguageResources.GetLanguageResource(culture, type, false));
		}

		public void RemoveResource(ILanguageResource resource)
		{
			// Remove a resource by passing null data.
			LanguageResourceEntity entity = new LanguageResourceEntity(resource.Type, resource.Culture, null);
			UpdateLanguageResources(new LanguageResourceEntity[] { entity });
		}

		public void UpdateLanguageResources(IEnumerable<LanguageResourceEntity> languageResources)
		{
			// Throws InvalidOperationException when the server reports an update in progress; no
			// request is sent in that case.
			if (IsUpdating == false)
			{
				LanguageResourceGroupUpdate update = new LanguageResourceGroupUpdate();
				update.LanguageResources.AddRange(languageResources);
				update.LanguageResourceGroupGuid = Id;
				update.Target = LanguageResourceGroupUpdate.UpdateTarget.Template;
				update.LanguageResourceGroupGuidOrgId = Entity.OrganizationGuid;

				ICeafObjectCollection objects = null;
				using (IObjectProvider provider = Connect<IObjectProvider>())
				{
					// The server's reply message is parsed into an object collection that holds
					// the updated template.
					Message resultMessage = provider.Query("garletor.tm.lrgt.updt", null, null, update);
					objects = CeafManagers.ObjectModelManager.CreateCeafObjectCollection(resultMessage);
				}

				// Looked up by Entity.UniqueId rather than Id.
				ITMLanguageResourceGroupTemplate template = objects.GetObject<ITMLanguageResourceGroupTemplate>(Entity.UniqueId);
				// Replaces the whole cached list, so later reads see the server's state after the
				// update.
				Entity.LanguageResources = template.LanguageResources;
			}
			else
			{
				throw new InvalidOperationException("Cannot update this template - a prior update is already in progress.");
			}
		}

		public void UpdateLanguageResourcesFromTemplate(IEnumerable<LanguageResourceEntity> languageResources)
		{
			// Throws NotSupportedException on every call.
			throw new NotSupportedException();
		}

		public void Delete()
		{
			LanguageResourceGroupUpdateSetupBase updateSetup = new LanguageResourceGroupUpdateSetupBase()
			{
				LanguageResourceGroupGuid = Id,
				LanguageResourceGroupGuidOrgId = Entity.OrganizationGuid,
			};

			using (IObjectProvider provider = Connect<IObjectProvider>())
			{
				// Only sends the delete command; the local Entity and its cached resources are
				// left unchanged.
				provider.Execute("garletor.tm.lrgt.delete", null, null, updateSetup);
			}
		}

		public IResourceDataAccessor ResourceDataAccessor
		{
			get
			{
				if(_lazyResourceDataAccessor == null)
				{
					// The composite is given this template's accessor as its only member.
					CompositeResourceDataAccessor dataAccessor = new CompositeResourceDataAccessor(true);
					dataAccessor.Insert(new LanguageResourceGroupDataAccessor(this));
					_lazyResourceDataAccessor = dataAccessor;
				}
				return _lazyResourceDataAccessor;
			}
		}

		public ReadOnlyCollection<ILanguageResource> Resources
		{
			get { return GenerateReadOnlyLanguageResourceCollection(Entity.LanguageResources); }
		}

		public ITranslationProviderServer Server
		{
			get { return TranslationProviderServer; }
		}

		public IOrganization Organization
		{
			get
			{
				if (_organization == null)
				{
					// Connects once through the shared server connection and caches the
					// organization for later reads.
					_organization = global::Garletor.Enterprise.Client.Organization.Connect(ServerConnection, Entity.OrganizationGuid);
				}
				return _organization;
			}
		}

		public Guid OrganizationId
		{
			get { return Entity.OrganizationGuid; }
		}

		public ReadOnlyCollection<ILanguageResource> DefaultResources
		{
			get
			{
				// Returned straight from the default provider and not filtered by culture, unlike
				// the union in GetResources.
				return _defaultResources.DefaultResources;
			}
		}

		#endregion
	}
}
