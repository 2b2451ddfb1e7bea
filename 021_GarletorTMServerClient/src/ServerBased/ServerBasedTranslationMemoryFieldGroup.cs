using System;
using System.Collections.Generic;
using System.Linq;

using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Client;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Client.ServerBased;
using Garletor.TMServer.Entities;
using Garletor.TMServer.Entities.DataContracts;

using ResultsResource = Garletor.LanguagePlatform.TranslationMemory.Resources.TranslationMemoryResources;
using FieldDefinitions = Garletor.LanguagePlatform.TranslationMemory.FieldDefinitions;

namespace Garletor.TMServer.Client.ServerBased
{
    /// <summary>
    /// Field group that works directly against the server for one TM. Nothing is cached: every read
    /// fetches the current definitions, and every change is sent as a FieldDefinitionUpdate built
    /// from this TM's token.
    /// </summary>
    internal class ServerBasedTranslationMemoryFieldGroup : TranslationMemoryClient, IFieldGroup
    {
        #region Constructors
        internal ServerBasedTranslationMemoryFieldGroup()
        {
        }

        public ServerBasedTranslationMemoryFieldGroup(TranslationMemory translationMemory, TranslationProviderServer translationMemoryServer)
            : base(translationMemory, translationMemoryServer)
        {
        }
        #endregion

        #region IFieldGroup Members
        public PicklistItem AddPicklistValue(PersistentObjectToken fieldId, string pickListValueName)
        {
            if (fieldId == null)
            {
                throw new ArgumentNullException("fieldId");
            }
            // An empty name is rejected too, with ArgumentNullException rather than
            // ArgumentException.
            if (String.IsNullOrEmpty(pickListValueName))
            {
                throw new ArgumentNullException("pickListValueName");
            }

            FieldDefinitionUpdate update = CreateFieldDefinitionUpdate();
            update.FieldId = fieldId;
            update.Name = new FieldName { PickListValueName = pickListValueName };

            var result = ServiceClient.FieldGroupUpdateOperation("garletor.tm.fg.addpkval", update);
            // A failed server result gives null rather than an exception. On success, the item ID
            // is the one the server assigned.
            PicklistItem picklistItem = null;
            if (result.Success)
            {
                picklistItem = new PicklistItem(pickListValueName);
                picklistItem.ID = result.NewFieldId.Id;
            }
            return picklistItem;
        }



        /// <summary>
        /// Adds a collection of fields to this FieldGroup object.
        /// </summary>
        /// <param name="fields">The field(s) to add. If null is passed, an ArgumentNullException is thrown.</param>
        /// <exception cref="ArgumentNullException">When fields is null</exception>
        public void AddRange(ICollection<Field> fields)
        {
            if (fields == null)
            {
                throw new ArgumentNullException("fields");
            }

            // Converted to an array so that both overloads share one server call.
            AddRange(fields.ToArray());
        }

        /// <summary>
        /// Adds an array of fields to this FieldGroup object.
        /// </summary>
        /// <param name="fields">The fields to add. If null is passed, an ArgumentNullException is thrown.</param>
        /// <exception cref="ArgumentNullException">When fields is null</exception>
        public void AddRange(Field[] fields)
        {
            if (fields == null)
            {
                throw new ArgumentNullException("fields");
            }

            FieldDefinitionUpdate update = CreateFieldDefinitionUpdate();
            update.Changed = new FieldDefinitions(fields);

            ServiceClient.AddFieldRange(update);
        }

        /// <summary>
        /// Same as Clear: removes every field definition.
        /// </summary>
        public void Delete()
        {
            Clear();
        }

        /// <summary>
        /// Description, Name and Id always throw NotSupportedException, on get and set.
        /// </summary>
        public string Description
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets or sets the name of this FieldGroup.
        /// </summary>
        public string Name
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public Guid Id
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets an enumerator of all fields that match a predicate.
        /// </summary>
        /// <param name="criteria">The predicate to match.</param>
        /// <returns>Returns an IEnumerator&lt;Field&gt; object.</returns>
        public IEnumerator<Field> GetEnumerator(Predicate<Field> criteria)
        {
            // Runs lazily: the server fetch and filtering start at the first MoveNext, not when
            // this method is called. Each enumeration fetches again.
            IEnumerator<Field> iter = GetCurrentFieldDefinitions().GetEnumerator();
            while (iter.MoveNext())
            {
                if (criteria(iter.Current))
                {
                    yield return iter.Current;
                }
            }
        }

