/*
 * Property keys for a TMX import object stored as custom data, with ObjectType naming the data
 * object type. The constant names mirror the ITMXImport properties. A key's value is the stored
 * property name, so changing one means values saved under the old key are not found by it.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using Garletor.LanguagePlatform.TranslationMemory;
using BelroTec.Api.Data;
using Garletor.TMServer.Api.ObjectModel;

namespace Garletor.TMServer.Api.ObjectModel
{
    public static class TMXImportConstants 
    {
        /// <summary>
        /// Defines the Import Custom Data Object Type.
        /// </summary>
        public const string ObjectType = "garletor.tmserver.tmximp";
        /// <summary>
        /// objName and objDesc are the same keys used by the other object types' constant classes.
        /// </summary>
        public const string Name = "objName";
        public const string Description = "objDesc";
        public const string TMName = "tmximptmName";
        public const string SourcePath = "tmximpSrc";
        /// <summary>
        /// These three keys lack the tmximp prefix that most other keys here carry.
        /// </summary>
        public const string ImportSettings = "impSettings";
        public const string ImportStatistics = "impStats";
        public const string ImportStatus = "tmximpStatus";
        public const string ImportCompleted = "tmximpComp";
        public const string ContinueOnError = "tmximpConE";
        /// <summary>
        /// This key's constant is named ExitOnError, while the interface property is ExitedOnError.
        /// </summary>
        public const string ExitOnError = "tmximpEonE";
        public const string LastError = "tmximpLastErr";
        public const string TimeQueued = "tmximpDtQ";
        public const string TimeCompleted = "tmximpDtFin";
        public const string TimeStarted = "tmximpTimeStart";
        public const string ImportResults = "impRes";
        public const string ChunkSize = "tmximpChkSize";
        public const string ContainerId = "tmximpConId";
        public const string Container = "tmximpContainer";
        public const string TranslationMemoryId = "tmximpTmId";
        public const string TotalProcessed = "tmximpTotProc";
        public const string TotalImported = "tmximpTotExp";
        public const string TotalFailed = "tmximpfailedimp";
        public const string UploadedInvalidTusFile = "tmximpuploadedfile";
    
    }
}
