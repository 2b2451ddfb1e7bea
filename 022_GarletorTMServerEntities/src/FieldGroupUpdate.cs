using System.Runtime.Serialization;

namespace Garletor.TMServer.Entities
{
	/// <summary>
	/// The update sent with a field group template.
	/// </summary>
	[DataContract]
	public class FieldGroupUpdate
	{
	}

	/// <summary>
	/// The names a field or pick list value update refers to.
	/// </summary>
	[DataContract]
	public class FieldName
	{
		[DataMember(IsRequired = false)]
		public string Previous { get; set; }

		[DataMember(IsRequired = false)]
		public string New { get; set; }

		[DataMember(IsRequired = false)]
		public string PickListValueName { get; set; }
	}
}
