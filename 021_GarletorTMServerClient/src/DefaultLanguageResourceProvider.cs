using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Client.ServerBased;

namespace Garletor.TMServer.Client
{
	/// <summary>
	/// DefaultLanguageResourceProvider. An implementation of <see cref="IDefaultLanguageResourceProvider"/>
	/// that can be used with component applications and their wizards.
	/// It provides access to the default language resources based on the language resources
    /// stored in the language resource data files.
	/// </summary>
	public class DefaultLanguageResourceProvider : IDefaultLanguageResourceProvider
	{
		#region private fields

		/// <summary>
		/// Taken once per provider instance; every resource built here shares this accessor.
		/// </summary>
		private ResourceFileResourceAccessor _resourceFileAccessor = TranslationProviderManager.Accessor;

		#endregion

		#region IDefaultLanguageResourceProvider Members

		/// <summary>
		/// Returns all default language resources for all languages
		/// that the software supports.
		/// </summary>
		/// <returns>A list of default language resources </returns>
		public ReadOnlyCollection<ILanguageResource> DefaultResources
		{
			get
			{
				return LoadDefaultResources((resource) => true);
			}
		}


		private ReadOnlyCollection<ILanguageResource> LoadDefaultResources(LanguageResourceType resourceType)
		{
			IList<ILanguageResource> result = new List<ILanguageResource>();

			// A null or empty culture list makes the method return null rather than an empty
			// collection.
			List<CultureInfo> requestedCultures = _resourceFileAccessor.GetSupportedCultures(resourceType);
			if (requestedCultures == null || requestedCultures.Count == 0)return null;
			foreach (CultureInfo ci in requestedCultures)
 			{
				ILanguageResource lr = new DefaultLanguageResource(resourceType, ci, _resourceFileAccessor);
				result.Add(lr);
			}
			return new ReadOnlyCollection<ILanguageResource>(result);
		}

		private ReadOnlyCollection<ILanguageResource> LoadDefaultResources(CultureInfo culture)
		{
			IList<ILanguageResource> result = new List<ILanguageResource>();
			// Enum.GetValues returns every member, so Undefined must be filtered out explicitly
			// below.
			foreach (LanguageResourceType resourceType in Enum.GetValues(typeof(LanguageResourceType)))
			{
				// skip over the undefined enumeration member
				if (resourceType == LanguageResourceType.Undefined) continue;

				// negotiate the culture code to get the best match.
				byte[] resourceData = _resourceFileAccessor.GetResourceData(culture, resourceType, true);

				// add the resource if data was found
				if (resourceData != null && resourceData.Length > 0)
				{
					// The requested culture itself is stored, not the negotiated match, even
					// though the data lookup allowed negotiation.
					ILanguageResource lr = new DefaultLanguageResource(resourceType, culture, _resourceFileAccessor );
					result.Add(lr);
				}
			}
			return new ReadOnlyCollection<ILanguageResource>(result);
		}

		private ReadOnlyCollection<ILanguageResource> LoadDefaultResources(Predicate<ILanguageResource> match)
		{
			IList<ILanguageResource> result = new List<ILanguageResource>();

			foreach (LanguageResourceType type in Enum.GetValues(typeof(LanguageResourceType)))
			{
				// skip over the undefined enumeration member
				if (type == LanguageResourceType.Undefined) continue;

				// Types with no supported cultures are skipped, so this overload returns an empty
				// collection instead of null.
				List<CultureInfo> cultures = _resourceFileAccessor.GetSupportedCultures(type);
				if (cultures == null || cultures.Count == 0) continue;

				foreach (CultureInfo ci in cultures)
				{
					// The returned name is discarded; the predicate alone decides whether the
					// resource is added.
					_resourceFileAccessor.GetResourceName(ci, type, true);

					ILanguageResource lr = new DefaultLanguageResource(type, ci, _resourceFileAccessor );
					// The predicate is called once per type and culture pair, in enum order and
					// then in accessor culture order.
					if (match(lr))
					{
						result.Add(lr);
					}
				}
			}
			return new ReadOnlyCollection<ILanguageResource>(result);

		}

		/// <summary>
		/// Get a list of resources supported by the application. Use the predicate
		/// to limit the list returned.
		/// </summary>
		/// <param name="predicate">Callback method used for extracting a specific list of resources</param>
		/// <returns>A list of specific default resources.</returns>
		public ReadOnlyCollection<ILanguageResource> GetDefaultResources(Predicate<ILanguageResource> predicate)
		{
			return LoadDefaultResources(predicate);
		}

		/// <summary>
		/// Returns a list of default resources supported/encompassed by the
		/// specified <see cref="LanguageResourceType"/>
		/// </summary>
		/// <param name="type">Resource type to fetch list for</param>
		/// <returns>A read only list of specific default language resources, or null if
		/// no culture supports the resource type.</returns>
		public ReadOnlyCollection<ILanguageResource> GetDefaultResources(LanguageResourceType type)
		{
			return LoadDefaultResources(type);
		}

		/// <summary>
		/// Gets a list of default language resources for the specified culture.
		/// </summary>
		/// <param name="culture">Culture to fetch resource for</param>
		/// <returns>A read only list of default language resources for which resource data was found.</returns>
		public ReadOnlyCollection<ILanguageResource> GetDefaultResources(CultureInfo culture)
		{
			return LoadDefaultResources(culture);
		}

		/// <summary>
		/// Get a single default language resource for the specified language and culture
		/// </summary>
		/// <param name="type">Language resource type to fetch</param>
		/// <param name="culture">Culture of the preferred language resource</param>
		/// <returns> A language resource for the specific culture</returns>
		public ILanguageResource GetDefaultLanguageResource(LanguageResourceType type, CultureInfo culture)
		{
			// No lookup is done here, so a resource is returned even when no data exists for this
			// type and culture.
			return new DefaultLanguageResource(type, culture, _resourceFileAccessor);
		}

		#endregion
	}
}
