namespace Garletor.TMServer.Entities
{
    using System;

    using BelroTec.Api.Data;
    using Garletor.Enterprise.Api.ObjectModel;

    using Garletor.LanguagePlatform.TranslationMemory;

    using Garletor.TMServer.Api;
    using Garletor.TMServer.Api.ObjectModel;

    /// <summary>
    /// Implements a proxy for <see cref="ITMXExport" />.
    /// </summary>
    public class TMXExport : Garletor.Enterprise.ObjectModel.CeafObjectProxy, ITMXExport
    {
        #region Constructors

        /// <summary>
        /// Binds this proxy to the "garletor.tmserver.tmxexp" object type; the def names below are
        /// all prefixed "tmxexp".
        /// </summary>
        public TMXExport()
            : base("garletor.tmserver.tmxexp")
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets the name of the export
        /// </summary>
        /// <value>The name of the export.</value>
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
        /// Gets or sets the name of the TM.
        /// </summary>
        /// <value>The name of the TM.</value>
        public string TMName
        {
            // Keeps a copy of the TM name on the export record, separate from the TM reached
            // through TranslationMemoryId.
            get { return GetString("tmexptmName"); }
            set { SetProperty("tmexptmName", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to continue the export on error.
        /// </summary>
        /// <value><c>true</c> if on error the export should continue; otherwise, <c>false</c>.</value>
        public bool ContinueOnError
        {
            get { return GetBit("tmxexpConE"); }
            set { SetProperty("tmxexpConE", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the export exited due to an error.
        /// </summary>
        /// <value><c>true</c> if export exited on error; otherwise, <c>false</c>.</value>
        public bool ExitedOnError
        {
            get { return GetBit("tmxexpEonE"); }
            set { SetProperty("tmxexpEonE", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this export is completed.
        /// </summary>
        /// <value><c>true</c> if completed.; otherwise, <c>false</c>.</value>
        public bool ExportCompleted
        {
            get { return GetBit("tmxexpComp"); }
            set { SetProperty("tmxexpComp", value); }
        }

        /// <summary>
        /// Gets or sets the translation memory id.
        /// </summary>
        /// <value>The translation memory id.</value>
        public Guid TranslationMemoryId
        {
            // The TM id is not a field of its own but the record's parent GUID, so setting it
            // reparents the export.
            get { return ParentGuid; }
            set { ParentGuid = value; }
        }

        /// <summary>
        /// Gets or sets the time when this export completed.
        /// </summary>
        /// <value>The time completed.</value>
        public DateTime TimeCompleted
        {
            get { return GetDateTime("tmxexpDtFin"); }
            set { SetProperty("tmxexpDtFin", value); }
        }

        /// <summary>
        /// Gets or sets the time queued.
        /// </summary>
        /// <value>The time queued.</value>
        public DateTime TimeQueued
        {
            get { return GetDateTime("tmxexpDtQ"); }
            set { SetProperty("tmxexpDtQ", value); }
        }

        /// <summary>
        /// Gets or sets the total number of TUs processed.
        /// </summary>
        /// <value>The total processed.</value>
        public int TotalProcessed
        {
            get { return GetInt32("tmxexpTotProc"); }
            set { SetProperty("tmxexpTotProc", value); }
        }

        /// <summary>
        /// Gets or sets the total exported.
        /// </summary>
        /// <value>The total exported.</value>
        public int TotalExported
        {
            get { return GetInt32("tmxexpTotExp"); }
            set { SetProperty("tmxexpTotExp", value); }
        }

        /// <summary>
        /// Gets or sets the export settings.
        /// </summary>
        /// <value>The export settings.</value>
        public ExportSettings ExportSettings
        {
            // Stored as a serialized data contract under "tmxexpSettings".
            get { return GetCustomDataContract<ExportSettings>("tmxexpSettings"); }
            set { SetCustomDataContract("tmxexpSettings", value); }
        }
        /// <summary>
        /// Gets or sets the container id.
        /// </summary>
        /// <value>The container id.</value>
        public Guid ContainerId
        {
            // Parses the GUID stored as a string; an unset or malformed value makes new Guid throw
            // rather than return Guid.Empty.
            get { return new Guid(GetString("tmxexpConId")); }
            set
            {
                // The container id is written twice, once as a string field read back by the
                // getter and once as the relation used by Container; both must be set together or
                // they drift apart.
                SetProperty("tmxexpConId", value.ToString());
                SetRelatedObjectId("tmxexpContainer", value);
            }
        }

        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>The file path.</value>
        public string FilePath
        {
            get { return GetString("tmxexpPath"); }
            set { SetProperty("tmxexpPath", value); }
        }

        /// <summary>
        /// Gets or sets the export status.
        /// </summary>
        /// <value>The export status.</value>
        public ImportExportStatus ExportStatus
        {
            get
            {
                // The status is stored as the enum member's name, so renaming an
                // ImportExportStatus member breaks parsing of stored records.
                string status = GetString("tmxexpStatus");
                if (String.IsNullOrEmpty(status))
                {
                    // A missing status is treated as Pending and written back, so even reading
                    // this property modifies the object.
                    ExportStatus = ImportExportStatus.Pending;
                    return ImportExportStatus.Pending;
                }
                // Enum.Parse throws on a name that is not a member of ImportExportStatus.
                ImportExportStatus ret = (ImportExportStatus)Enum.Parse(typeof(ImportExportStatus), status);
                return ret;
            }
            set { SetProperty("tmxexpStatus", value.ToString()); }
        }

        /// <summary>
        /// Gets or sets the time started.
        /// </summary>
        /// <value>The time started.</value>
        public DateTime TimeStarted
        {
            get { return GetDateTime("tmxexpTmStarted"); }
            set { SetProperty("tmxexpTmStarted", value); }
        }

        /// <summary>
        /// Gets or sets the total failed.
        /// </summary>
        /// <value>The total failed.</value>
        public int TotalFailed
        {
            get { return GetInt32("tmxexpTotFailed"); }
            set { SetProperty("tmxexpTotFailed", value); }
        }

        /// <summary>
        /// Gets or sets the last error.
        /// </summary>
        /// <value>The last error.</value>
        public string LastError
        {
            get { return GetString("tmxexpLastErr"); }
            set { SetProperty("tmxexpLastErr", value); }
        }

        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        public ITMContainerInfo Container
        {
            // Resolved from the relation that the ContainerId setter writes.
            get { return GetRelatedObject<ITMContainerInfo>("tmxexpContainer"); }
        }
    }
}
