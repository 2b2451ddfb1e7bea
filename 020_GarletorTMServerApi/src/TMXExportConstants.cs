/*
 * Custom data keys for a TMX export object, parallel to the import keys, with most export-specific
 * values carrying a tmxexp prefix.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using Garletor.LanguagePlatform.TranslationMemory;
using BelroTec.Api.Data;

namespace Garletor.TMServer.Api
{
    public static class TMXExportConstants
    {        
        /// <summary>
        /// Differs from the import type string, so export and import objects are stored as separate
        /// types.
        /// </summary>
        public const string ObjectType = "garletor.tmserver.tmxexp";
        public const string Name = "objName";
        public const string Description = "objDesc";
        /// <summary>
        /// This value uses the prefix tmexp, not tmxexp like its neighbors.
        /// </summary>
        public const string TMName = "tmexptmName";
        public const string FilePath = "tmxexpPath";
        public const string ExportSettings = "tmxexpSettings";
        public const string ExportStatus = "tmxexpStatus";
        public const string ExportCompleted = "tmxexpComp";
        public const string ContinueOnError = "tmxexpConE";
        public const string ExitOnError = "tmxexpEonE";
        public const string LastError = "tmxexpLastErr";
        public const string TimeQueued = "tmxexpDtQ";
        public const string TimeStarted = "tmxexpTmStarted";
        public const string TimeCompleted = "tmxexpDtFin";
        public const string ChunkSize = "tmxexpChkSize";
        public const string ContainerId = "tmxexpConId";
        public const string Container = "tmxexpContainer";
        public const string TotalProcessed = "tmxexpTotProc";
        public const string TotalExported = "tmxexpTotExp";
        public const string TotalFailed = "tmxexpTotFailed";
    }
}
