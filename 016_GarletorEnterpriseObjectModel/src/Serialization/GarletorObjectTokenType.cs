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
	public enum GarletorObjectTokenType : int
	{
		/// <summary>
		/// Values are implicit: Organization is 0, Parent 1 and Object 2. Reordering or inserting
		/// members changes any stored integer values.
		/// </summary>
		Organization,
		Parent,
		Object
	}
}
