/*
 * Exposes a field group template held on the server as an editable collection of fields. Reads go
 * to CurrentDefinitions, the FieldDefinitions stored on the wrapped entity. Most edits build a
 * FieldDefinitionUpdate with CreateUpdate and fill its Changed or Deleted set. They send it
 * through ServiceClient.UpdateTemplate and replace CurrentDefinitions with the definitions that
 * call returns. UpdateFields instead runs a server command carrying both the old and the new field
 * sets, and it refuses to run while the server reports an update in progress. Fields are located
 * by the Guid in their ResourceId, which IndexField assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.Providers;
using Garletor.TMServer.Api.ObjectModel;
using Garletor.TMServer.Entities;

namespace Garletor.TMServer.Client.ServerBased
{
	public class ServerBasedFieldGroupTemplate : 
		TranslationEntity<ITMFieldGroupTemplate>, IFieldGroupTemplate
	{
		internal ServerBasedFieldGroupTemplate()
		{
		}

		public ServerBasedFieldGroupTemplate(
			ITMFieldGroupTemplate template,
			TranslationProviderServer translationMemoryServer)
			: base(template, translationMemoryServer)
		{
		}

		/// <summary>
		/// Reads and writes go straight to the entity. The setter is private, so the local view
		/// changes only when this class stores the result of an update.
		/// </summary>
		public FieldDefinitions CurrentDefinitions
		{
			get { return Entity.FieldDefinitions; }
			private set { Entity.FieldDefinitions = value; }
		}

		public bool IsUpdating
		{
			get { return GetUpdatingStatus(); }
		}

        /// <summary>
        /// Builds a local-scope query for this template's id that asks only for the "tmfgUpdating"
        /// definition. It fetches the object through an object provider that is disposed afterwards
        /// and returns its Updating flag, so each IsUpdating read costs a server round trip.
        /// </summary>
        private bool GetUpdatingStatus()
        {
			var query = CeafManagers.QueryManager.CreateQuery(Garletor.Enterprise.Api.SearchScope.Local);
            query.AddObjectType(CeafManagers.QueryManager.CreateCeafObjectType("garletor.tmserver.tmfgt", Garletor.Enterprise.Api.QueryOptions.ShowMetadata));
            query.ObjectTypes["garletor.tmserver.tmfgt"].AddObject(Id);
            query.ObjectTypes["garletor.tmserver.tmfgt"].AddDefinition("tmfgUpdating");

            using (var objectProvider = ServerConnection.CreateInstanceProvider<Garletor.Enterprise.Api.Providers.IObjectProvider>())
            {
                var collection = objectProvider.GetObjectCollection(Entity.OrganizationGuid, Entity.ParentGuid, query);
                var result = collection.GetObject<ITMFieldGroupTemplate>(Id);

                return result.Updating;
            }
        }

		/// <summary>
		/// A null token or an empty Guid raises ArgumentNullException, and a field that is not a
		/// PicklistField raises ArgumentException. The value is added to the local field's picklist
		/// and the whole field is sent as changed. The item returned is the one created locally,
		/// not one read back from the server.
		/// </summary>
		public PicklistItem AddPicklistValue(
			PersistentObjectToken fieldId, string pickListValueName)
		{
			if (fieldId == null || fieldId.Guid == Guid.Empty)
			{
				throw new ArgumentNullException("fieldId");
			}

			if (string.IsNullOrEmpty(pickListValueName))
			{
				throw new ArgumentNullException("pickListValueName");
			}

			var field = GetFieldById(fieldId) as PicklistField;
			if (field == null)
			{
				throw new ArgumentException(
					"The specified field is not a picklist field.", "fieldId");
			}

			var result = field.Picklist.Add(pickListValueName);
			var update = CreateUpdate();
			update.Changed.Add(field);
			CurrentDefinitions = ServiceClient.UpdateTemplate(update);

			return result;
		}	

		public void AddRange(ICollection<Field> fields)
		{
			if (fields == null) throw new ArgumentNullException("fields");
			AddRange(fields.ToArray());
		}

		/// <summary>
		/// Every field is given a ResourceId Guid before it is sent, so GetFieldById can find it
		/// later. An empty array still sends an update with an empty Changed set.
		/// </summary>
		public void AddRange(Field[] fields)
		{
			if (fields == null) throw new ArgumentNullException("fields");
			var update = CreateUpdate();
			foreach(Field field in fields)
			{
				IndexField(field);
				update.Changed.Add(field);
			}
			CurrentDefinitions = ServiceClient.UpdateTemplate(update);
		}

		public void Delete()
		{
			// Delete only removes every field through Clear. This code does not remove the
			// template itself.
			Clear();
		}
        
		/// <summary>
		/// This is an iterator method, so the null check on criteria runs on the first MoveNext
		/// call, not when the enumerator is requested.
		/// </summary>
		public IEnumerator<Field> GetEnumerator(Predicate<Field> criteria)
		{
			if (criteria == null) throw new ArgumentNullException("criteria");
			using(var iter = GetEnumerator())
			{
				while (iter.MoveNext())
				{
					if (criteria(iter.Current)) yield return iter.Current;
				}
			}
		}

		public void RemovePicklistValue(PersistentObjectToken fieldId, string pickListValueName)
		{
			if (fieldId == null || fieldId.Guid == Guid.Empty)
			{
				throw new ArgumentNullException("fieldId");
			}

			if (string.IsNullOrEmpty(pickListValueName))
			{
				throw new ArgumentNullException("pickListValueName");
			}

			var field = GetFieldById(fieldId) as PicklistField;
			if (field == null)
			{
				throw new ArgumentException(
					"The specified field is not a picklist field.", "fieldId");
			}

			// Keeps every item whose name differs under invariant-culture, case-insensitive
			// comparison. For example, removing "red" drops both "Red" and "RED". If no item
			// matches, an update with the unchanged list is still sent.
			var items = new List<PicklistItem>();
			foreach (var item in field.Picklist)
			{
				if (!item.Name.Equals(pickListValueName, StringComparison.InvariantCultureIgnoreCase))
				{
					items.Add(item);
				}
			}

			// A new field is sent instead of the edited one. It keeps the old ResourceId so that
			// the server matches it to the existing field.
			var newField = new PicklistField(field.Name, field.ValueType, items)
				{
					ResourceId = field.ResourceId
				};
			var update = CreateUpdate();
			update.Changed.Add(newField);
			CurrentDefinitions = ServiceClient.UpdateTemplate(update);
		}

		public void RenameField(PersistentObjectToken fieldId, string name)
		{
			if (fieldId == null || fieldId.Guid == Guid.Empty)
			{
				throw new ArgumentNullException("fieldId");
			}

			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			// GetFieldById throws ArgumentException when no field has this id. The copy changes
			// only the name.
			var oldField = GetFieldById(fieldId);
			var newField = new Field(oldField) { ResourceId = oldField.ResourceId, Name = name };
			var update = CreateUpdate();
			update.Changed.Add(newField);
			CurrentDefinitions = ServiceClient.UpdateTemplate(update);
		}

		public void RenamePicklistValue(PersistentObjectToken fieldId, string previousName, string newName)
		{
			if (fieldId == null || fieldId.Guid == Guid.Empty)
			{
				throw new ArgumentNullException("fieldId");
			}

			if (string.IsNullOrEmpty(previousName))
			{
				throw new ArgumentNullException("previousName");
			}

			if (string.IsNullOrEmpty(newName))
			{
				throw new ArgumentNullException("newName");
			}

			var field = GetFieldById(fieldId) as PicklistField;
			if (field == null)
			{
				throw new ArgumentException(
					"The specified field is not a picklist field.", "fieldId");
			}

			// Matching items are replaced in place, so the picklist order is kept. Each
			// replacement is built from the new name alone, and if several items match
			// case-insensitively, each of them becomes newName.
			var items = new List<PicklistItem>();
			foreach (var item in field.Picklist)
			{
				if (!item.Name.Equals(previousName, StringComparison.InvariantCultureIgnoreCase))
				{
					items.Add(item);
				}
				else
				{
					items.Add(new PicklistItem(newName));
				}
			}

			var newField = new PicklistField(field.Name, field.ValueType, items)
				{
					ResourceId = field.ResourceId
				};
			var update = CreateUpdate();
			update.Changed.Add(newField);
			CurrentDefinitions = ServiceClient.UpdateTemplate(update);
		}

		public Field this[string name]
		{
			get { return CurrentDefinitions[name]; }
		}

		/// <summary>
		/// The server flag is checked before the command is executed. The command asks for
		/// asynchronous processing, and afterwards CurrentDefinitions is set to the requested
		/// fields rather than to definitions read back from the server.
		/// </summary>
		public void UpdateFields(ICollection<Field> fields)
		{
            if (!IsUpdating)
            {
                var data = CreateUpdater(fields);
                using (var provider = Connect<Garletor.Enterprise.Api.Providers.IObjectProvider>())
                {
                    provider.Execute("garletor.tm.updtmpltfields", null, null, data);
                    CurrentDefinitions = data.NewFields;
                }
            }
            else
            {
                throw new InvalidOperationException(
                    "Cannot update this template - a prior update is already in progress.");
            }
		}

		/// <summary>
		/// OriginalFields carries the definitions held before the call, so the command receives
		/// both the previous and the requested field sets.
		/// </summary>
		private TemplateFieldUpdaterData CreateUpdater(ICollection<Field> fields)
		{
			return new TemplateFieldUpdaterData
				{
					OrganisationId = Entity.OrganizationGuid,
					NewFields = new FieldDefinitions(fields),
					OriginalFields = CurrentDefinitions,
					TemplateId = Id,
					UpdateAsynchronously = true
				};
		}

		#region ICollection<Field> Members

		public void Add(Field item)
		{
			if (item == null) throw new ArgumentNullException("item");
			AddRange(new[] {item});
		}

		public void Clear()
		{
			var update = CreateUpdate();

            foreach (var field in CurrentDefinitions)
            {
                // Deleted is created only inside the loop. For an empty template the update is
                // sent with Deleted still null.
                if (update.Deleted == null) update.Deleted = new FieldDefinitions();
                update.Deleted.Add(field);
			}
			CurrentDefinitions = ServiceClient.UpdateTemplate(update);
		}

		public bool Contains(Field item)
		{
			return CurrentDefinitions.Contains(item);
		}

		public void CopyTo(Field[] array, int arrayIndex)
		{
			if (array == null) throw new ArgumentNullException("array");
			if (arrayIndex < 0) throw new IndexOutOfRangeException();
			if (CurrentDefinitions != null)
			{
				// The fields must fit in the space after arrayIndex. For example, 3 fields with
				// array length 4 and index 2 gives 3 > 2, which throws. When CurrentDefinitions is
				// null, nothing is copied.
				if (CurrentDefinitions.Count > ((array.Length)-arrayIndex))
				{
					throw new IndexOutOfRangeException(
						"FieldDefinitions.Count > (array.Length - arrayIndex)");
				}
				int index = arrayIndex;
				foreach (Field field in CurrentDefinitions)
				{
					array[index++] = field;
				}
			}
		}

		public int Count
		{
			get { return CurrentDefinitions.Count;}
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(Field item)
		{
			// An item that is not present returns false without contacting the server.
			if (!CurrentDefinitions.Contains(item)) return false;
			var update = CreateUpdate();
            update.Deleted = new FieldDefinitions();
			update.Deleted.Add(item);

			CurrentDefinitions = ServiceClient.UpdateTemplate(update);
			return true;
		}
		#endregion

		#region IFieldDefinitions Members

		public bool Contains(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName))
			{
				throw new ArgumentNullException("fieldName");
			}

			return CurrentDefinitions.Contains(fieldName);
		}

		#endregion

		#region IEnumerable<Field> Members

		public IEnumerator<Field> GetEnumerator()
		{
			return CurrentDefinitions.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((System.Collections.Generic.IEnumerable<Field>)this).GetEnumerator();
		}

		#endregion

		#region Static members

		internal static void IndexFields(FieldDefinitions definitions)
		{
			// A null definitions argument is ignored, and every field in it is indexed in turn.
			if (definitions != null)
			{
				var iter = definitions.GetEnumerator();
				while (iter.MoveNext()) IndexField(iter.Current);
			}
		}

		internal static void IndexField(Field field)
		{
			if (field != null)
			{
				// A missing token is created and an empty Guid is replaced, while an existing
				// non-empty Guid is kept. Indexing a field twice therefore leaves its id
				// unchanged.
				if (field.ResourceId == null)
					field.ResourceId = new PersistentObjectToken();
				if (field.ResourceId.Guid == Guid.Empty)
					field.ResourceId.Guid = Guid.NewGuid();
			}
		}

		internal Field GetFieldById(PersistentObjectToken token)
		{
			return GetFieldById(token, true);
		}

		internal Field GetFieldById(PersistentObjectToken token, bool throwIfNotFound)
		{
			if (token == null) throw new ArgumentNullException("token");
			return GetFieldById(token.Guid, throwIfNotFound);
		}

		internal Field GetFieldById(Guid id)
		{
			if (id == Guid.Empty) throw new ArgumentNullException("id");
			return GetFieldById(id, true);
		}

		/// <summary>
		/// A linear search where the first match wins. Every enumerated field needs a non-null
		/// ResourceId. When throwIfNotFound is false, a miss returns null.
		/// </summary>
		internal Field GetFieldById(Guid id, bool throwIfNotFound)
		{
			var iter = GetEnumerator();
			while (iter.MoveNext())
			{
				if (iter.Current.ResourceId.Guid == id) return iter.Current;
			}
			if (throwIfNotFound)
			{
				throw new ArgumentException("Field with specified id not found.", "id");
			}
			return null;
		}

		internal Field GetFieldByName(string name, bool throwIfNotFound)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			var iter = GetEnumerator();
			while (iter.MoveNext())
			{
				// Uses the default string Equals, so the match is exact and case-sensitive, unlike
				// the picklist value matching above.
				if (iter.Current.Name.Equals(name)) return iter.Current;
			}
			if (throwIfNotFound)
			{
				throw new ArgumentException(
					"Field with specified id not found.", "name");
			}
			return null;
		} 
		#endregion

		/// <summary>
		/// Each update starts with an empty Changed set and no Deleted set, and it is tied to this
		/// template through its organization and unique id.
		/// </summary>
		private FieldDefinitionUpdate CreateUpdate() {
            return new FieldDefinitionUpdate()
            {
                Changed = new FieldDefinitions(),
                TemplateOrganizationId = Entity.OrganizationGuid,
                TemplateId = Entity.UniqueId,
            };
        }
	}
}
