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
	public sealed class GarletorObjectTokenAttribute : Attribute
	{
		GarletorObjectTokenType _type;

		/// <summary>
		/// The private parameterless constructor means a token type must always be given.
		/// </summary>
		private GarletorObjectTokenAttribute()
		{}

		/// <summary>
		/// Inherited is true, so properties overridden in derived classes keep this token marking.
		/// </summary>
		public GarletorObjectTokenAttribute(GarletorObjectTokenType type)
		{
			_type = type;
		}

		public GarletorObjectTokenType Type
		{
			get { return _type; }
			set { _type = value; }
		}
	}
}
