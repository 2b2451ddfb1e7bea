/*
 * Presents a translation memory's user fields as a collection backed entirely by its
 * ITranslationMemoryService. Nothing is cached: each read, such as Count, Contains, the name
 * indexer or enumeration, fetches the field list again through GetFields. Each change calls the
 * matching service method with a null container and the memory's InternalId. Fields added through
 * Add or AddRange get service-issued resource tokens written back into them, and later rename,
 * picklist and remove calls use those tokens as field ids.
 */
using System;
using System.Collections.Generic;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.LanguagePlatform.Core;

namespace Garletor.TMServer.Client.FileBased
{
    internal class FileBasedTranslationMemoryFieldGroup : IFieldGroup

    {
        private FileBasedTranslationMemory _tm;
        public FileBasedTranslationMemoryFieldGroup(FileBasedTranslationMemory tm)
        {
            _tm = tm;
        }

        /// <summary>
        /// Asks the service for every field of the memory, drops system fields, and returns a new
        /// list on each call.
        /// </summary>
        private List<Field> GetFields()
        {
            List<Field> fields = new List<Field>();

            ITranslationMemoryService service = _tm.Descriptor.Service;
            foreach (Field field in service.GetFields(null /*container*/, _tm.InternalId))
            {
                if (!field.IsSystemField)
                    fields.Add(field);
            }

            return fields;
        }

        #region IFieldGroup Members

        public void Delete()
        {
            throw new NotImplementedException();
        }

        public string Description
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public   IEnumerator<Field> GetEnumerator(Predicate<Field> criteria)
        {
   			throw new NotImplementedException();
        }

        public Guid Id
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public string Name
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public void AddRange(System.Collections.Generic.ICollection<Field> fields)
        {
            ITranslationMemoryService service = _tm.Descriptor.Service;
            // Tokens are assigned by position, so the service's array must be in the same order as
            // the fields and at least as long. For example, fields A and B receive tokens[0] and
            // tokens[1].
            PersistentObjectToken[] tokens = service.AddFields(null /*container*/, _tm.InternalId, new FieldDefinitions(fields));
            int index = 0;
            foreach (Field f in fields)
            {
                f.ResourceId = tokens[index++];
            }
        }

        public void RenameField(PersistentObjectToken fieldId, string name)
        {
            if (fieldId == null || fieldId.Id == 0)
            {
                throw new ArgumentNullException("fieldId");
            }
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            _tm.Descriptor.Service.RenameField(null /*container*/, _tm.InternalId, fieldId, name);
        }

        public PicklistItem AddPicklistValue(PersistentObjectToken fieldId, string pickListValueName)
        {
            if (fieldId == null || fieldId.Id == 0)
            {
                throw new ArgumentNullException("fieldId");
            }
            if (String.IsNullOrEmpty(pickListValueName))
            {
                throw new ArgumentNullException("pickListValueName");
            }

            PersistentObjectToken token = _tm.Descriptor.Service.AddPicklistValue(null /*container*/, _tm.InternalId,
                fieldId, pickListValueName);

            // The returned item is built locally from the name and the new token's Id, rather than
            // read back from the service.
            return new PicklistItem(pickListValueName) { ID = token.Id };
        }

        public void RemovePicklistValue(PersistentObjectToken fieldId,
            string pickListValueName)
        {
            if (fieldId == null || fieldId.Id == 0)
            {
                throw new ArgumentNullException("fieldId");
            }
            if (String.IsNullOrEmpty(pickListValueName))
            {
                throw new ArgumentNullException("pickListValueName");
            }

            _tm.Descriptor.Service.RemovePicklistValue(null /*container*/, _tm.InternalId, fieldId, pickListValueName);
        }

        public void RenamePicklistValue(PersistentObjectToken fieldId,
            string previousName, string newName)
        {
            if (fieldId == null || fieldId.Id == 0)
            {
                throw new ArgumentNullException("fieldId");
            }
            if (String.IsNullOrEmpty(previousName))
            {
                throw new ArgumentNullException("previousName");
            }
            if (String.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException("newName");
            }

            _tm.Descriptor.Service.RenamePicklistValue(null /*container*/, _tm.InternalId, fieldId, previousName, newName);
        }

        #endregion


        #region ICollection<Field> Members

        public void Add(Field item)
        {
            // The token returned by the service is stored in the field, so that later calls such
            // as Remove can address it.
            PersistentObjectToken token = _tm.Descriptor.Service.AddField(null /*container*/, _tm.InternalId, item);
            item.ResourceId = token;
        }

        public void Clear()
        {
            // Iterates a fresh list from GetFields, so removing fields through the service during
            // the loop does not disturb the enumeration.
            foreach (Field field in this)
            {
                _tm.Descriptor.Service.RemoveField(null /*container*/, _tm.InternalId, field.ResourceId);
            }
        }

        /// <summary>
        /// Matches by name only, so a different Field object with the same name counts as
        /// contained.
        /// </summary>
        public bool Contains(Field item)
        {
            foreach (Field field in GetFields())
            {
                if (field.Name == item.Name)
                    return true;
            }

            return false;
        }

        public void CopyTo(Field[] array, int arrayIndex)
        {
            // Copies the current user fields; a target array that is too small makes List.CopyTo
            // throw.
            GetFields().CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return GetFields().Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes the field by its ResourceId and returns the service's result.
        /// </summary>
        public bool Remove(Field item)
        {
            return _tm.Descriptor.Service.RemoveField(null /*container*/, _tm.InternalId, item.ResourceId);
        }

        #endregion

        #region IEnumerable<Field> Members

        public IEnumerator<Field> GetEnumerator()
        {
            return GetFields().GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IResourceList<Field> Members


        public Field this[string name]
        {
            get {
                // Returns the first user field whose name is exactly equal, or null when none
                // matches.
                return GetFields().Find(delegate(Field f) {
                        return f.Name == name;
                    });
             }
        }

        public void UpdateFields(ICollection<Field> fields)
        {
            // Gives the updater the current user fields and the requested ones as two
            // FieldDefinitions. Unlike the other members, it reaches the service through
            // _tm.Service.
            TMFieldUpdater updater = new TMFieldUpdater(_tm.Service, null /*container*/, _tm.InternalId);
            updater.UpdateTm(new FieldDefinitions(GetFields()), new FieldDefinitions(fields));
        }


        public bool Contains(string fieldName)
        {
           // Uses the same name match as the indexer, reduced to whether any field was found.
           return GetFields().Find(delegate(Field f)
            {
                return f.Name == fieldName;
            }) != null;
        }

        #endregion
    }
}
