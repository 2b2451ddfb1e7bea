/*
 * Exposes the language resources of a file-based translation memory as a group, backed by the
 * service on the memory's descriptor rather than by a file. The resource list is fetched from the
 * service on first use and cached. AddResource and RemoveResource call the service to create,
 * assign, unassign and delete resources, and they keep the cache in step once it has been fetched.
 * Every lookup wraps the cached LanguageResource records in new
 * FileBasedTranslationMemoryLanguageResource objects tied to the memory.
 */
using System;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;

namespace Garletor.TMServer.Client.FileBased
{
	class FileBasedTranslationMemoryLanguageResourceGroup : AbstractLanguageResourceGroup, ILanguageResourceGroup
	{
		private FileBasedTranslationMemory _tm;
		/// <summary>
		/// Null until LanguageResources is first read; AddResource and RemoveResource update it
		/// only after it exists.
		/// </summary>
		private List<LanguageResource> _lazyLanguageResources;
		private IResourceDataAccessor _lazyResourceDataAccessor;

		public FileBasedTranslationMemoryLanguageResourceGroup(FileBasedTranslationMemory tm)
		{
			this._tm = tm;
		}

		#region TMT Functions

		#region ILanguageResourceGroup Members

		public IResourceDataAccessor ResourceDataAccessor
        {
            get
            {
                if (_lazyResourceDataAccessor == null)
                {
                    CompositeResourceDataAccessor composite = new CompositeResourceDataAccessor(true);
                    composite.Insert(new LanguageResourceGroupDataAccessor(this));
                    _lazyResourceDataAccessor = composite;
                }
                return _lazyResourceDataAccessor;
            }
        }
	
		/// <summary>
		/// A null culture passes the check and gives a resource with no language, which is what the
		/// two-argument overload does. Any other culture must equal the memory's source or target
		/// culture; for an en-US to fr-FR memory, de-DE throws ArgumentException.
		/// </summary>
		public ILanguageResource AddResource(LanguageResourceType type, Byte[] data, CultureInfo culture)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			if ((culture != null) && 
				!culture.Equals(_tm.LanguageDirection.SourceCulture) && 
				!culture.Equals(_tm.LanguageDirection.TargetCulture))
			{
				throw new ArgumentException("The language resource does not match the source or target language of the translation memory.", "culture");
			}

			var resource = new LanguageResource
			{
				Culture = culture,
				Data = data,
				Type = type
			};
			// The service returns the new id, and it is stored before caching so RemoveResource
			// can later match this entry by ResourceId.Id.
			resource.ResourceId = _tm.Descriptor.Service.CreateLanguageResource(null, resource);

			if (_lazyLanguageResources != null)
			{
				_lazyLanguageResources.Add(resource);
			}
			
			// Creating and assigning are two separate calls, so the resource exists on the service
			// before it is linked to this memory by InternalId.
			_tm.Descriptor.Service.AssignLanguageResourceToTranslationMemory(null,
				resource.ResourceId, _tm.InternalId);

			return new FileBasedTranslationMemoryLanguageResource(_tm, resource);
		}

		public ILanguageResource AddResource(LanguageResourceType type, Byte[] data)
		{
			return AddResource(type, data, null);
		}

		/// <summary>
		/// Accepts only the wrapper type this class hands out, whose Token identifies the service
		/// record.
		/// </summary>
		public void RemoveResource(ILanguageResource resource)
		{
			FileBasedTranslationMemoryLanguageResource languageResource = resource as FileBasedTranslationMemoryLanguageResource;
			if (languageResource == null)
			{
				throw new ArgumentException("Only FileBasedTranslationMemoryLanguageResource type resources are supported.");
			}

			int id = languageResource.Token.Id;
			// The cache entry is dropped first, so it is gone from this group's lists even if a
			// service call below throws.
			if (_lazyLanguageResources != null)
			{
				int index = _lazyLanguageResources.FindIndex(delegate(LanguageResource lr)
				{
					return id == lr.ResourceId.Id;
				}
				);

				if (index != -1)
				{
					_lazyLanguageResources.RemoveAt(index);
				}
			}

			// Unassigns the resource from this memory before deleting the resource itself.
			_tm.Descriptor.Service.UnassignLanguageResourceFromTranslationMemory(
				null, languageResource.Token, _tm.InternalId);

			_tm.Descriptor.Service.DeleteLanguageResource(null, languageResource.Token);
		}

		/// <summary>
		/// Returns the first match in cached order regardless of culture, wrapped, or null.
		/// </summary>
		public ILanguageResource GetLanguageResource(LanguageResourceType type)
		{
			LanguageResource result = LanguageResources.Find(delegate(LanguageResource resource)
			{
				return resource.Type == type;
			}
			);

			if (result == null)
			{
				return null;
			}
			return new FileBasedTranslationMemoryLanguageResource(_tm, result);
		}
		
