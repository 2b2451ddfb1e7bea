using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Garletor.LanguagePlatform.TranslationMemoryApi;

namespace Garletor.TMServer.Entities
{
	/// <summary>
	/// Names the language resource group an update or delete request refers to.
	/// </summary>
	[DataContract]
	public class LanguageResourceGroupUpdateSetupBase
	{
		[DataMember(IsRequired = true)]
		public Guid LanguageResourceGroupGuid { get; set; }

		[DataMember(IsRequired = true)]
		public Guid LanguageResourceGroupGuidOrgId { get; set; }
	}

	/// <summary>
	/// Language resources to write to a group, and which group they go to.
	/// </summary>
	[DataContract]
	public class LanguageResourceGroupUpdate : LanguageResourceGroupUpdateSetupBase
	{
		/// <summary>
		/// Where the resources are written.
		/// </summary>
		public enum UpdateTarget
		{
			/// <summary>The TM's own resources.</summary>
			Self,
			/// <summary>The TM's resources, through its template.</summary>
			FromTemplate,
			/// <summary>A language resource group template.</summary>
			Template
		}

		private List<LanguageResourceEntity> _languageResources = new List<LanguageResourceEntity>();

		[DataMember(IsRequired = false)]
		public List<LanguageResourceEntity> LanguageResources
		{
			get { return _languageResources; }
			set { _languageResources = value; }
		}

		[DataMember(IsRequired = true)]
		public UpdateTarget Target { get; set; }
	}

	/// <summary>
	/// Sets or clears one related object of a TM.
	/// </summary>
	[DataContract]
	public class TmRelatedObjectUpdate
	{
		[DataMember(IsRequired = true)]
		public Guid TmId { get; set; }

		[DataMember(IsRequired = true)]
		public Guid OrganisationId { get; set; }

		[DataMember(IsRequired = false)]
		public Guid? RelatedObjectId { get; set; }

		[DataMember(IsRequired = true)]
		public string RelatedObjectConstant { get; set; }
	}

	/// <summary>
	/// The TMs of one organization a request refers to.
	/// </summary>
	[DataContract]
	public class TMIdCollection
	{
		[DataMember(IsRequired = true)]
		public Guid OrganizationId { get; set; }

		[DataMember(IsRequired = false)]
		public Guid[] TmIds { get; set; }
	}
}
