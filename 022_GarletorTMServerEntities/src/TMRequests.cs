using System;
using System.Runtime.Serialization;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemory.EditScripts;

namespace Garletor.TMServer.Entities
{
	/// <summary>
	/// Selects TM server objects by organization, id and name.
	/// </summary>
	[DataContract]
	public class ObjectQueryFilter
	{
		[DataMember(IsRequired = false)]
		public Guid ByOrganizationId { get; set; }

		[DataMember(IsRequired = false)]
		public Guid ByObjectId { get; set; }

		[DataMember(IsRequired = false)]
		public string ObjectType { get; set; }

		/// <summary>
		/// Names the objects must match.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string[] StringFilters { get; set; }
	}

	/// <summary>
	/// What an operation on a TM did: how many units it touched, whether it succeeded, and where
	/// an iterating operation stopped.
	/// </summary>
	[DataContract]
	public class TMOperationReport
	{
		[DataMember(IsRequired = false)]
		public int Count { get; set; }

		[DataMember(IsRequired = false)]
		public bool Success { get; set; }

		[DataMember(IsRequired = false)]
		public RegularIterator Iterator { get; set; }
	}

	/// <summary>
	/// Field values to apply to the given units.
	/// </summary>
	[DataContract]
	public class TMTranslationUnitFieldValues : TMBoundObjectCollection<PersistentObjectToken>
	{
		public TMTranslationUnitFieldValues(PersistentObjectToken[] tuIds)
			: base(tuIds)
		{
		}

		[DataMember(IsRequired = true)]
		public FieldValues FieldValues { get; set; }

		[DataMember(IsRequired = false)]
		public bool OverwriteExisting { get; set; }
	}

	/// <summary>
	/// The ids of units of a TM.
	/// </summary>
	[DataContract]
	public class TMResourceTokenCollection : TMBoundObjectCollection<PersistentObjectToken>
	{
		public TMResourceTokenCollection(PersistentObjectToken[] tuIds)
			: base(tuIds)
		{
		}
	}

	/// <summary>
	/// A filter over the units of a TM.
	/// </summary>
	[DataContract]
	public class TMFilterExpression : TMToken
	{
		public TMFilterExpression(FilterExpression filter)
		{
			Filter = filter;
		}

		[DataMember(IsRequired = true)]
		public FilterExpression Filter { get; set; }
	}

	/// <summary>
	/// An edit script to run on the given units, or on the units an iterator walks.
	/// </summary>
	[DataContract]
	public class TUEditSettings : TMToken
	{
		[DataMember(IsRequired = true)]
		public EditScript EditScript { get; set; }

		[DataMember(IsRequired = true)]
		public EditUpdateMode EditUpdateMode { get; set; }

		[DataMember(IsRequired = false)]
		public PersistentObjectToken[] TranslationUnitsIds { get; set; }

		[DataMember(IsRequired = false)]
		public RegularIterator Iterator { get; set; }
	}

	/// <summary>
	/// A search for duplicate units, and the duplicates found.
	/// </summary>
	[DataContract]
	public class TMDuplicateTranslationUnitSearch : TMIterator<DuplicateIterator>
	{
		public TMDuplicateTranslationUnitSearch(DuplicateIterator iterator)
			: base(iterator)
		{
		}

		[DataMember(IsRequired = false)]
		public TranslationUnit[] TranslationUnits { get; set; }
	}

	/// <summary>
	/// The units a unit search found, and where it stopped.
	/// </summary>
	[DataContract]
	public class TMTranslationUnitSearchResult : TMIterator<RegularIterator>
	{
		[DataMember(IsRequired = false)]
		public TranslationUnit[] TranslationUnits { get; set; }
	}

	/// <summary>
	/// Units to update; the mask, when given, picks the ones to write.
	/// </summary>
	[DataContract]
	public class TMTranslationUnitCollection : TMBoundObjectCollection<TranslationUnit>
	{
		public TMTranslationUnitCollection(TranslationUnit[] translationUnits)
			: base(translationUnits)
		{
		}

		[DataMember(IsRequired = false)]
		public bool[] Mask { get; set; }

		/// <summary>
		/// Throws unless the mask has one entry per unit.
		/// </summary>
		public void AssertMaskValid()
		{
			if (Mask != null && (Items == null || Mask.Length != Items.Length))
			{
				throw new ArgumentException("The mask must have one entry per translation unit.", "Mask");
			}
		}
	}

	/// <summary>
	/// The results of adding or updating units, one per unit.
	/// </summary>
	[DataContract]
	public class TMImportResultCollection : TMBoundObjectCollection<ImportResult>
	{
	}

	/// <summary>
	/// The fuzzy index tuning settings of a TM.
	/// </summary>
	[DataContract]
	public class TMFuzzyIndexTuningSettings : TMToken
	{
		[DataMember(IsRequired = true)]
		public FuzzyIndexTuningSettings Settings { get; set; }
	}

	/// <summary>
	/// A search of a TM for segments, units or a text.
	/// </summary>
	[DataContract]
	public class TMSegmentSearch : TMToken
	{
		public TMSegmentSearch(Guid tmId, Guid containerId, SearchSettings settings)
			: this(tmId, containerId, settings, null)
		{
		}

		public TMSegmentSearch(Guid tmId, Guid containerId, SearchSettings settings, Segment[] segments)
			: this(tmId, containerId, settings, segments, null)
		{
		}

		public TMSegmentSearch(Guid tmId, Guid containerId, SearchSettings settings, Segment[] segments, TranslationUnit[] translationUnits)
			: this(tmId, containerId, settings, segments, translationUnits, null)
		{
		}

		public TMSegmentSearch(Guid tmId, Guid containerId, SearchSettings settings, Segment[] segments, TranslationUnit[] translationUnits, bool[] mask)
			: base(tmId, containerId)
		{
			Settings = settings;
			Segments = segments;
			TranslationUnits = translationUnits;
			Mask = mask;
		}

		[DataMember(IsRequired = true)]
		public SearchSettings Settings { get; set; }

		[DataMember(IsRequired = false)]
		public Segment[] Segments { get; set; }

		[DataMember(IsRequired = false)]
		public TranslationUnit[] TranslationUnits { get; set; }

		[DataMember(IsRequired = false)]
		public bool[] Mask { get; set; }

		[DataMember(IsRequired = false)]
		public string Text { get; set; }
	}

	/// <summary>
	/// The results of a search, one set per segment or unit searched.
	/// </summary>
	[DataContract]
	public class TMSearchResultsCollection : TMBoundObjectCollection<SearchResults>
	{
		public int Count
		{
			get { return Items == null ? 0 : Items.Length; }
		}

		public SearchResults this[int index]
		{
			get { return Items[index]; }
		}
	}
}
