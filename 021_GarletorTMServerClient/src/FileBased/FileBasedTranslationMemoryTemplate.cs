using System;
using System.IO;
using System.Xml;
using Garletor.LanguagePlatform.TranslationMemoryApi;

namespace Garletor.TMServer.Client.FileBased
{
	/// <summary>
	/// A translation memory template: a named description, created new or read from a template
	/// file's TranslationMemoryTemplate element.
	/// </summary>
	class FileBasedTranslationMemoryTemplate : ITranslationMemoryTemplate
	{
		public FileBasedTranslationMemoryTemplate(string name)
		{
			Id = Guid.NewGuid();
			Name = name;
		}

		/// <summary>
		/// Reads the template from the stream; nothing is read from it later.
		/// </summary>
		public FileBasedTranslationMemoryTemplate(Stream stream)
		{
			XmlReader reader = XmlReader.Create(stream);
			reader.ReadToFollowing(TemplateXmlIdentifiers.ElementFileBasedTmTemplate);
			if (!String.IsNullOrEmpty(reader.GetAttribute(TemplateXmlIdentifiers.AttributeUniqueId)))
			{
				Id = new Guid(reader.GetAttribute(TemplateXmlIdentifiers.AttributeUniqueId));
			}
			Name = reader.GetAttribute(TemplateXmlIdentifiers.AttributeName);
			Description = reader.GetAttribute(TemplateXmlIdentifiers.AttributeDescription);
		}

		public Guid Id { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }
	}
}
