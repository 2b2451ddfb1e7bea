namespace Garletor.TMServer.Entities
{
    using System;

    using BelroTec.Api.Data;
    using Garletor.Enterprise.Api.ObjectModel;

    using Garletor.LanguagePlatform.TranslationMemory;

    using Garletor.TMServer.Api.ObjectModel;

    /// <summary>
    /// Implements a proxy for <see cref="ITMSetupInfo"/>.
    /// </summary>
    public class TMSetupInfo : Garletor.Enterprise.ObjectModel.CeafObjectProxy, ITMSetupInfo
    {
        #region Constructors

        /// <summary>
        /// Binds this proxy to the "garletor.tmserver.tm" object type; every property below reads
        /// and writes fields of that type by their def names, so the string must match the store's
        /// type name.
        /// </summary>
        public TMSetupInfo()
            : base("garletor.tmserver.tm")
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            // Name and description use the shared "objName" and "objDesc" def names that every
            // proxy in this namespace also uses.
            get { return GetString("objName"); }
            set { SetProperty("objName", value); }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return GetString("objDesc"); }
            set { SetProperty("objDesc", value); }
        }

        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        public ITMContainerInfo Container
        {
            // Read-only here: the container relation is set elsewhere, so this proxy only resolves
            // it by the "tmContainer" def name.
            get { return GetRelatedObject<ITMContainerInfo>("tmContainer"); }
        }

        /// <summary>
        /// Gets or sets the recompute status.
        /// </summary>
        /// <value>The recompute status.</value>
        public TMTuningStatus RecomputeStatus
        {
            // Stored as a serialized data contract rather than a plain field, so the type must
            // stay compatible with what is already stored under "tmRecomputeStatus".
            get { return GetCustomDataContract<TMTuningStatus>("tmRecomputeStatus"); }
            set { SetCustomDataContract<TMTuningStatus>("tmRecomputeStatus", value); }
        }

        /// <summary>
        /// Gets or sets the reindex status.
        /// </summary>
        /// <value>The reindex status.</value>
        public TMTuningStatus ReindexStatus
        {
            // Uses the same data contract type as the recompute status, under its own def name.
            get { return GetCustomDataContract<TMTuningStatus>("tmReindexStatus"); }
            set { SetCustomDataContract<TMTuningStatus>("tmReindexStatus", value); }
        }

        /// <summary>
        /// Gets or sets the number of TUs added since the last recompute
        /// </summary>
        /// <value>The tus added since last recompute.</value>
        public int TusAddedSinceLastRecompute
        {
            // Plain integer counter kept in the store; nothing in this class resets it, so whoever
            // runs a recompute is responsible for zeroing it.
            get { return GetInt32("tusAddedSinceRecompute"); }
            set { SetProperty("tusAddedSinceRecompute", value); }
        }

        /// <summary>
        /// Gets or sets the fuzzy index tuning.
        /// </summary>
        /// <value>The fuzzy index tuning.</value>
        public int FuzzyIndexTuning
        {
            // Integer setting with no range check in this proxy; any validation must happen before
            // the setter is called.
            get { return GetInt32("tmFuzzyIndexTuning"); }
            set { SetProperty("tmFuzzyIndexTuning", value); }
        }

        /// <summary>
        /// Gets or sets the TU count.
        /// </summary>
        /// <value>The TU count.</value>
        public int TUCount
        {
            get { return GetInt32("tuCount"); }
            set { SetProperty("tuCount", value); }
        }
        #region locale manager settings

        /// <summary>
        /// Gets or sets a value indicating whether to recognize dates.
        /// </summary>
        /// <value><c>true</c> if recognize dates; otherwise, <c>false</c>.</value>
        public bool RecognizeDates
        {
            // The six recognizer flags share the "tmRec" prefix and are stored as bits.
            get { return GetBit("tmRecDat"); }
            set { SetProperty("tmRecDat", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to recognize times.
        /// </summary>
        /// <value><c>true</c> if recognize times; otherwise, <c>false</c>.</value>
        public bool RecognizeTimes
        {
            get { return GetBit("tmRecTim"); }
            set { SetProperty("tmRecTim", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to recognize numbers.
        /// </summary>
        /// <value><c>true</c> if recognize numbers; otherwise, <c>false</c>.</value>
        public bool RecognizeNumbers
        {
            get { return GetBit("tmRecNum"); }
            set { SetProperty("tmRecNum", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to recognize acronyms.
        /// </summary>
        /// <value><c>true</c> if recognize acronyms; otherwise, <c>false</c>.</value>
        public bool RecognizeAcronyms
        {
            get { return GetBit("tmRecAcr"); }
            set { SetProperty("tmRecAcr", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to recognize variables.
        /// </summary>
        /// <value><c>true</c> if recognize variables; otherwise, <c>false</c>.</value>
        public bool RecognizeVariables
        {
            get { return GetBit("tmRecVar"); }
            set { SetProperty("tmRecVar", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to recognize measurements.
        /// </summary>
        /// <value><c>true</c> if recognize measurements; otherwise, <c>false</c>.</value>
        public bool RecognizeMeasurements
        {
            get { return GetBit("tmRecMes"); }
            set { SetProperty("tmRecMes", value); }
        }
        #endregion

        /// <summary>
        /// Gets or sets the  language resource group template.
        /// </summary>
        /// <value>The language resource group template.</value>
        public ITMLanguageResourceGroupTemplate LanguageResourceGroupTemplate
        {
            // The getter resolves the related object, while the setter stores only its id.
            get { return GetRelatedObject<ITMLanguageResourceGroupTemplate>("tmResourceGroup"); }
            set
            {
                // Converts the incoming value to its managed entity before reading the id, so a
                // caller may pass any implementation of the interface.
                value = value == null ? null : (ITMLanguageResourceGroupTemplate)value.ToManagedEntity();
                if (value == null)
                {
                    // A null template clears the relation by storing a null id instead of leaving
                    // the old link in place.
                    SetRelatedObjectId("tmResourceGroup", (Guid?)null);
                }
                else
                {
                    SetRelatedObjectId("tmResourceGroup", value.UniqueId);
                }
            }
        }

        #region property getters setters
        /// <summary>
        /// Gets or sets the  field group template.
        /// </summary>
        /// <value>The field group template.</value>
        public ITMFieldGroupTemplate FieldGroupTemplate
        {
            get { return GetRelatedObject<ITMFieldGroupTemplate>("tmFieldGroup"); }
            set
            {
                // Casts to the proxy interface to reach UniqueId; a value that does not implement
                // it throws InvalidCastException, and like the template setter above a null
                // value clears the relation by storing a null id.
                SetRelatedObjectId("tmFieldGroup", value == null ? (Guid?)null : ((ICeafObjectProxy)value).UniqueId);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [fuzzy index source char based].
        /// </summary>
        /// <value><c>true</c> if [fuzzy index source char based]; otherwise, <c>false</c>.</value>
        public bool FuzzyIndexSourceCharBased
        {
            // The three fuzzy index mode flags are stored as independent bits, so nothing here
            // stops all or none of them from being set.
            get { return GetBit("tmFzyIdxSrcChr"); }
            set { SetProperty("tmFzyIdxSrcChr", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [fuzzy index target char based].
        /// </summary>
        /// <value><c>true</c> if [fuzzy index target char based]; otherwise, <c>false</c>.</value>
        public bool FuzzyIndexTargetCharBased
        {
            get { return GetBit("tmFzyIdxTgtChr"); }
            set { SetProperty("tmFzyIdxTgtChr", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [fuzzy index word based].
        /// </summary>
        /// <value><c>true</c> if [fuzzy index word based]; otherwise, <c>false</c>.</value>
        public bool FuzzyIndexWordBased
        {
            get { return GetBit("tmFzyIdxWrd"); }
            set { SetProperty("tmFzyIdxWrd", value); }
        }

        /// <summary>
        /// Gets or sets the tus processed in current reindex.
        /// </summary>
        /// <value>The tus processed in current reindex.</value>
        public int TusProcessedInCurrentReindex
        {
            // Reindex progress is tracked twice, as a raw TU count here and as the separate
            // "tmReindexProgress" value below; callers keep the two in step.
            get { return GetInt32("tmReindexedTus"); }
            set { SetProperty("tmReindexedTus", value); }
        }

        /// <summary>
        /// Gets or sets the reindex progress.
        /// </summary>
        /// <value>The reindex progress.</value>
        public int ReindexProgress
        {
            get { return GetInt32("tmReindexProgress"); }
            set { SetProperty("tmReindexProgress", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the fuzzy index statistics should be recomputed.
        /// </summary>
        /// <value><c>true</c> if [should recompute fuzzy index statistics]; otherwise, <c>false</c>.</value>
        public bool ShouldRecomputeFuzzyIndexStatistics
        {
            // A bit flag that marks the fuzzy index statistics as needing a recompute; clearing it
            // is left to whoever does the recompute.
            get { return GetBit("shouldRecomputeStats"); }
            set { SetProperty("shouldRecomputeStats", value); }
        }
        #endregion

    }
}
