/*
 * Exposes the wrapped entity's data through the business object and finds its child objects. Name
 * and Description read and write the objName and objDesc keys, and the typed getters and setters
 * in the region pass each call to Entity with its arguments unchanged. GetChildObject asserts view
 * permission on the organization scope, builds an id query holding only the child id, and runs it
 * through _getEnumerator with this object's connection, scope and id. Every member here reads
 * Entity, so it must be assigned before use.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// The entity's data as the business object shows it, and child lookups.
	/// </summary>
	public abstract partial class BusinessObjectProxy<T>
	{
		/// <summary>
		/// Gets or sets the name, kept under the shared objName key.
		/// </summary>
		public string Name
		{
			// Uses the same objName key as the entity classes, so the proxy and the entity read
			// and write the same stored value.
			get { return Entity.GetString("objName"); }
			set { Entity.SetProperty("objName", value); }
		}

		/// <summary>
		/// Gets or sets the description, kept under the shared objDesc key.
		/// </summary>
		public string Description
		{
			get { return Entity.GetString("objDesc"); }
			set { Entity.SetProperty("objDesc", value); }
		}

		/// <summary>
		/// Gets a child object of this object by its id, or null when there is none.
		/// </summary>
		public TInterface GetChildObject<TBusiness, TInterface, TProxy>(Guid childId, string objectType)
			where TBusiness : TInterface, new()
			where TInterface : IBusinessObjectProxy<TProxy>
			where TProxy : ICeafObjectProxy
		{
			// An empty string is rejected along with null, both as ArgumentNullException, because
			// the type is both the permission checked and the key of the query's object-type
			// entry.
			if (String.IsNullOrEmpty(objectType))
			{
				throw new ArgumentNullException("objectType");
			}
			((IBusinessObject)OrganizationScope).AssertPermission(objectType, "view");

			// SearchScope.Ids limits the query to the ids added to it; objectType here is the key
			// used on the next line to reach that type's entry in ObjectTypes.
			ICeafQuery query = CeafManagers.QueryManager.CreateQuery(SearchScope.Ids, QueryOptions.None, objectType);
			query.ObjectTypes[objectType].AddObject(childId);
			// Returning inside the loop stops after the first result, so the single-id query
			// yields at most one object.
			foreach (var item in _getEnumerator<TBusiness, TInterface, TProxy>(query, Connection, OrganizationScope, Id))
			{
				return item;
			}
			// When the query yields nothing the loop never runs, and the default of the interface
			// type, null, is returned.
			return default(TInterface);
		}

		#region ICustomDataEntity Members

		/// <summary>
		/// Each member below forwards to Entity with its arguments unchanged; no conversion,
		/// caching or checking happens here, so missing or mistyped properties behave as Entity
		/// makes them.
		/// </summary>
		public bool GetBit(string propertyName) { return Entity.GetBit(propertyName); }
		public bool[] GetBitArray(string propertyName) { return Entity.GetBitArray(propertyName); }
		public DateTime GetDateTime(string propertyName) { return Entity.GetDateTime(propertyName); }
		public DateTime[] GetDateTimeArray(string propertyName) { return Entity.GetDateTimeArray(propertyName); }
		public decimal GetDecimal(string propertyName) { return Entity.GetDecimal(propertyName); }
		public decimal[] GetDecimalArray(string propertyName) { return Entity.GetDecimalArray(propertyName); }
		public int GetInt32(string propertyName) { return Entity.GetInt32(propertyName); }
		public int[] GetInt32Array(string propertyName) { return Entity.GetInt32Array(propertyName); }
		public long GetInt64(string propertyName) { return Entity.GetInt64(propertyName); }
		public long[] GetInt64Array(string propertyName) { return Entity.GetInt64Array(propertyName); }
		/// <summary>
		/// readerSettings is passed on to Entity, which reads the stored XML into a new TValue.
		/// </summary>
		public TValue GetObject<TValue>(string propertyName, XmlReaderSettings readerSettings) where TValue : IXmlSerializable, new() { return Entity.GetObject<TValue>(propertyName, readerSettings); }
		public string GetString(string propertyName) { return Entity.GetString(propertyName); }
		public string[] GetStringArray(string propertyName) { return Entity.GetStringArray(propertyName); }
		public void SetProperty(string propertyName, decimal[] value) { Entity.SetProperty(propertyName, value); }
		public void SetProperty(string propertyName, long[] value) { Entity.SetProperty(propertyName, value); }
		public void SetProperty(string propertyName, int[] value) { Entity.SetProperty(propertyName, value); }
		public void SetProperty(string propertyName, bool[] value) { Entity.SetProperty(propertyName, value); }
		public void SetProperty(string propertyName, DateTime[] value) { Entity.SetProperty(propertyName, value); }
		public void SetProperty(string propertyName, string[] value) { Entity.SetProperty(propertyName, value); }
		/// <summary>
		/// This generic overload is picked only when a writerSettings argument is given; scalar and
		/// array values resolve to the non-generic overloads by their static type.
		/// </summary>
		public void SetProperty<TValue>(string propertyName, TValue value, XmlWriterSettings writerSettings) where TValue : IXmlSerializable { Entity.SetProperty(propertyName, value, writerSettings); }
		public void SetProperty(string propertyName, decimal value) { Entity.SetProperty(propertyName, value); }
		public void SetProperty(string propertyName, long value) { Entity.SetProperty(propertyName, value); }
		public void SetProperty(string propertyName, bool value) { Entity.SetProperty(propertyName, value); }
		public void SetProperty(string propertyName, DateTime value) { Entity.SetProperty(propertyName, value); }
		/// <summary>
		/// The string overload is the one the Name and Description setters call.
		/// </summary>
		public void SetProperty(string propertyName, string value) { Entity.SetProperty(propertyName, value); }

		#endregion
	}
}
