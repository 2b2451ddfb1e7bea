namespace Garletor.TMServer.Entities
{
    using System;

    using BelroTec.Api.Data;
    using Garletor.Enterprise.Api.ObjectModel;

    using Garletor.LanguagePlatform.TranslationMemory;

    using Garletor.TMServer.Api;
    using Garletor.TMServer.Api.ObjectModel;

    /// <summary>
    /// Implementations the <see cref="ITMXImport"/> interface.
    /// </summary>
    public class TMXImport : Garletor.Enterprise.ObjectModel.CeafObjectProxy, ITMXImport
    {
        #region Constructors
        /// <summary>
        /// Binds this proxy to the "garletor.tmserver.tmximp" object type.
        /// </summary>
        public TMXImport()
            : base("garletor.tmserver.tmximp")
        {
        }
        #endregion

        #region ITMXImport Members

        /// <summary>
        /// Gets or sets the name of the import
        /// </summary>
        /// <value>The name of the import.</value>
        public string Name
        {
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
        /// Gets or sets the source file path.
        /// </summary>
        /// <value>The source file path.</value>
        public string SourcePath
        {
            // The path of the file to import, stored as a plain string.
            get { return GetString("tmximpSrc"); }
            set { SetProperty("tmximpSrc", value); }
        }

        /// <summary>
        /// Gets or sets the translation memory id.
        /// </summary>
        /// <value>The translation memory id.</value>
        public Guid TranslationMemoryId
        {
            // Unlike the export, the TM id here is a string field of its own rather than the
            // parent GUID; an unset or malformed value makes new Guid throw.
            get { return new Guid(GetString("tmximpTmId")); }
            set { SetProperty("tmximpTmId", value.ToString()); }
        }

        /// <summary>
        /// Gets or sets the container id.
        /// </summary>
        /// <value>The container id.</value>
        public Guid ContainerId
        {
            get { return new Guid(GetString("tmximpConId")); }
            set
            {
                // Both the string field and the relation must be written so that ContainerId and
                // Container stay consistent.
                SetProperty("tmximpConId", value.ToString());
                SetRelatedObjectId("tmximpContainer", value);
            }
        }

        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        public ITMContainerInfo Container
        {
            get { return GetRelatedObject<ITMContainerInfo>("tmximpContainer"); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to continue the import on error.
        /// </summary>
        /// <value><c>true</c> for continue; otherwise, <c>false</c>.</value>
        public bool ContinueOnError
        {
            get { return GetBit("tmximpConE"); }
            set { SetProperty("tmximpConE", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this import is completed.
        /// </summary>
        /// <value><c>true</c> if completed.; otherwise, <c>false</c>.</value>
        public bool ImportCompleted
        {
            get { return GetBit("tmximpComp"); }
            set { SetProperty("tmximpComp", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this import exited due to an error.
        /// </summary>
        /// <value><c>true</c> for import exited on error; otherwise, <c>false</c>.</value>
        public bool ExitedOnError
        {
            get { return GetBit("tmximpEonE"); }
            set { SetProperty("tmximpEonE", value); }
        }

        /// <summary>
        /// Gets or sets the size of the chunk.
        /// </summary>
        /// <value>The size of the chunk.</value>
        public int ChunkSize
        {
            // No range check here; the store holds whatever integer the caller sets.
            get { return GetInt32("tmximpChkSize"); }
            set { SetProperty("tmximpChkSize", value); }
        }

        /// <summary>
        /// Gets or sets the time when this import completed.
        /// </summary>
        /// <value>The time completed.</value>
        public DateTime TimeCompleted
        {
            get { return GetDateTime("tmximpDtFin"); }
            set { SetProperty("tmximpDtFin", value); }
        }

        /// <summary>
        /// Gets or sets the time queued.
        /// </summary>
        /// <value>The time queued.</value>
        public DateTime TimeQueued
        {
            get { return GetDateTime("tmximpDtQ"); }
            set { SetProperty("tmximpDtQ", value); }
        }

        /// <summary>
        /// Gets or sets the import settings.
        /// </summary>
        /// <value>The import settings.</value>
        public ImportSettings ImportSettings
        {
            // Settings, statistics and results are each stored as a separate data contract blob
            // under the "imp" def names.
            get { return GetCustomDataContract<ImportSettings>("impSettings"); }
            set { SetCustomDataContract("impSettings", value); }
        }

        /// <summary>
        /// Gets or sets the import statistics.
        /// </summary>
        /// <value>The import statistics.</value>
        public ImportStatistics ImportStatistics
        {
            get { return GetCustomDataContract<ImportStatistics>("impStats"); }
            set { SetCustomDataContract("impStats", value); }
        }

        /// <summary>
        /// Gets or sets the import results.
        /// </summary>
        /// <value>The import results.</value>
        public ImportResults ImportResults
        {
            get { return GetCustomDataContract<ImportResults>("impRes"); }
            set { SetCustomDataContract("impRes", value); }
        }

        /// <summary>
        /// Gets or sets the time started.
        /// </summary>
        /// <value>The time started.</value>
        public DateTime TimeStarted
        {
            get { return GetDateTime("tmximpTimeStart"); }
            set { SetProperty("tmximpTimeStart", value); }
        }

        /// <summary>
        /// Gets or sets the import status.
        /// </summary>
        /// <value>The import status.</value>
        public ImportExportStatus ImportStatus
        {
            get
            {
                string status = GetString("tmximpStatus");
                if (String.IsNullOrEmpty(status))
                {
                    // A missing status defaults to Pending and is persisted by the read, as in the
                    // export proxy.
                    ImportStatus = ImportExportStatus.Pending;
                    return ImportExportStatus.Pending;
                }
                // Stored as the enum member's name; Enum.Parse throws on an unknown name.
                ImportExportStatus ret = (ImportExportStatus)Enum.Parse(typeof(ImportExportStatus), status);
                return ret;
            }
            set { SetProperty("tmximpStatus", value.ToString()); }
        }

        /// <summary>
        /// Gets or sets the total processed.
        /// </summary>
        /// <value>The total processed.</value>
        public int TotalProcessed
        {
            get { return GetInt32("tmximpTotProc"); }
            set { SetProperty("tmximpTotProc", value); }
        }

        /// <summary>
        /// Gets or sets the total imported.
        /// </summary>
        /// <value>The total imported.</value>
        public int TotalImported
        {
            // The def name "tmximpTotExp" holds the imported count, so the stored name must stay
            // as it is for existing records to read back correctly.
            get { return GetInt32("tmximpTotExp"); }
            set { SetProperty("tmximpTotExp", value); }
        }

        /// <summary>
        /// Gets or sets the total failed.
        /// </summary>
        /// <value>The total failed.</value>
        public int TotalFailed
        {
            get { return GetInt32("tmximpfailedimp"); }
            set { SetProperty("tmximpfailedimp", value); }
        }

        /// <summary>
        /// Gets or sets the last error.
        /// </summary>
        /// <value>The last error.</value>
        public string LastError
        {
            get { return GetString("tmximpLastErr"); }
            set { SetProperty("tmximpLastErr", value); }
        }

        /// <summary>
        /// Gets or sets the name of the TM.
        /// </summary>
        /// <value>The name of the TM.</value>
        public string TMName
        {
            get { return GetString("tmximptmName"); }
            set { SetProperty("tmximptmName", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the uploaded file was an invalid TUS file.
        /// </summary>
        /// <value><c>true</c> if the uploaded file was invalid; otherwise, <c>false</c>.</value>
        public bool UploadedInvalidTusFile
        {
            // Stored under "tmximpuploadedfile", though the value means the uploaded file was an
            // invalid TUS file.
            get { return GetBit("tmximpuploadedfile"); }
            set { SetProperty("tmximpuploadedfile", value); }
        }

        #endregion
    }
}
