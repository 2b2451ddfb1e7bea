using System;
using System.Linq;
using System.Runtime.Serialization;
using Garletor.LanguagePlatform.Core.Tokenization;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.TMServer.Api.ObjectModel;
using Garletor.TMServer.Entities.ObjectModel;
using BelroTec.Api.Data;
using static Garletor.Enterprise.Api.Factories.CeafManagers;

namespace Garletor.TMServer.Entities
{
	/// <summary>
	/// Definition of a translation memory, and the means by which
	/// it can be setup during the creation phase.
	/// </summary>
	[DataContract]
	public class CeafTranslationMemorySetup
	{
		public CeafTranslationMemorySetup() : base()
		{
		}

		/// <summary>
		/// Initialises a new instance of the class using an existing instance.
		/// </summary>
		/// <param name="setup">The object on which to base the new instance.</param>
		public CeafTranslationMemorySetup(CeafTranslationMemorySetup setup)
			: this()
		{
			if (setup == null)
			{
				throw new ArgumentNullException("setup");
			}

			OrganizationId = setup.OrganizationId;
			ContainerHostId = setup.ContainerHostId;
			ContainerId = setup.ContainerId;
			SourceLanguageId = setup.SourceLanguageId;
			TargetLanguageId = setup.TargetLanguageId;
			LanguageResourceTemplateId = setup.LanguageResourceTemplateId;
			FieldGroupTemplateId = setup.FieldGroupTemplateId;
			// The collection is shared with the source setup, not copied, so adding objects to one
			// instance also changes the other.
			CeafObjects = setup.CeafObjects;
			// The TranslationMemorySetup object is shared with the source instance as well.
			TranslationMemorySetup = setup.TranslationMemorySetup;
			IsProjectTranslationMemory = setup.IsProjectTranslationMemory;
		}

		/// <summary>
		/// Initialises a new instance of the class with pre-defined setup information.
		/// </summary>
		/// <param name="ceafObject">The tmServer object to populate properties from</param>
		/// <param name="organisation">The organisation that contains the object.</param>
		/// <param name="tmSetup">The TranslationMemorySetup object to populate properties from</param>
		public CeafTranslationMemorySetup(ICeafObject ceafObject, ICeafObject organisation, TranslationMemorySetup tmSetup)
			: this()
		{
			// Only callers with view permission on translation memories in the object's
			// organisation may build a setup from it; the check runs before anything is read from
			// the object.
			TMSecurityContext ctx = new TMSecurityContext(ceafObject.OrganizationGuid, "garletor.tmserver.tm");
			ctx.AssertPermission("view");

			ITMContainerInfo container = ceafObject.GetRelatedObject<ITMContainerInfo>("tmContainer");
			ITMFieldGroupTemplate fieldGroup = ceafObject.GetRelatedObject<ITMFieldGroupTemplate>("tmFieldGroup");
			OrganizationId = ceafObject.OrganizationGuid;
			// The container's parent is taken as the container host, and a missing tmContainer
			// relation fails here with a null reference.
			ContainerHostId = container.ParentGuid;
			ContainerId = container.UniqueId;
			IsProjectTranslationMemory = ceafObject.GetBit("isProjectTm");

			// The field group relation is optional; without one FieldGroupTemplateId stays
			// Guid.Empty and AppendToCollection will not write a tmFieldGroup relation.
			if (fieldGroup != null)
				this.FieldGroupTemplateId = fieldGroup.UniqueId;
			TranslationMemorySetup = tmSetup;

			// The container is added under its own id, which is what lets TMContainer find it
			// again by ContainerId.
			CeafObjects.Add(ceafObject);
			CeafObjects.Add(container);
			CeafObjects.Add(organisation);

			if (fieldGroup != null)
				CeafObjects.Add(fieldGroup);
		}

		/// <summary>
		/// The setters only store values; no field is validated until AppendToCollection or
		/// PopulateTMObjectContext reads it.
		/// </summary>
		[DataMember]
		public Guid OrganizationId
		{
			get { return _orgId; }
			set { _orgId = value; }
		}

		[DataMember]
		public Guid ContainerHostId
		{
			get { return _containerHostId; }
			set { _containerHostId = value; }
		}

		[DataMember]
		public Guid ContainerId
		{
			get { return _containerId; }
			set { _containerId = value; }
		}

		[DataMember(IsRequired = true)]
		public Guid SourceLanguageId
		{
			get { return _sourceLanguageId; }
			set { _sourceLanguageId = value; }
		}

		[DataMember(IsRequired = true)]
		public Guid TargetLanguageId
		{
			get { return _targetLanguageId; }
			set { _targetLanguageId = value; }
		}

		/// <summary>
		/// Field group that will be applied to the object when it's created.
		/// </summary>
		[DataMember(IsRequired = false)]
		public Guid FieldGroupTemplateId
		{
			get { return _fieldGroupTemplateId; }
			set { _fieldGroupTemplateId = value; }
		}

		/// <summary>
		/// Language resource template for the hosted type.
		/// </summary>
		[DataMember(IsRequired = false)]
		public Guid LanguageResourceTemplateId
		{
			get { return _languageResourceTemplateId; }
			set { _languageResourceTemplateId = value; }
		}

