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
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class CeafObjectAttribute : Attribute
	{
		private string _objectType;
		private string _identifier;
		private string _image;

		/// <summary>
		/// The private parameterless constructor means the attribute must always be given an object
		/// type.
		/// </summary>
		private CeafObjectAttribute()
		{}
    
		/// <summary>
		/// Identifier and image default to null when only the object type is given.
		/// </summary>
		public CeafObjectAttribute(string objectType)
		: this(objectType, null, null)
		{}

		public CeafObjectAttribute(string objectType, string identifier)
		: this(objectType, identifier, null)
		{ }

		/// <summary>
		/// All three values are stored as passed, with no null or empty checks.
		/// </summary>
		public CeafObjectAttribute(string objectType, string identifier, string image)
		{
			_objectType = objectType;
			_identifier = identifier;
			_image = image;
		}

		public string ObjectType
		{
			get 
			{
				return _objectType;
			}
			set 
			{
				_objectType = value;
			}
		}

		public string Identifier
		{
			get 
			{
				return _identifier;
			}
			set 
			{
				_identifier = value;
			}
		}

		public string Image
		{
			get
			{
				return _image;
			}
			set
			{
				_image = value;
			}
		}
	}
}
