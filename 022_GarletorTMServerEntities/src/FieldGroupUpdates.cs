using System.Runtime.Serialization;
using System;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using static Garletor.Enterprise.Api.Factories.CeafManagers;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.TMServer.Api.ObjectModel;
using Garletor.TMServer.Entities.ObjectModel;

namespace Garletor.TMServer.Entities
{
	/// <summary>
	/// Data required to perform an update on a Translation Memory from the client.
	/// </summary>
	[DataContract]
	public class FieldDefinitionUpdate
	{
		/// <summary>
		/// Initializes a new instance of the FieldDefinitionUpdate class.
		/// </summary>
		public FieldDefinitionUpdate()
		{
		}

		/// <summary>
		/// Optional template id.  To be used when a template Id is given.
		/// </summary>
		[DataMember(IsRequired = false)]
		public Guid TemplateId
		{
			get;
			set;
		}

		/// <summary>
		/// Optional template organization id. To be used when a template Id is given.
		/// </summary>
		[DataMember(IsRequired = false)]
		public Guid TemplateOrganizationId
		{
			get;
			set;
		}

		/// <summary>
		/// Optional TM token.  To be used when a TM resource id is given.
		/// </summary>
		[DataMember(IsRequired = false)]
		public TMToken TMToken
		{
			get;
			set;
		}

		/// <summary>
		/// Optional field Id.  To be used when the field Id of the field to be modified is given.
		/// </summary>
		[DataMember(IsRequired = false)]
		public PersistentObjectToken FieldId
		{
			get;
			set;
		}

		/// <summary>
		/// Fields to be added to the field group template.
		/// </summary>
		[DataMember(IsRequired = false)]
		public FieldDefinitions Added
		{
			get;
			set;
		}

		/// <summary>
		/// Fields to have their field options changed.
		/// </summary>
		[DataMember(IsRequired = false)]
		public FieldDefinitions Changed
		{
			get;
			set;
		}

		/// <summary>
		/// Fields to delete from the field group template.
		/// </summary>
		[DataMember(IsRequired = false)]
		public FieldDefinitions Deleted
		{
			get;
			set;
		}

		/// <summary>
		/// Defines whether or not to return the current definitions for the
		/// given template or translation memory.
		/// </summary>
		[DataMember(IsRequired = true)]
		public bool ReturnCurrentDefinitions
		{
			get;
			set;
		}

		/// <summary>
		/// The most recent field name within the update request (either the initial name if no changes
		/// are required or the changed name, whatever it is).
		/// </summary>
		[DataMember(IsRequired = false)]
		public FieldName Name
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Parameters required to perform a field update on a Translation Memory
	/// </summary>
	[DataContract]
	public class TMFieldUpdaterData
	{
		/// <summary>
		/// Orginial field definitions that are to be updated
		/// </summary>
		[DataMember(IsRequired = false)]
		public FieldDefinitions OriginalFields
		{
			get;
			set;
		}

		/// <summary>
		/// Copy of the fields the be updated.
		/// </summary>
		[DataMember(IsRequired = false)]
		public FieldDefinitions NewFields
		{
			get;
			set;
		}

		/// <summary>
		/// Id of the translation memory to update
		/// </summary>
		[DataMember(IsRequired = false)]
		public PersistentObjectToken TranslationMemoryId
		{
			get;
			set;
		}

		/// <summary>
		/// Id of the tm container
		/// </summary>
		[DataMember(IsRequired = false)]
		public Guid TmContainerId
		{
			get;
			set;
		}

		/// <summary>
		/// Id of the organisation
		/// </summary>
		[DataMember(IsRequired = false)]
		public Guid OrganisationId
		{
			get;
			set;
		}

		/// <summary>
		/// Should the associated field group template be detached from the tm before the fields are updated
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool BreakTemplateLink
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Parameters required to update a template definition (fieldgrouptemplate)
	/// </summary>
	[DataContract]
	public class TemplateFieldUpdaterData
	{
		/// <summary>
		/// Original field definitions to update
		/// </summary>
		[DataMember(IsRequired = false)]
		public FieldDefinitions OriginalFields
		{
			get;
			set;
		}

		/// <summary>
		/// Copy of the field definitions to update
		/// </summary>
		[DataMember(IsRequired = false)]
		public FieldDefinitions NewFields
		{
			get;
			set;
		}

		/// <summary>
		/// Id of the template to be updated
		/// </summary>
		[DataMember(IsRequired = false)]
		public Guid TemplateId
		{
			get;
			set;
		}

		/// <summary>
		/// Id of the organisation the template belong to
		/// </summary>
		[DataMember(IsRequired = false)]
		public Guid OrganisationId
		{
			get;
			set;
		}

		/// <summary>
		/// Should the update to all TM's be conducted asynchronously
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool UpdateAsynchronously
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Parameters required to delete a template definition.
	/// </summary>
	[DataContract]
	public class DeleteTemplateUpdaterData
	{
		/// <summary>
		/// Id of the template to be updated
		/// </summary>
		[DataMember(IsRequired = false)]
		public Guid TemplateId
		{
			get;
			set;
		}

		/// <summary>
		/// Id of the organisation the template belong to
		/// </summary>
		[DataMember(IsRequired = false)]
		public Guid OrganisationId
		{
			get;
			set;
		}

		/// <summary>
		/// Should the fields be deleted in TM's that are associated with this template ?
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool DeleteFieldsInAssociatedTranslationMemories
		{
			get;
			set;
		}
	}
}