		/// <summary>
		/// Is the TM a project translation memory or server based translation memory.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool IsProjectTranslationMemory
		{
			get { return _isProjectTranslationMemory; }
			set { _isProjectTranslationMemory = value; }
		}

		/// <summary>
		/// The set of relevant ceaf objects encoded as XML
		/// </summary>
		/// <remarks>
		/// For serialisation only.
		/// </remarks>
		[DataMember]
		public string CeafObjectXml
		{
			get
			{
				// A null collection serialises as null rather than as an empty XML document.
				if (_ceafObjects != null)
				{
					return _ceafObjects.ToXml();
				}
				else
				{
					return null;
				}
			}
			set
			{
				// A null value leaves the existing collection in place, so deserialising a missing
				// element does not clear objects already held.
				if (value != null)
				{
					_ceafObjects = ObjectModelManager.CreateCeafObjectCollection(value);
				}
			}
		}

		/// <summary>
		/// The set of relevant ceaf objects.
		/// </summary>
		public ICeafObjectCollection CeafObjects
		{
			get
			{
				// Created on first read, so callers can Add without a null check; this also makes
				// CeafObjectXml return XML from then on.
				if (_ceafObjects == null)
				{
					_ceafObjects = ObjectModelManager.CreateCeafObjectCollection();
				}
				return _ceafObjects;
			}
			set
			{
				_ceafObjects = value;
			}
		}

		/// <summary>
		/// Translation memory setup to be serialised.
		/// </summary>
		[DataMember]
		public TranslationMemorySetup TranslationMemorySetup
		{
			get
			{
				// Created on first read, so ResourceId, Name and the flag enums always have an
				// object to come from, even when none was supplied.
				if (_translationMemorySetup == null)
				{
					_translationMemorySetup = new TranslationMemorySetup();
				}
				return _translationMemorySetup;
			}
			set
			{
				_translationMemorySetup = value;
			}
		}

		/// <summary>
		/// Provides easier access to the container object.
		/// </summary>
		public ITMContainerInfo TMContainer
		{
			get
			{
				if (_ceafObjects != null)
				{
					// Reads the backing field and never creates the collection, so this returns
					// null rather than an empty lookup when nothing was set.
					return _ceafObjects.GetObject<ITMContainerInfo>(_containerId);
				}
				return null;
			}
		}

		/// <summary>
		/// Appends the translation memory setup to the supplied container.
		/// </summary>
		/// <param name="collection">The destination collection.</param>
		public void AppendToCollection(ICeafObjectCollection collection)
		{
			AppendToCollection(collection, false);
		}

		/// <summary>
		/// Appends the translation memory setup to the supplied container.
		/// </summary>
		/// <param name="collection">The destination collection.</param>
		/// <param name="isUpdate">
		/// If true it doesn't assume it's a creation and copy all relevant properties.
		/// </param>
		public void AppendToCollection(ICeafObjectCollection collection, bool isUpdate)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			// The record id comes from the setup's ResourceId guid, so that guid must be set
			// before calling, or the record gets whatever the token holds by default.
			ITMSetupInfo setup = collection.CreateObject<ITMSetupInfo>("garletor.tmserver.tm");

			setup.UniqueId = TranslationMemorySetup.ResourceId.Guid;
			// The organisation is both parent and owner of the record.
			setup.ParentGuid = OrganizationId;
			setup.OrganizationGuid = OrganizationId;
			setup.SetRelatedObjectId("tmContainer", ContainerId);

			if (!string.IsNullOrEmpty(TranslationMemorySetup.Description))
				setup.SetProperty("objDesc", TranslationMemorySetup.Description);

			if (!string.IsNullOrEmpty(TranslationMemorySetup.Copyright))
				setup.SetProperty("tmCopyright", TranslationMemorySetup.Copyright);

			// Written even on update, so the project flag and recognizer flags always reflect this
			// object.
			setup.SetProperty("isProjectTm", IsProjectTranslationMemory);

			_appendBuiltinRecognizers(setup);

			// Name, fuzzy indexes, the serialised setup and the language and template relations
			// are written only on creation; on update they keep their stored values.
			if (!isUpdate)
			{
				setup.SetProperty("objName", TranslationMemorySetup.Name);
				if (!string.IsNullOrEmpty(TranslationMemorySetup.Description))
					setup.SetProperty("objDesc", TranslationMemorySetup.Description);
				_appendFuzzyIndexes(setup);

				// The backing field is tested, so the setup is embedded only if it was assigned or
				// read before; reading TranslationMemorySetup above already creates it.
				if (_translationMemorySetup != null)
					setup.SetCustomDataContract("tmSetup", _translationMemorySetup);

				// Now, we need to add some related fields.

				if (_sourceLanguageId != Guid.Empty)
				{
					setup.SetRelatedObjectId("tmSrcLang", _sourceLanguageId);
				}

				if (_targetLanguageId != Guid.Empty)
				{
					setup.SetRelatedObjectId("tmTgtLang", _targetLanguageId);
				}

				if (_fieldGroupTemplateId != Guid.Empty)
				{
					setup.SetRelatedObjectId("tmFieldGroup", _fieldGroupTemplateId);
				}

				if (_languageResourceTemplateId != Guid.Empty)
				{
					setup.SetRelatedObjectId("tmResourceGroup", _languageResourceTemplateId);
				}
			}
		}

