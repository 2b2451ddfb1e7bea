/*
 * Keeps a language resource group template that is read from and written to an XML file. Nothing
 * is read until a member calls EnsureLoaded, which opens the file at FilePath, parses it through
 * ReadXml into the id, name, description and resource list, and then closes it. With no path the
 * template starts empty. Lookups, edits and UpdateLanguageResources all work on the in-memory
 * list. Save or SaveAs writes the list back through WriteXml, which emits the same
 * LanguageResourceGroup element that ReadXml parses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Resources;
using System.Globalization;
using Garletor.LanguagePlatform.TranslationMemoryApi;

namespace Garletor.TMServer.Client.FileBased
{
	/// <summary>
	/// File-based implementation of IFileBasedLanguageResourceGroupTemplate.
	/// This class lazy loads the template file. We read the file into memory completely
	/// and then close it immediately.
	/// </summary>
	class FileBasedLanguageResourceGroupTemplate : AbstractLanguageResourceGroup, IFileBasedLanguageResourceGroupTemplate
	{
		/// <summary>lazy loaded</summary>
		private bool _isLoaded;
		/// <summary>
		/// Keeps its default when the file has no non-empty UniqueId attribute, and that default is
		/// what WriteXml writes.
		/// </summary>
		private Guid _id;
		private string _filePath;
		private string _name;
		private string _description;
		/// <summary>lazy loaded</summary>
		private List<ILanguageResource> _languageResources;

		/// <summary>
		/// Built on the first read of ResourceDataAccessor and reused on every later read.
		/// </summary>
		private IResourceDataAccessor _lazyResourceDataAccessor;

		/// <summary>
		/// With no path, EnsureLoaded reads nothing, so this template starts with no resources and
		/// a null name and description.
		/// </summary>
		public FileBasedLanguageResourceGroupTemplate()
		{
			_languageResources = new List<ILanguageResource>();
		}

		public FileBasedLanguageResourceGroupTemplate(string filePath)
		{
			_languageResources = new List<ILanguageResource>();
			_filePath = filePath;
		}

		#region ILanguageResourceGroup Members

		public string FilePath
		{
			get { return _filePath; }
		}

		public void Save()
		{
			if (string.IsNullOrEmpty(FilePath))
			{
				throw new InvalidOperationException("FilePath not set. Use SaveAs instead.");
			}

			// Loading must finish before File.Create below, because File.Create truncates the same
			// file the lazy load reads from.
			EnsureLoaded();
			using (FileStream s = File.Create(FilePath))
			{
				Save(s);
			}
		}

		/// <summary>
		/// Saves the template to the specified file.
		/// </summary>
		/// <param name="filePath">The file on which to save the template.</param>
		public void SaveAs(string filePath)
		{
			// The new path is kept even if Save throws; the template is loaded from the old path
			// before the path changes.
			EnsureLoaded();
			_filePath = filePath;
			Save();
		}

		public Guid Id
		{
			get
			{
				// Reading any property triggers the lazy load; the setters load first as well, so
				// values given to them are not overwritten by it.
				EnsureLoaded();
				return _id;
			}
			set
			{
				EnsureLoaded();
				_id = value;
			}
		}

		public string Name
		{
			get
			{
				EnsureLoaded();
				return _name;
			}

			set
			{
				EnsureLoaded();
				_name = value;
			}
		}

		public string Description
		{
			get
			{
				EnsureLoaded();
				return _description;
			}

			set
			{
				EnsureLoaded();
				_description = value;
			}
		}

		public IResourceDataAccessor ResourceDataAccessor
        {
            get
            {
                EnsureLoaded();

                if (_lazyResourceDataAccessor == null)
                {
                    CompositeResourceDataAccessor composite = new CompositeResourceDataAccessor(true);
                    composite.Insert(new LanguageResourceGroupDataAccessor(this));
                    _lazyResourceDataAccessor = composite;
                }
                return _lazyResourceDataAccessor;
            }
        }
	
		public ILanguageResource GetLanguageResource(LanguageResourceType type, CultureInfo culture)
		{
			EnsureLoaded();
			return GetLanguageResource(type, culture, false);
		}

		/// <summary>
		/// An exact type-and-culture match is looked for first. Only when there is none and
		/// fallback is true does it take the first resource of that type whose culture
		/// AreCompatible with the requested one, so an exact match always wins over a compatible
		/// one.
		/// </summary>
		public ILanguageResource GetLanguageResource(LanguageResourceType type, CultureInfo culture, Boolean fallback)
		{
			EnsureLoaded();

			ILanguageResource result = _languageResources.Find(delegate(ILanguageResource resource)
			{
			return (resource.Type == type) && (AreCulturesEqual(resource.Culture, culture));
			}
			);

			if (result != null)
				return result;

			if (fallback)
			{
				return _languageResources.Find(delegate(ILanguageResource resource)
				{
					return (resource.Type == type) && (resource.Culture.AreCompatible(culture));
				}
				);
			}
	
			return null;
		}

		/// <summary>
		/// Ignores culture and returns the first resource of the type in list order, or null.
		/// </summary>
		public ILanguageResource GetLanguageResource(LanguageResourceType type)
		{
			EnsureLoaded();

			return _languageResources.Find(delegate(ILanguageResource resource)
			{
				return (resource.Type == type);
			}
			);
		}

		/// <summary>
		/// AsReadOnly wraps the live list, so later adds and removes show through the returned
		/// collection; the GetResources overloads return filtered copies instead.
		/// </summary>
		public ReadOnlyCollection<ILanguageResource> Resources
		{
			get
			{
				EnsureLoaded();
				return _languageResources.AsReadOnly();
				
			}
		}

		public ReadOnlyCollection<ILanguageResource> GetResources(LanguageResourceType type)
		{
			EnsureLoaded();

			List<ILanguageResource> resources = _languageResources.FindAll(delegate(ILanguageResource resource)
			{
				return resource.Type == type;
			}
			);

			return new ReadOnlyCollection<ILanguageResource>(resources);
		}

		public ReadOnlyCollection<ILanguageResource> GetResources(CultureInfo culture)
		{
			EnsureLoaded();

			List<ILanguageResource> resources = _languageResources.FindAll(delegate(ILanguageResource resource)
			{
				return AreCulturesEqual(resource.Culture, culture);
			}
			);

			return new ReadOnlyCollection<ILanguageResource>(resources);
		}

		public ReadOnlyCollection<ILanguageResource> GetResources(Predicate<ILanguageResource> predicate)
		{
			EnsureLoaded();

			List<ILanguageResource> resources = _languageResources.FindAll(predicate);

			return new ReadOnlyCollection<ILanguageResource>(resources);
		}

		/// <summary>
		/// The existing entry is found by the exact-culture lookup, so a resource whose culture is
		/// only compatible stays next to the new one.
		/// </summary>
		public ILanguageResource AddResource(LanguageResourceType type, Byte[] data, CultureInfo culture)
		{
			EnsureLoaded();

			if (data == null) 
				throw new ArgumentNullException("data");

			FileBasedLanguageResource languageResource = new FileBasedLanguageResource(type, culture, data);

			// When a resource of the same type and culture already exists, it is removed first, so
			// the group holds at most one per type and culture.
			if (!IsResourceInherited(languageResource))
			{
				// Reached only when the lookup found a match, so RemoveResource never receives
				// null here.
				RemoveResource(GetLanguageResource(languageResource.Type, languageResource.Culture));
			}

			_languageResources.Add(languageResource);

			return languageResource;
			
		}

		/// <summary>
		/// The null check runs before loading, so a null argument throws without touching the file.
		/// </summary>
		public void RemoveResource(ILanguageResource resource)
		{
			if(resource == null)
				throw new  ArgumentNullException("resource");
			
			EnsureLoaded();
			_languageResources.Remove(resource);	
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Adds to the current resource list without clearing it, and sets the id only when
		/// UniqueId is present and non-empty.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			
			// Attributes are read while the reader sits on the group start element. If there is no
			// such element, GetAttribute yields null and the loop below ends at end of input.
			reader.ReadToFollowing("LanguageResourceGroup");
			
			if (!String.IsNullOrEmpty(reader.GetAttribute("UniqueId")))
			{
				_id = new Guid(reader.GetAttribute("UniqueId"));
			}
		
			_name = reader.GetAttribute("Name");
			_description = reader.GetAttribute("Description");
			
			// On the first pass the reader is still on the group start element, which the else
			// branch steps over. Each LanguageResource element goes to
			// FileBasedLanguageResource.ReadXml, and the loop depends on that call moving the
			// reader past the element; other nodes are skipped one Read at a time. A self-closing
			// group has no EndElement, so the loop then ends only when Read returns false.
			while (reader.NodeType != XmlNodeType.EndElement || reader.Name != "LanguageResourceGroup")
			{	
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name == "LanguageResource")
					{
						FileBasedLanguageResource languageResource = new FileBasedLanguageResource();
						languageResource.ReadXml(reader); 
						_languageResources.Add(languageResource);
					}
					else
					{
						if (!reader.Read())
						{
							return;
						}
					}
				}
				else if (!reader.Read())
				{
					return;
				}
			}
		}

		/// <summary>
		/// The element and attribute names match the ones ReadXml looks for, so a saved template
		/// loads back with the same id, name, description and resources. A null Name or Description
		/// is left out and reads back as null.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			EnsureLoaded();

			writer.WriteStartElement("LanguageResourceGroup");
			String id = this.Id.ToString();
			writer.WriteAttributeString("UniqueId", id);

			if (Name != null)
				writer.WriteAttributeString("Name", Name);

			if (Description != null)
				writer.WriteAttributeString("Description", Description);

			// Every entry in the list was created as a FileBasedLanguageResource, either by
			// AddResource or by ReadXml, and this cast depends on that.
			foreach (ILanguageResource resource in _languageResources)
			{
				var x = resource as FileBasedLanguageResource;

				x.WriteXml(writer);

			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes the current object to the given stream.
		/// </summary>
		/// <param name="stream">The stream to which to serialize the object.</param>
		public void Save(Stream stream)
		{
			EnsureLoaded();

			// By default the XmlWriter leaves the stream open when disposed, and the file-based
			// Save closes the stream with its own using block. Disposing the writer flushes the
			// output.
			using (XmlWriter writer = XmlWriter.Create(stream))
			{
				writer.WriteStartDocument();
				WriteXml(writer);
			
				writer.WriteEndDocument();
			}
		}

		/// <summary>
		/// The flag is set only after Load returns, so a failed read leaves it unset and the next
		/// member access tries again.
		/// </summary>
		private void EnsureLoaded()
		{
			if (!_isLoaded)
			{
				if (!string.IsNullOrEmpty(FilePath))
				{
					using (Stream inputStream = File.OpenRead(_filePath))
					{
						Load(inputStream);
					}
				}

				_isLoaded = true;
			}
		}

        private void Load(Stream stream)
		{
			XmlReader reader;
			reader = XmlReader.Create(stream);
			ReadXml(reader);

		}

		/// <summary>
		/// True when the list holds no resource with this exact type and culture.
		/// </summary>
		private bool IsResourceInherited(ILanguageResource resource)
		{
			return (GetLanguageResource(resource.Type, resource.Culture) == null);
		}


		#endregion

		#region ILanguageResourceGroupTemplate Members
		/// <summary>
		/// Each entity is looked up by exact type and culture. Null Data removes a match if there
		/// is one, non-null Data replaces the match's data in place, and otherwise a new resource
		/// is added. Entities are handled in order, so a later entity for the same type and culture
		/// acts on the result of an earlier one.
		/// </summary>
		public void UpdateLanguageResources(IEnumerable<LanguageResourceEntity> languageResources)
		{
			EnsureLoaded();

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
