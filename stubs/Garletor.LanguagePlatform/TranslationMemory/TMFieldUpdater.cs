// Stand-in for the language platform's field updater (Garletor.LanguagePlatform.TranslationMemory): brings
// the fields of a stored memory in line with a wanted set.
using Garletor.LanguagePlatform.Core;

namespace Garletor.LanguagePlatform.TranslationMemory
{
    public class TMFieldUpdater
    {
        private readonly ITranslationMemoryService _service;
        private readonly object _container;
        private readonly PersistentObjectToken _tmId;

        public TMFieldUpdater(ITranslationMemoryService service, object container, PersistentObjectToken tmId)
        {
            _service = service;
            _container = container;
            _tmId = tmId;
        }

        /// <summary>
        /// Removes the fields the wanted set lacks (or holds with another value type), adds the ones
        /// the memory lacks, and adds missing picklist values.
        /// </summary>
        public void UpdateTm(FieldDefinitions current, FieldDefinitions wanted)
        {
            foreach (Field field in current)
            {
                Field other = wanted.Lookup(field.Name);
                if (other == null || other.ValueType != field.ValueType)
                {
                    _service.RemoveField(_container, _tmId, field.ResourceId);
                }
            }
            foreach (Field field in wanted)
            {
                Field existing = current.Lookup(field.Name);
                if (existing == null || existing.ValueType != field.ValueType)
                {
                    _service.AddField(_container, _tmId, field);
                    continue;
                }
                PicklistField list = field as PicklistField;
                PicklistField existingList = existing as PicklistField;
                if (list != null && existingList != null)
                {
                    foreach (PicklistItem item in list.Picklist)
                    {
                        if (!existingList.Picklist.Contains(item.Name))
                        {
                            _service.AddPicklistValue(_container, _tmId, existing.ResourceId, item.Name);
                        }
                    }
                }
            }
        }
    }
}