		/// <summary>
		/// Populates TMObjectContext so it could be used by Server to get TM object
		/// </summary>
		public void PopulateTMObjectContext(TMToken context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			context.OrganizationId = OrganizationId;
			context.ContainerId = ContainerId;
			// The same token object is assigned, not a copy, so later changes to it show through
			// both.
			context.Token = TranslationMemorySetup.ResourceId;
		}

		#region Private Methods

		/// <summary>
		/// Helper method to set recognition flags for the instance.
		/// </summary>
		/// <param name="setupInfo">The object on which to set the flags.</param>
		private void _appendBuiltinRecognizers(ITMSetupInfo setupInfo)
		{
			if (setupInfo == null)
			{
				throw new ArgumentNullException("setupInfo");
			}
			// Each flag is written explicitly true or false, so a recognizer turned off in the
			// setup clears a value stored earlier.
			if ((BuiltinRecognizers.RecognizeDates & TranslationMemorySetup.Recognizers) == BuiltinRecognizers.RecognizeDates)
			{
				setupInfo.SetProperty("tmRecDat", true);
			}
			else
			{
				setupInfo.SetProperty("tmRecDat", false);
			}
			if ((BuiltinRecognizers.RecognizeTimes & TranslationMemorySetup.Recognizers) == BuiltinRecognizers.RecognizeTimes)
			{
				setupInfo.SetProperty("tmRecTim", true);
			}
			else
			{
				setupInfo.SetProperty("tmRecTim", false);
			}
			if ((BuiltinRecognizers.RecognizeNumbers & TranslationMemorySetup.Recognizers) == BuiltinRecognizers.RecognizeNumbers)
			{
				setupInfo.SetProperty("tmRecNum", true);
			}
			else
			{
				setupInfo.SetProperty("tmRecNum", false);
			}
			if ((BuiltinRecognizers.RecognizeAcronyms & TranslationMemorySetup.Recognizers) == BuiltinRecognizers.RecognizeAcronyms)
			{
				setupInfo.SetProperty("tmRecAcr", true);
			}
			else
			{
				setupInfo.SetProperty("tmRecAcr", false);
			}
			if ((BuiltinRecognizers.RecognizeVariables & TranslationMemorySetup.Recognizers) == BuiltinRecognizers.RecognizeVariables)
			{
				setupInfo.SetProperty("tmRecVar", true);
			}
			else
			{
				setupInfo.SetProperty("tmRecVar", false);
			}
			if ((BuiltinRecognizers.RecognizeMeasurements & TranslationMemorySetup.Recognizers) == BuiltinRecognizers.RecognizeMeasurements)
			{
				setupInfo.SetProperty("tmRecMes", true);
			}
			else
			{
				setupInfo.SetProperty("tmRecMes", false);
			}
		}

		/// <summary>
		/// Helper method to set fuzzy indexes for the instance.
		/// </summary>
		/// <param name="setupInfo">The object on which to set the flags.</param>
		private void _appendFuzzyIndexes(ITMSetupInfo setupInfo)
		{
			if (setupInfo == null)
			{
				throw new ArgumentNullException("setupInfo");
			}
			// Every index flag is assigned, so an index missing from the enum is turned off, not
			// left as it was.
			if ((FuzzyIndexes.TargetCharacterBased & TranslationMemorySetup.FuzzyIndexes) == FuzzyIndexes.TargetCharacterBased)
			{
				setupInfo.FuzzyIndexTargetCharBased = true;
			}
			else
			{
				setupInfo.FuzzyIndexTargetCharBased = false;
			}
			if ((FuzzyIndexes.SourceWordBased & TranslationMemorySetup.FuzzyIndexes) == FuzzyIndexes.SourceWordBased)
			{
				setupInfo.FuzzyIndexWordBased = true;
			}
			else
			{
				setupInfo.FuzzyIndexWordBased = false;
			}
			if ((FuzzyIndexes.SourceCharacterBased & TranslationMemorySetup.FuzzyIndexes) == FuzzyIndexes.SourceCharacterBased)
			{
				setupInfo.FuzzyIndexSourceCharBased = true;
			}
			else
			{
				setupInfo.FuzzyIndexSourceCharBased = false;
			}
		}

		#endregion

		#region private fields

		private Guid _orgId;
		private Guid _containerHostId;
		private Guid _containerId;
		private Guid _sourceLanguageId;
		private Guid _targetLanguageId;
		private Guid _fieldGroupTemplateId;
		private Guid _languageResourceTemplateId;
		private bool _isProjectTranslationMemory;
		private ICeafObjectCollection _ceafObjects;
		private TranslationMemorySetup _translationMemorySetup;

		#endregion

	}
}
