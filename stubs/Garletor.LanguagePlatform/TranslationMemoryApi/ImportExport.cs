// Stand-in for the language platform's import and export contracts (Garletor.LanguagePlatform.TranslationMemoryApi):
// importers and exporters of a memory and the arguments of their progress events.
using System.ComponentModel;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.LanguagePlatform.TranslationMemoryApi
{
    public interface ITranslationMemoryImporter
    {
        ImportStatistics Statistics { get; }

        /// <summary>Imports the file into the memory.</summary>
        void Import(string filePath);
    }

    public interface IBilingualFileImporter : ITranslationMemoryImporter
    {
    }

    public interface ITranslationMemoryExporter
    {
        /// <summary>Writes the memory to the exporter's file.</summary>
        void Export();
    }

    /// <summary>Progress of an import; setting Cancel stops it.</summary>
    public class BatchImportedEventArgs : CancelEventArgs
    {
        public BatchImportedEventArgs(ImportStatistics statistics)
        {
            Statistics = statistics;
        }

        public ImportStatistics Statistics { get; private set; }
    }

    /// <summary>Progress of an export; setting Cancel stops it.</summary>
    public class BatchExportedEventArgs : CancelEventArgs
    {
        public BatchExportedEventArgs(int totalProcessed, int totalExported)
        {
            TotalProcessed = totalProcessed;
            TotalExported = totalExported;
        }

        public int TotalProcessed { get; private set; }

        public int TotalExported { get; private set; }
    }
}
