using System;
using System.Runtime.Serialization;

using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.TMServer.Entities
{
	/// <summary>
	/// Describes simple operation status - ok or failed.
	/// </summary>
	[DataContract]
	public class FieldGroupStatus : TMToken
	{
		/// <summary>
		/// Creates an instance initialized as a false status
		/// </summary>
		public FieldGroupStatus()
			: this(false)
		{
		}

		/// <summary>
		/// Creates an instance initialized with the specified status.
		/// </summary>
		public FieldGroupStatus(bool success)
		{
			// Success is a required data member and is always assigned here; the parameterless and
			// update-only constructors pass false.
			Success = success;
		}

		/// <summary>
		/// Creates an instance initialized as a false status
		/// </summary>
		public FieldGroupStatus(FieldDefinitionUpdate fieldUpdate)
			: this(fieldUpdate, false)
		{
		}

		/// <summary>
		/// Creates an instance initialized with the specified status.
		/// </summary>
		public FieldGroupStatus(FieldDefinitionUpdate fieldUpdate, bool success)
			: this(success)
		{
			// Checked before fieldUpdate.TMToken is read below, so a null update fails with
			// ArgumentNullException rather than a NullReferenceException.
			if (fieldUpdate == null)
			{
				throw new ArgumentNullException("fieldUpdate");
			}
			// The status takes on the context of the request's token.
			CopyContextFrom(fieldUpdate.TMToken);
		}

		/// <summary>
		/// <code>true</code> if the requested operation was successful; 
		/// <code>false</code> otherwise.
		/// </summary>
		[DataMember(IsRequired = true, Order = 1)]
		public bool Success { get; set; }
		/// <summary>
		/// The definitions of the modified fields in the field group.
		/// </summary>
		[DataMember(IsRequired = false, Order = 2)]
		public FieldDefinitions FieldDefinitions { get; set; }
		/// <summary>
		/// New field id when a field has been added.
		/// </summary>
		[DataMember(IsRequired = false, Order = 3)]
		public PersistentObjectToken NewFieldId { get; set; }
	}
}