		public ILanguageResource GetLanguageResource(LanguageResourceType type, CultureInfo culture)
		{
			LanguageResource result = LanguageResources.Find(delegate(LanguageResource resource)
			{
				return (resource.Type == type) && (AreCulturesEqual(resource.Culture, culture));
			}
			);

			if (result == null)
			{
				return null;
			}
			return new FileBasedTranslationMemoryLanguageResource(_tm, result);
		}

		/// <summary>
		/// An exact type-and-culture match is looked for first. Only when there is none and
		/// fallback is true does it fall back to the first resource of the type whose culture
		/// AreCompatible with the requested one.
		/// </summary>
		public ILanguageResource GetLanguageResource(LanguageResourceType type, CultureInfo culture, Boolean fallback)
		{
			LanguageResource result = LanguageResources.Find(delegate(LanguageResource resource)
			{
				return (resource.Type == type) && (AreCulturesEqual(resource.Culture, culture));
			}
			);

			if (result != null)
			{
				return new FileBasedTranslationMemoryLanguageResource(_tm, result);
			}

			if (fallback)
			{
				result = LanguageResources.Find(delegate(LanguageResource resource)
				{
					return (resource.Type == type) && (resource.Culture.AreCompatible(culture));
				}
				);

				if (result == null)
				{
					return null;
				}
				return new FileBasedTranslationMemoryLanguageResource(_tm, result);
			}

			return null;
		}


		/// <summary>
		/// Each read builds a new list of new wrapper objects, so two reads give different
		/// instances for the same resource, and later cache changes do not show in an earlier
		/// result.
		/// </summary>
		public ReadOnlyCollection<ILanguageResource> Resources
		{
			get
			{
				List<LanguageResource> resources = LanguageResources;
				List<ILanguageResource> res = new List<ILanguageResource>(resources.Count);
				foreach (LanguageResource resource in resources)
				{
					res.Add(new FileBasedTranslationMemoryLanguageResource(_tm, resource));
				}
				return res.AsReadOnly();
			}
		}

		public ReadOnlyCollection<ILanguageResource> GetResources(Predicate<ILanguageResource> predicate)
		{
			List<LanguageResource> resources = LanguageResources.FindAll(delegate(LanguageResource lr)
			{
				// The predicate is tested against one wrapper and matches are wrapped again below,
				// so the caller gets different instances from the ones the predicate saw.
				return predicate(new FileBasedTranslationMemoryLanguageResource(_tm, lr));
			}
			);
			
			List<ILanguageResource> res = new List<ILanguageResource>(resources.Count);
			foreach (LanguageResource resource in resources)
			{
				res.Add(new FileBasedTranslationMemoryLanguageResource(_tm, resource));
			}

			return res.AsReadOnly();
		}

		public ReadOnlyCollection<ILanguageResource> GetResources(CultureInfo culture)
		{
			List<LanguageResource> resources = LanguageResources.FindAll(delegate(LanguageResource lr)
			{
				return AreCulturesEqual(lr.Culture, culture);
			}
			);

			List<ILanguageResource> res = new List<ILanguageResource>(resources.Count);
			foreach (LanguageResource resource in resources)
			{
				res.Add(new FileBasedTranslationMemoryLanguageResource(_tm, resource));
			}

			return res.AsReadOnly();
		}

		public ReadOnlyCollection<ILanguageResource> GetResources(LanguageResourceType type)
		{
			List<LanguageResource> resources = LanguageResources.FindAll(delegate(LanguageResource lr)
			{
				return lr.Type == type;
			}
			);

			List<ILanguageResource> res = new List<ILanguageResource>(resources.Count);
			foreach (LanguageResource resource in resources)
			{
				res.Add(new FileBasedTranslationMemoryLanguageResource(_tm, resource));
			}

			return res.AsReadOnly();
		}


		/// <summary>
		/// Loaded once from the service with GetLanguageResources(null, true), and every later read
		/// returns the cached list; only this class's AddResource and RemoveResource change it.
		/// </summary>
		private List<LanguageResource> LanguageResources
		{
			get
			{
                if (_lazyLanguageResources == null)
                {
					_lazyLanguageResources = new List<LanguageResource>(_tm.Descriptor.Service.GetLanguageResources(null, true));
                }
                return _lazyLanguageResources;
			}
		}

		#endregion

		#endregion

		#region ILanguageResourceGroupTemplate Members
		/// <summary>
		/// Per entity, looked up by exact type and culture: null Data removes a match, non-null
		/// Data is written to the match's Data, and otherwise AddResource creates the resource.
		/// AddResource throws when the culture is neither the source nor the target culture.
		/// </summary>
		public void UpdateLanguageResources(IEnumerable<LanguageResourceEntity> languageResources)
		{
			foreach (LanguageResourceEntity e in languageResources)
			{
				ILanguageResource resource = GetLanguageResource(e.Type, e.Culture, false);

				if (e.Data == null)
				{
					// modification request; delete existing model
					if (resource != null)
					{
						RemoveResource(resource);
					}
				}
				else if (resource != null)
				{
					resource.Data = e.Data;
				}
				else
				{
					AddResource(e.Type, e.Data, e.Culture);
				}
			}
		}
		#endregion
	}
}
