/*
 * Keeps one object proxy inside an object collection that travels as XML, together with that
 * object's id, so the typed entity can be rebuilt after deserialization by looking the id up in
 * the collection. FieldGroupTemplateUpdate applies this to field group templates, adds a lazily
 * built security context and update payload, and searches the template's field definitions by
 * token or by name through one shared predicate scan.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using static Garletor.Enterprise.Api.Factories.CeafManagers;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.TMServer.Api.ObjectModel;
using Garletor.TMServer.Entities.ObjectModel;

namespace Garletor.TMServer.Entities
{
	/// <summary>
	/// Single-ceaf object entity.
	/// </summary>
	/// <typeparam name="T">Specific type of ceaf object.</typeparam>
	[DataContract]
	public abstract class SingleCeafEntity<T> where T : ICeafObjectProxy
	{
		/// <summary>
		/// Not a data member: after deserialization it stays null until CurrentEntity first reads
		/// it back from _genericObjects by _currentEntityId.
		/// </summary>
		private T _currentEntity;
		private ICeafObjectCollection _genericObjects;
		private Guid _currentEntityId;

		public SingleCeafEntity()
		{
		}

		/// <summary>
		/// Guid of current entity.
		/// </summary>
		[DataMember(IsRequired = false, Order = 1)]
		public Guid CurrentEntityId
		{
			get { return _currentEntityId; }
			set { _currentEntityId = value; }
		}

		/// <summary>
		/// XML representation of all the Ceaf Objects.
		/// </summary>
		[DataMember(IsRequired = false, Order = 2)]
		public string GenericObjectXml
		{
			get 
			{ 
				return null == _genericObjects ? null : _genericObjects.ToXml();
			}
			set
			{
				// A null value drops the whole collection, so no later lookup of CurrentEntity can
				// succeed from it.
				_genericObjects = null == value ? null : ObjectModelManager.CreateCeafObjectCollection(value);
			}
		}

		/// <summary>
		/// The actual entity that is updated.
		/// </summary>
		public T CurrentEntity
		{
			get
			{
				// The lookup runs only once the XML and a non-empty id are both present; the
				// result is cached, so later reads skip the collection.
				if (null == _currentEntity &&
					null != _genericObjects &&
					Guid.Empty != _currentEntityId)
				{
					_currentEntity = _genericObjects.GetObject<T>(_currentEntityId);
				}
				return _currentEntity;
			}
			set
			{
				if (null != value)
				{
					if (null == _genericObjects)
					{
						_genericObjects = ObjectModelManager.CreateCeafObjectCollection();
					}
					else
					{
						// The object under the previous id is removed first, so replacing the
						// entity does not leave the old one serialized beside the new one.
						_genericObjects.Remove(_currentEntityId);
					}

					_genericObjects.Add(value);
					_currentEntityId = value.UniqueId;
					_currentEntity = value;
				}
				else
				{
					// With no id or no collection there is nothing to remove, and the setter
					// changes nothing.
					if (Guid.Empty != _currentEntityId &&
						null != _genericObjects)
					{
						_genericObjects.Remove(_currentEntityId);
						_currentEntityId = Guid.Empty;
					}
				}
			}
		}
	}

	/// <summary>
	/// Represents updated field group template information on the client.
	/// </summary>
	[DataContract]
	public class FieldGroupTemplateUpdate : SingleCeafEntity<ITMFieldGroupTemplate>
	{
		private TMSecurityContext _securityContext;
		private FieldGroupUpdate _update = null;

		public FieldGroupTemplateUpdate() : base()
		{
		}

		public FieldGroupTemplateUpdate(ITMFieldGroupTemplate currentTemplate) : this()
		{
			if (null == currentTemplate)
			{
				throw new ArgumentNullException("currentTemplate");
			}

			Template = currentTemplate;
		}

		public TMSecurityContext SecurityContext
		{
			get
			{
				if (null == _securityContext)
				{
					// Built once from the entity current at first read and then cached, so an
					// entity must be set beforehand and later changes to Template do not rebuild
					// it.
					_securityContext = new TMSecurityContext(CurrentEntity.OrganizationGuid, CurrentEntity.ObjectType, CurrentEntity.UniqueId);
				}
				return _securityContext;
			}
		}
		
		public ITMFieldGroupTemplate Template
		{
			get { return CurrentEntity;}
			set{ CurrentEntity = value;}
		}

		/// <summary>
		/// Object reference to the field update.
		/// </summary>
		[DataMember(IsRequired = true, Order = 1)]
		public FieldGroupUpdate Update
		{
			get
			{
				if (null == _update)
				{
					// Created on first read so callers can fill the payload without null checks.
					_update = new FieldGroupUpdate();
				}
				return _update;
			}
			set
			{
				_update = value;
			}
		}

		public Field GetField(PersistentObjectToken id)
		{
			return GetField(id, true);
		}

		public Field GetField(String name)
		{
			return GetField(name, true);
		}

		public Field GetField(PersistentObjectToken id, bool throwIfNotFound)
		{
			if (null == id)
			{
				throw new ArgumentException("id");
			}

			Field field = FindField(delegate(Field item) 
			{
				// Both the Guid and the numeric Id must match; fields with no ResourceId never
				// match.
				return (null != item.ResourceId && item.ResourceId.Guid == id.Guid && item.ResourceId.Id == id.Id); 
			});

			if (throwIfNotFound && null == field)
			{
				throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Field with Id:{0} Not Found and throwIfNotFound == True.", id));
			}

			return field;
		}

		public Field GetField(String name, bool throwIfNotFound)
		{
			if (String.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			// Matching ignores case under the current culture, so "Client" and "client" find the
			// same field.
			Field field = FindField(delegate(Field item) { return item.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase); });

			if (throwIfNotFound && null == field)
			{
				throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Field with Name:{0} Not Found and throwIfNotFound == True.", name));
			}

			return field;
		}

		/// <summary>
		/// Find a field in the template based on the given criteria.
		/// </summary>
		/// <param name="criteria">Criteria to match.</param>
		/// <returns>The field that satisfies the specified criteria if found, null otherwise.</returns>
		public Field FindField(Predicate<Field> criteria)
		{
			if (null == criteria)
			{
				throw new ArgumentNullException("criteria");
			}

			// A linear scan in definition order, so when several fields satisfy the criteria the
			// first one wins.
			foreach (Field field in CurrentEntity.FieldDefinitions)
			{
				if (criteria(field))
				{
					return field;
				}
			}

			return null;
		}
	}
}