        public void RemovePicklistValue(PersistentObjectToken fieldId, string pickListValueName)
        {
            if (fieldId == null)
            {
                throw new ArgumentNullException("fieldId");
            }
            if (String.IsNullOrEmpty(pickListValueName))
            {
                throw new ArgumentNullException("pickListValueName");
            }

            FieldDefinitionUpdate update = CreateFieldDefinitionUpdate();
            update.FieldId = fieldId;
            update.Name = new FieldName { PickListValueName = pickListValueName };

            ServiceClient.RemoveFieldPicklistValue(update);
        }

        public void RenameField(PersistentObjectToken fieldId, string name)
        {
            if (fieldId == null)
            {
                throw new ArgumentNullException("fieldId");
            }
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            FieldDefinitionUpdate update = CreateFieldDefinitionUpdate();
            update.FieldId = fieldId;
            update.Name = new FieldName { New = name };

            ServiceClient.RenameField(update);
        }

        public void RenamePicklistValue(PersistentObjectToken fieldId, string previousName, string newName)
        {
            if (fieldId == null)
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

            FieldDefinitionUpdate update = CreateFieldDefinitionUpdate();
            update.FieldId = fieldId;
            // Previous names the picklist value to rename, and New is its replacement.
            update.Name = new FieldName { Previous = previousName, New = newName };

            ServiceClient.ReplaceFieldName(update);
        }

        #endregion

        #region ICollection<Field> Members

        /// <summary>
        /// Adds a single field to this FieldGroup object.
        /// </summary>
        /// <param name="item">The field to add. If null is passed, an ArgumentNullException is thrown.</param>
        /// <exception cref="ArgumentNullException">When item is null</exception>
        public void Add(Field item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // A single field goes through AddRange as a one-element array, which makes one server
            // call.
            AddRange(new Field[] { item });
        }

        /// <summary>
        /// Removes all fields from this FieldGroup object.
        /// </summary>
        public void Clear()
        {
            // An update with no changed or deleted fields; the server call deletes every
            // definition for the TM.
            FieldDefinitionUpdate update = CreateFieldDefinitionUpdate();

            ServiceClient.DeleteFieldDefinitions(update);
        }

        /// <summary>
        /// Determines whether a field belong to this FieldGroup or not.
        /// </summary>
        /// <param name="item">The field to look for.</param>
        /// <returns>Returns true, if the field was found in this FieldGroup; otherwise false is returned.</returns>
        public bool Contains(Field item)
        {
            // Each Contains call is a server round trip.
            return GetCurrentFieldDefinitions().Contains(item);
        }

        /// <summary>
        /// Determines whether a field belong to this FieldGroup or not.
        /// </summary>
        /// <param name="fieldName">The name of the field to look for. If null is passed, an ArgumentNullException is thrown.</param>
        /// <returns>Returns true, if the field was found in this FieldGroup; otherwise false is returned.</returns>
        /// <exception cref="ArgumentNullException">When fieldName is null</exception>
        public bool Contains(string fieldName)
        {
            // Empty names are also rejected with ArgumentNullException.
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }

            return GetCurrentFieldDefinitions().Contains(fieldName);
        }

