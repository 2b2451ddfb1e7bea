using System;

using Garletor.LanguagePlatform.TranslationMemory;

using BelroTec.Api;
using BelroTec.Api.Data;
using Garletor.Enterprise.Api.ObjectModel;

using Garletor.TMServer.Api.ObjectModel;
namespace Garletor.TMServer.Api
{
    /// <summary>
    /// Defines the behaviour of a data object that is specific for doing an export of TM data to TMX.
    /// </summary>
	public interface ITMXExport : ICeafObjectProxy, ICustomDataEntity, System.Xml.Serialization.IXmlSerializable
	{
        /// <summary>
        /// Get or set the name for the TMXExport object.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the name of the Translation Memory to Export.
        /// </summary>
        string TMName { get; set; }
        /// <summary>
        /// Get or set the description for the TMXExport object.
        /// </summary>
		string Description { get; set; }
        /// <summary>
        /// Gets or sets the ContinueOnError flag.
        /// </summary>
        bool ContinueOnError { get; set; }
        /// <summary>
        /// Gets or sets whether the operation exited because of an error.
        /// </summary>
        bool ExitedOnError { get; set; }
        /// <summary>
        /// Gets or sets whether the export is completed.
        /// </summary>
        bool ExportCompleted { get; set; }
        /// <summary>
        /// Gets or sets the status of the export.
        /// </summary>
        ImportExportStatus ExportStatus { get; set; }
        /// <summary>
        /// Gets or sets the last error.
        /// </summary>
        string LastError { get; set; }
        /// <summary>
        /// Gets or sets the translation memory id.
        /// </summary>
        Guid TranslationMemoryId { get; set; }
        /// <summary>
        /// Gets or sets the time this operation was completed.
        /// </summary>
        DateTime TimeCompleted { get; set; }
        /// <summary>
        /// Gets or sets the time this operation was queued.
        /// </summary>
        DateTime TimeQueued { get; set; }
        /// <summary>
        /// Gets or sets the time this operation was started.
        /// </summary>
        DateTime TimeStarted { get; set; }
        /// <summary>
        /// Gets or sets the total number of TUs processed.
        /// </summary>
        int TotalProcessed { get; set; }
        /// <summary>
        /// Gets or sets the total number of TUs exported to the file.
        /// </summary>
        int TotalExported { get; set; }
        /// <summary>
        /// Gets or sets the total number of TUs that failed to export.
        /// </summary>
        int TotalFailed { get; set; }
        /// <summary>
        /// Gets or sets the export settings. The settings here determine the 
        /// control points on the process of exporting data.
        /// </summary>
        ExportSettings ExportSettings { get; set; }

        /// <summary>
        /// Gets or sets the container id.
        /// </summary>
        Guid ContainerId { get; set; }
        /// <summary>
        /// Gets the container this TM resides in.
        /// </summary>
        ITMContainerInfo Container { get; }
        /// <summary>
        /// Gets or sets the path to save the file to
        /// </summary>
        string FilePath { get; set; }

    }


}
