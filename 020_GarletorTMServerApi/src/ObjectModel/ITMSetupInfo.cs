using Garletor.Enterprise.Api.ObjectModel;
using BelroTec.Api;
using BelroTec.Api.Data;

namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// This object holds information about a Tm. It also contains its set up data. Note that the Tm is not
    /// interacted through this object, it is just a "wrapper" object.
    /// </summary>
	public interface ITMSetupInfo : ICeafObjectProxy, ICustomDataEntity, System.Xml.Serialization.IXmlSerializable
	{
        /// <summary>
        /// Gets or sets the Tm name.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the Tm description.
        /// </summary>
        string Description { get; set; }
        
        /// <summary>
        /// Read-only here. The container is resolved by the implementation, not assigned through
        /// this interface.
        /// </summary>
        ITMContainerInfo Container { get; }
        /// <summary>
        /// Gets or sets the number of Translation (TU) Units in the Tm.
        /// </summary>
        int TUCount { get; set; }
        /// <summary>
        /// Gets or sets the recompute status of the Tm.
        /// </summary>
        /// <value>Idle, Working, Failed</value>
        TMTuningStatus RecomputeStatus { get; set; }
        /// <summary>
        /// Gets or sets the reindex status of the Tm.
        /// </summary>
        /// <value>Idle, Working, Failed</value>
        TMTuningStatus ReindexStatus { get; set; }
        /// <summary>
        /// Gets or sets the number of TUs added to the Tm since the last recompute.
        /// </summary>
        int TusAddedSinceLastRecompute { get; set; }
        /// <summary>
        /// Gets or sets the number of TUs that have been reindexed.
        /// </summary>
        int TusProcessedInCurrentReindex { get; set; }
        /// <summary>
        /// Gets or sets the % of completion of the reindex.
        /// </summary>
        int ReindexProgress { get; set; }
        /// <summary>
        /// Gets or sets whether a the Tm should recompute its fuzzy indexes.
        /// </summary>
        bool ShouldRecomputeFuzzyIndexStatistics { get; set; }
        /// <summary>
        /// Gets or sets whether the Tm wants to automatic fuzzy matches on the source text characters.
        /// </summary>
        bool FuzzyIndexSourceCharBased { get; set; }
        /// <summary>
        /// Gets or sets whether the Tm wants to automatic fuzzy matches on the target text characters.
        /// </summary>
        bool FuzzyIndexTargetCharBased { get; set; }
        /// <summary>
        /// Gets or sets whether the Tm wants to automatic fuzzy matches on the source text words.
        /// </summary>
        bool FuzzyIndexWordBased { get; set; }
        /// <summary>
        /// Gets or sets whether the Tm wants to recognize (Tm language) dates.
        /// </summary>
        bool RecognizeDates { get; set; }
        /// <summary>
        /// Gets or sets whether the Tm wants to recognize (Tm language) numbers.
        /// </summary>
        bool RecognizeNumbers { get; set; }
        /// <summary>
        /// Gets or sets whether the Tm wants to recognize (Tm language) times.
        /// </summary>
        bool RecognizeTimes { get; set; }
        /// <summary>
        /// Gets or sets whether the Tm wants to recognize (Tm language) acronyms.
        /// </summary>
        bool RecognizeAcronyms { get; set; }
        /// <summary>
        /// Gets or sets whether the Tm wants to recognize (Tm language) variables.
        /// </summary>
        bool RecognizeVariables { get; set; }
        /// <summary>
        /// Gets or sets whether the Tm wants to recognize (Tm language) measurements.
        /// </summary>
        bool RecognizeMeasurements { get; set; }
        /// <summary>
        /// Gets or sets the fuzzy index tuning of the Tm.
        /// </summary>
        int FuzzyIndexTuning { get; set; }
        /// <summary>
        /// Gets or sets the Tm related language resource group template.
        /// </summary>
        ITMLanguageResourceGroupTemplate LanguageResourceGroupTemplate { get; set; }
        /// <summary>
        /// Gets or sets the Tm related field group template.
        /// </summary>
        ITMFieldGroupTemplate FieldGroupTemplate { get; set; }
	}
}