        /// <summary>
        /// Copies the field within this FieldGroup to an array starting at a specified index.
        /// </summary>
        /// <param name="array">The array to where the field should be copied.</param>
        /// <param name="arrayIndex">The index of the array at which to start copying fields.</param>
        /// <exception cref="ArgumentNullException">When array is null</exception>
        /// <exception cref="IndexOutOfRangeException">When arrayIndex is &lt; 0</exception>
        /// <exception cref="IndexOutOfRangeException">When destinationIndex + CurrentFieldDefinitions.Count &gt; array.Length</exception>
        public void CopyTo(Field[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // A negative start index throws before any server call is made.
            if (arrayIndex < 0)
            {
                throw new IndexOutOfRangeException();
            }

            // Fetched once, so the space check and the copy see the same definitions. With array
            // length 10 and arrayIndex 7 there is room for 3, so 4 definitions throw.
            FieldDefinitions CurrentFieldDefinitions = GetCurrentFieldDefinitions();
            if (CurrentFieldDefinitions.Count > (array.Length - arrayIndex))
            {
                throw new IndexOutOfRangeException("CurrentFieldDefinitions.Count > (array.Length - arrayIndex)");
            }

            int i = arrayIndex;
            foreach (var field in CurrentFieldDefinitions)
            {
                array[i] = field;
                i++;
            }
        }

        /// <summary>
        /// Gets the number of fields contained in this FieldGroup object.
        /// </summary>
        public int Count
        {
            get
            {
                // Read from the server on every access, so it can differ between two calls.
                return GetCurrentFieldDefinitions().Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this FieldGroup object is read-only or not.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Removes the specified field from the collection in this FieldGroup object.
        /// </summary>
        /// <param name="item">The field to be removed. If null is passed, an ArgumentNullException is thrown.</param>
        /// <returns>Returns true, if the field was found and removed; otherwise false is returned.</returns>
        /// <exception cref="ArgumentNullException">When item is null</exception>
        public bool Remove(Field item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return Remove(new[] { item });
        }

        /// <summary>
        /// Removes the specified field(s) from a collection in this FieldGroup object.
        /// </summary>
        /// <param name="fields">The array of field(s) to be removed. If null is passed, an ArgumentNullException is thrown.</param>
        /// <returns>Returns true, if one or more field was found and removed; otherwise false is returned.</returns>
        /// <exception cref="ArgumentNullException">When fields is null</exception>
        public bool Remove(Field[] fields)
        {
            if (fields == null)
            {
                throw new ArgumentNullException("fields");
            }

            FieldDefinitionUpdate update =CreateFieldDefinitionUpdate();
            update.Deleted = new FieldDefinitions(fields);

            // The result is the server's Success flag for the whole batch.
            var status = ServiceClient.RemoveField(update);

            return status.Success;
        }

        /// <summary>
        /// Gets a field object within this FieldGroup denoted by its name.
        /// </summary>
        /// <param name="name">The name of the field to get.</param>
        /// <returns>Returns a Field object.</returns>
        public Field this[string name]
        {
            get
            {
                // Fetches all definitions to look up one name.
                return GetCurrentFieldDefinitions()[name]; ;
            }
        }

        #region Helpers
        /// <summary>
        /// Copies this TM's token into the entity type sent to the server. ReturnCurrentDefinitions
        /// is set on every update built here.
        /// </summary>
        private TMServer.Entities.FieldDefinitionUpdate CreateFieldDefinitionUpdate()
        {
            TMServer.Entities.FieldDefinitionUpdate data = new TMServer.Entities.FieldDefinitionUpdate
            {
                TemplateOrganizationId = TMOrganizationId,
                TMToken = new TMServer.Entities.TMToken
                {
                    Token = this.TMToken.Token,
                    ContainerId = this.TMToken.ContainerId,
                    OrganizationId = this.TMToken.OrganizationId,
                    TranslationMemoryGuid = this.TMToken.TranslationMemoryGuid
                },
                ReturnCurrentDefinitions = true
            };
            return data;
        }

        private FieldDefinitions GetCurrentFieldDefinitions()
        {
            return ServiceClient.GetCurrentFieldDefinitions(this.TMToken);
        }
        #endregion

        /// <summary>
        /// Replaces the full field group definition for the TM
        /// </summary>
        /// <param name="fields">The new set of field definitions for the TM.</param>
        public void UpdateFields(ICollection<Field> fields)
        {
            // A null set throws before the original definitions are fetched.
            if (fields == null)
            {
                throw new ArgumentNullException("fields");
            }

            TMFieldUpdaterData updater = CreateUpdater(fields);
            // Replaces the whole definition set, and BreakTemplateLink is set on every call.
            updater.BreakTemplateLink = true;

            using (var objectProvider = Connect<IObjectProvider>())
            {
                objectProvider.Execute("garletor.tm.updateTmfields", null, null, updater);
            }
        }

        private TMFieldUpdaterData CreateUpdater(ICollection<Field> fields)
        {
            // OriginalFields is fetched from the server just before sending, so it reflects the
            // definitions at call time.
            var updater = new TMFieldUpdaterData
                              {
                                  OrganisationId = TMOrganizationId,
                                  TmContainerId = TMContainerId,
                                  NewFields = new FieldDefinitions(fields),
                                  OriginalFields = GetCurrentFieldDefinitions(),
                                  TranslationMemoryId = TMPersistentObjectToken
                              };

            return updater;
        }
        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Delegates to the generic enumerator, so both kinds of enumeration fetch from the
            // server.
            return ((IEnumerable<Field>)this).GetEnumerator();
        }

        #endregion

        #region IEnumerable<Field> Members

        public IEnumerator<Field> GetEnumerator()
        {
            // Each enumeration fetches a fresh snapshot from the server.
            return GetCurrentFieldDefinitions().GetEnumerator();
        }
        #endregion

    }
}
