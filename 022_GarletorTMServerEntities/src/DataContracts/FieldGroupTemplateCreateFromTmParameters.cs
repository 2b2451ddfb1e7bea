using System;
using System.Runtime.Serialization;

namespace Garletor.TMServer.Entities.DataContracts
{
	/// <summary>
	/// Metadata about the object required to create a field group from a translation memory.
	/// </summary>
	[DataContract]
	public class FieldGroupTemplateCreateFromTmParameters
	{
		/// <summary>
		/// Initialise a new instance of the class.
		/// </summary>
		public FieldGroupTemplateCreateFromTmParameters()
		{
		}

		/// <summary>
		/// Array of Translation Memory guid's to base the TM field group template on.  The 
		/// definitions of the first translation memory will determined how any clashes are 
		/// dealt with.
		/// </summary>
		[DataMember]
		public Guid[] TmIds { get; set; }

		/// <summary>
		/// Org Id that the template will be created under.  Used where supplied for security reasons.
		/// </summary>
		[DataMember]
		public Guid OrgId { get; set; }
	}
}
