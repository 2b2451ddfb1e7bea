using System;

namespace Garletor.Enterprise.ObjectModel.Serialization
{
	/// <summary>
	/// Add the Ceaf attributes to any class that implements the
	/// <see cref="ICeafObject"/> interface to identify the type of the object and 
	/// the property fields that will be serialized.
	/// </summary>
	/// <example>
	/// <code>
	/// [CeafObject("ceaffile")]
	/// [CeafParentObject("ceafproject")]
	/// [CeafParentObject("ceafassetgroup")]
	/// public class CeafFile :
	///     CeafObject,
	///     ICeafFile,
	///     IXmlSerializable,
	///     IEntityObject
	/// {
	///     [CeafProperty(MetadataDefinitionType.Property, "EnterpriseId")]
	///     public string EnterpriseId
	///   
	///     [CeafProperty(MetadataDefinitionType.Field, "CreatedDateTime")]
	///     public DateTime CreatedDateTime
	///   
	///     [CeafProperty(MetadataDefinitionType.Field, "ModifiedDateTime", isKey: true, isRequired: false)]
	///     public DateTime? ModifiedDateTime
	/// </code>
	/// </example>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed class CeafParentObjectAttribute : Attribute
	{
		private string _objectType;

		/// <summary>
		/// The private parameterless constructor means the attribute must always be given a parent
		/// object type.
		/// </summary>
		private CeafParentObjectAttribute()
		{}

		/// <summary>
		/// AllowMultiple is true, so a class can list several parent object types, one attribute
		/// each.
		/// </summary>
		public CeafParentObjectAttribute(string objectType)
		{
			_objectType = objectType;
		}

		public string ObjectType
		{
			get { return _objectType; }
			set { _objectType = value; }
		}
	}
}
