using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using BelroTec.Api.Data;

using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Api.Services;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// Property keys for the stored TM object. The values are persisted, so renaming one makes
    /// existing stored data unreadable under the new key.
    /// </summary>
    public static class TMSetupInfoConstants
    {
        /// <summary>
        /// Defines the CIM Custom Data Object Type.
        /// </summary>
        public const string ObjectType = "garletor.tmserver.tm";

        /// <summary>
        /// Defines the Tm Setup Info property objName.
        /// </summary>
        public const string Name = "objName";


        /// <summary>
        /// Defines the Tm Setup Info property objDesc.
        /// </summary>
        public const string Description = "objDesc";
        /// <summary>
        /// Defines the Tm Setup Info property tmSrcLang.
        /// </summary>
        public const string SourceCultureName = "tmSrcLang";
        /// <summary>
        /// Defines the Tm Setup Info property tmTgtLang.
        /// </summary>
        public const string TargetCultureName = "tmTgtLang";
        /// <summary>
        /// Defines the Tm Setup Info property tmCopyright.
        /// </summary>
        public const string Copyright = "tmCopyright";
        /// <summary>
        /// Defines the Tm Setup Info property tmContainer.
        /// </summary>
        public const string Container = "tmContainer";
       
        /// <summary>
        /// Defines the Tm Setup Info property tmFzyIdxTgtChr.
        /// </summary>
        public const string FuzzyIndexTargetCharBased = "tmFzyIdxTgtChr";
        /// <summary>
        /// Defines the Tm Setup Info property tmFzyIdxWrd.
        /// </summary>
        public const string FuzzyIndexWordBased = "tmFzyIdxWrd";
        /// <summary>
        /// Defines the Tm Setup Info property tmFzyIdxSrcChr.
        /// </summary>
        public const string FuzzyIndexSourceCharBased = "tmFzyIdxSrcChr";

        /// <summary>
        /// The recognizer flags share the tmRec prefix followed by a three-letter code.
        /// </summary>
        public const string RecognizeDates = "tmRecDat";
        public const string RecognizeTimes = "tmRecTim";
        public const string RecognizeNumbers = "tmRecNum";
        public const string RecognizeAcronyms = "tmRecAcr";
        public const string RecognizeVariables = "tmRecVar";
        public const string RecognizeMeasurements = "tmRecMes";

        public const string Setup = "tmSetup";

        public const string TUCount = "tuCount";
        public const string FieldGroupTemplate = "tmFieldGroup";
        public const string LanguageResourceGroupTemplate = "tmResourceGroup";
        /// <summary>
        /// IsProjectTm and LastSuccessfulRecompute have keys here but no matching property on
        /// ITMSetupInfo.
        /// </summary>
        public const string IsProjectTm = "isProjectTm";
        public const string RecomputeStatus = "tmRecomputeStatus";
        public const string ReindexStatus = "tmReindexStatus";
        public const string ShouldRecomputeFuzzyIndexStatistics = "shouldRecomputeStats";
        public const string LastSuccessfulRecompute = "tmLastRecompute";
        public const string TusProcessedInCurrentReindex = "tmReindexedTus";
        public const string ReindexProgress = "tmReindexProgress";
        public const string TusAddedSinceLastRecompute = "tusAddedSinceRecompute";
        public const string FuzzyIndexTuning = "tmFuzzyIndexTuning";
    }

}
