// Stand-in for the language platform's field and language resource groups (Garletor.LanguagePlatform.TranslationMemoryApi):
// the fields of a memory or a template, and the language resources a memory or template holds.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.LanguagePlatform.TranslationMemoryApi
{
    public interface IFieldGroup : ICollection<Field>
    {
        Field this[string name] { get; }

        PicklistItem AddPicklistValue(PersistentObjectToken fieldId, string pickListValueName);

        /// <summary>Makes the group's fields the given ones.</summary>
        void UpdateFields(ICollection<Field> fields);
    }

    public interface IFieldGroupTemplate : IFieldGroup
    {
        Guid Id { get; }
    }

    public interface ILanguageResource
    {
        LanguageResourceType Type { get; }

        CultureInfo Culture { get; }

        byte[] Data { get; set; }

        System.IO.Stream ReadData();
    }

    public interface ILanguageResourceGroup
    {
        ReadOnlyCollection<ILanguageResource> Resources { get; }

        ILanguageResource GetLanguageResource(LanguageResourceType type, CultureInfo culture, bool fallback);

        ReadOnlyCollection<ILanguageResource> GetResources(LanguageResourceType type);

        void RemoveResource(ILanguageResource resource);

        /// <summary>Adds, replaces or (for null data) removes the resources of each type and culture.</summary>
        void UpdateLanguageResources(IEnumerable<LanguageResourceEntity> languageResources);
    }

    public interface IFileBasedLanguageResourceGroupTemplate : ILanguageResourceGroup
    {
    }

    public interface IServerBasedLanguageResourceGroupTemplate : ILanguageResourceGroup
    {
        Guid Id { get; }
    }

    public interface IDefaultLanguageResourceProvider
    {
    }

    /// <summary>A language resource as data: its type, culture and content.</summary>
    public class LanguageResourceEntity
    {
        public LanguageResourceEntity()
        {
        }

        public LanguageResourceEntity(LanguageResourceType type, CultureInfo culture, byte[] data)
        {
            Type = type;
            Culture = culture;
            Data = data;
        }

        public LanguageResourceType Type { get; set; }

        public CultureInfo Culture { get; set; }

        public byte[] Data { get; set; }

        public string GetDataAsUTF8String()
        {
            return Data == null ? null : Encoding.UTF8.GetString(Data);
        }
    }
}
