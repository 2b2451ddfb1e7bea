using System;

using Garletor.LanguagePlatform.TranslationMemory;
using BelroTec.Api;
using BelroTec.Api.Data;
using Garletor.Enterprise.Api.ObjectModel;

using Garletor.TMServer.Api.ObjectModel;
namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// Defines the behaviour of the object that controls the Tm Import operation.
    /// </summary>
    public interface ITMXImport : ICeafObjectProxy, ICustomDataEntity, System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Gets or sets the import name.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the Tm name.
        /// </summary>
        string TMName { get; set; }
        /// <summary>
        /// Gets or sets the import description.
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Gets or sets whether OK to continue on error flag.
        /// </summary>
        bool ContinueOnError { get; set; }
        /// <summary>
        /// Gets or sets whether Tm Import exited because of an error.
        /// </summary>
        bool ExitedOnError { get; set; }
        /// <summary>
        /// Gets or sets whether the import was completed.
        /// </summary>
        bool ImportCompleted { get; set; }
        /// <summary>
        /// Gets or sets the import source path.
        /// </summary>
        string SourcePath { get; set; }
        /// <summary>
        /// Gets or sets the Translation Memory id.
        /// </summary>
        Guid TranslationMemoryId { get; set; }
        /// <summary>
        /// Gets or sets the time the import completed.
        /// </summary>
        DateTime TimeCompleted { get; set; }
        /// <summary>
        /// Gets or sets the time the import was queued.
        /// </summary>
        DateTime TimeQueued { get; set; }
        /// <summary>
        /// Gets or sets the time the import was started.
        /// </summary>
        DateTime TimeStarted { get; set; }
        /// <summary>
        /// Gets or sets the import status.
        /// </summary>
        /// <value>Idle, Working, Succeeded, Failed</value>
        ImportExportStatus ImportStatus { get; set; }
        /// <summary>
        /// Gets or sets the import settings. The settings here determine the control 
        /// points in the Tm in the process of adding data.
        /// </summary>
        ImportSettings ImportSettings { get; set; }
        /// <summary>
        /// Gets or sets the import statistics.
        /// </summary>
        ImportStatistics ImportStatistics { get; set; }
        /// <summary>
        /// Gets or sets the import results.
        /// </summary>
        ImportResults ImportResults { get; set; }
        /// <summary>
        /// Gets or sets the total number of TUs imported.
        /// </summary>
        int TotalImported { get; set; }
        /// <summary>
        /// Gets or sets the total number of TUs processed on import.
        /// </summary>
        int TotalProcessed { get; set; }
        /// <summary>
        /// Gets or sets the total number of TUs that failed to import.
        /// </summary>
        int TotalFailed { get; set; }
        /// <summary>
        /// Gets or sets whether a file of invalid TUs was uploaded.
        /// </summary>
        bool UploadedInvalidTusFile { get; set; }
        /// <summary>
        /// Gets or sets the last error.
        /// </summary>
        string LastError { get; set; }
        /// <summary>
        /// Gets or sets the chunk size for a Tmx Import. This chops the 
        /// Tmx into manageable pieces so other clients (or calling clients)
        /// can view the progress of the operation.
        /// </summary>
        int ChunkSize { get; set; }        
        /// <summary>
        /// Gets or sets the container id.
        /// </summary>
        Guid ContainerId { get; set; }
        /// <summary>
        /// Gets the container associated with this Tm.
        /// </summary>
        ITMContainerInfo Container { get; }
    }
}
