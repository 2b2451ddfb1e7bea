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
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class CeafPropertyAttribute : Attribute
	{
		private Garletor.Enterprise.Api.MetadataDefinitionType _definitionType;
		private string                   _definitionName;
		private bool                     _key;
		private bool                     _required;

		/// <summary>
		/// The private parameterless constructor means a definition type and name must always be
		/// given.
		/// </summary>
		private CeafPropertyAttribute()
		{}

		/// <summary>
		/// This overload marks the property as neither key nor required.
		/// </summary>
		public CeafPropertyAttribute(
				Garletor.Enterprise.Api.MetadataDefinitionType definitionType,
				string definitionName
			)
		: this
			( definitionType,
			  definitionName,
			  false,
			  false
			)
		{}
    
		/// <summary>
		/// Key and required are stored as given and are independent of each other.
		/// </summary>
		public CeafPropertyAttribute(
				Garletor.Enterprise.Api.MetadataDefinitionType definitionType,
				string definitionName,
				bool isKey,
				bool isRequired
			)
		{
			_definitionName = definitionName;
			_definitionType = definitionType;
			_key = isKey;
			_required = isRequired;
		}

		/// <summary>
		/// The setters let named arguments override values set by the constructor.
		/// </summary>
		public Garletor.Enterprise.Api.MetadataDefinitionType Type
		{
			get { return _definitionType; }
			set { _definitionType = value; }
		}

		public string Name
		{
			get { return _definitionName; }
			set { _definitionName = value; }
		}

		public bool Key
		{
			get { return _key; }
			set { _key = value; }
		}

		public bool Required
		{
			get { return _required; }
			set { _required = value; }
		}
	}
}
