/*
 * Uploads a local TMX file to the server under a new GUID-based name, builds a TMX import object
 * in a fresh object collection, and asks the server to run it as an asynchronous import. If a
 * BatchImported handler has been added before Import runs, a threading timer then polls the server
 * about every ten seconds for that import object by its unique id. Each poll raises BatchImported
 * with the latest statistics. Polling ends when the import reports completion, the object is no
 * longer found, or a handler sets Cancel. Import and the timer callback share _import,
 * _currentCollection and the statistics fields.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using BelroTec.Api.Events;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Connection;
using static Garletor.Enterprise.Api.Factories.CeafManagers;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Api.ObjectModel;
using Garletor.TMServer.Client.ServerBased;

namespace Garletor.TMServer.Client.Tools
{
	/// <summary>
	/// Asynchronous importer, which sends TMX to the TM Server to import.
	/// </summary>
	public class AsynchronousImporter : ITranslationMemoryImporter
	{
		#region Private Copnstants

		/// <summary>
		/// Poll period in milliseconds: the first poll comes 10000 ms after Import and later polls
		/// aim for the same gap between starts.
		/// </summary>
		private const int DEFAULT_EVENT_TIMER_PERIOD = 10000;

		#endregion Private Copnstants

		#region Private Members

		private readonly IServerConnection _serverConnection;
		private Stopwatch _stopwatch;
		private Timer _timer;
		private ICeafObjectCollection _currentCollection;
		private ITMXImport _import;
		private ImportSettings _importSettings;
		private ImportStatistics _importStatistics;
		private ImportResults _importResults;
		private readonly ServerBasedTranslationMemory _tm;
        private int? _chunkSize;

        private event CancelEventHandler<BatchImportedEventArgs> _batchImportedEventHandler;
        /// <summary>
        /// Set on add and never cleared on remove, so Import starts polling if a handler was ever
        /// added, even if it was removed since.
        /// </summary>
        private bool _batchImportedEventHandlerRefAdded;

        public ImportSettings ImportSettings
        {
            get
            {
                return _importSettings;
            }
        }

        public ImportStatistics Statistics
        {
            get
            {
                return _importStatistics;
            }
        }

		/// <summary>
		/// Guards only the event accessors; the timer callback reads the handler without taking
		/// this lock.
		/// </summary>
		private readonly object _eventLock = new object();
		#endregion Private Members

		#region Constructor

		private AsynchronousImporter() : base()
		{
		}

		/// <summary>
		/// Construct an AsynchronousImporter.
		/// </summary>
		/// <param name="translationMemory">The server TM to import into.</param>
		/// <param name="serverConnection">The server connection as an IServerConnection.</param>
		/// <param name="settings">The import settings.</param>
		public AsynchronousImporter(
			ServerBasedTranslationMemory translationMemory,
			IServerConnection serverConnection,
			ImportSettings settings, int? chunkSize)
		{
			if (translationMemory == null)
			{
				throw new ArgumentNullException("translationMemory");
			}
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			_tm = translationMemory;
			_serverConnection = serverConnection;
			_importSettings = settings;
            _chunkSize = chunkSize;
		}

		#endregion Constructor

		#region ITranslationMemoryImporter Implementation

		/// <summary>
		/// Removing any handler disposes the poll timer, which stops polling even when other
		/// handlers are still attached.
		/// </summary>
		public event CancelEventHandler<BatchImportedEventArgs> BatchImported
		{
			add
			{
				lock (_eventLock)
				{
					_batchImportedEventHandler += value;
                    _batchImportedEventHandlerRefAdded = true;
				}
			}
			remove
			{
				lock (_eventLock)
				{
					_batchImportedEventHandler -= value;
					_disposeEventTimer();
				}
			}
		}

		/// <summary>
		/// Import a TMX file.
		/// </summary>
		/// <param name="filePath">The file to import.</param>
		public void Import(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentNullException("filePath");
			}

			Guid guid = Guid.NewGuid();
			// The remote name reuses the GUID that becomes UniqueId; for example "Data.TMX.GZ" is
			// uploaded as "<guid>.tmx.gz".
			string remoteFilename = string.Format("{0}", guid.ToString() + GetExtension(filePath));

			_currentCollection = ObjectModelManager.CreateCeafObjectCollection();

			// Created inside _currentCollection because the whole collection is what Execute sends
			// to the server.
			_import = _currentCollection.CreateObject<ITMXImport>("garletor.tmserver.tmximp");
			_import.Name = Path.GetFileName(filePath);
			_import.TMName = _tm.Name;
			_import.Description =
				string.Format(
					System.Globalization.CultureInfo.InvariantCulture,
					"Import {0} to TM {1}",
					_import.Name,
					_tm.Name);
			_import.OrganizationGuid = _tm.Organization.Id;
			_import.ParentGuid = _tm.Id;
            _import.ContainerId = _tm.ContainerId;
			// Same GUID as the uploaded file name; polling later looks the import object up by
			// this id.
			_import.UniqueId = guid;
			_import.SourcePath = remoteFilename;
			_import.TranslationMemoryId = _tm.Id;
			_import.ImportSettings = _importSettings;
			_import.ImportStatistics = new ImportStatistics();

            // A null chunk size is sent to the server as 0.
            _import.ChunkSize = (_chunkSize.HasValue) ? _chunkSize.Value : 0;

			// The upload must finish before Execute, since SourcePath names the remote file the
			// server will read.
			UploadFile(filePath, remoteFilename);

			using (IObjectProvider provider =
				_serverConnection.
					CreateInstanceProvider<IObjectProvider>())
			{
				provider.
					Execute(
						"garletor.tm.asynctmximp",
						null,
						null,
						_currentCollection);
			}

            if (_batchImportedEventHandlerRefAdded)
            {
                _startEventTimer();
            }
		}

		#endregion ITranslationMemoryImporter Implementation

		#region Private Members

		/// <summary>
		/// ".tmx.gz" needs its own case because Path.GetExtension returns only the last part,
		/// ".gz"; other names keep only their last extension, e.g. "a.xml.zip" gives ".zip".
		/// </summary>
		private string GetExtension(string importFilePath)
		{
			if (importFilePath.EndsWith(
				".tmx",
				StringComparison.InvariantCultureIgnoreCase))
			{
				return ".tmx";
			}
			if (importFilePath.EndsWith(
				".tmx.gz",
				StringComparison.InvariantCultureIgnoreCase))
			{
				return ".tmx.gz";
			}
			else
			{
				return Path.GetExtension(importFilePath);
			}
		}

		private void UploadFile(string filepath, string remoteFilename)
		{
			using (IStreamProvider provider =
				_serverConnection.CreateStreamProvider<IStreamProvider>())
			{
				provider.UploadStream(filepath, remoteFilename);
			}
		}

        /// <summary>
        /// On the first call the timer is created with a 10000 ms delay and period, and the
        /// stopwatch is created but not started. On later calls the stopwatch has been running
        /// since the callback began, so the next poll is due at 10000 minus the callback time: a
        /// 3000 ms poll gives 7000 ms, and a poll of 10000 ms or more fires again at once.
        /// </summary>
        private void _startEventTimer()
		{
			if (_timer == null)
			{
				_timer =
					new Timer(
						_eventTimerCallback,
						null,
						DEFAULT_EVENT_TIMER_PERIOD,
						DEFAULT_EVENT_TIMER_PERIOD);
				_stopwatch = new Stopwatch();
			}
			else
			{
				_stopwatch.Stop();
				_timer.
					Change(
						(_stopwatch.ElapsedMilliseconds >= DEFAULT_EVENT_TIMER_PERIOD ?
							0 : DEFAULT_EVENT_TIMER_PERIOD - _stopwatch.ElapsedMilliseconds),
						DEFAULT_EVENT_TIMER_PERIOD);
			}
		}

		private void _disposeEventTimer()
		{
			if (_timer != null)
			{
				_timer.Change(Timeout.Infinite, Timeout.Infinite);
				_timer.Dispose();
				_timer = null;
				if (_stopwatch.IsRunning)
				{
					_stopwatch.Stop();
				}
			}
		}

		/// <summary>
		/// Runs at the start of each callback: it suspends the timer so polls cannot overlap, and
		/// restarts the stopwatch from zero to time this poll.
		/// </summary>
		private void _stopEventTimer()
		{
			if (_timer != null)
			{
				if (_stopwatch.IsRunning)
				{
					_stopwatch.Stop();
				}
				_stopwatch.Reset();
				_stopwatch.Start();
				_timer.
					Change(
						Timeout.Infinite,
						Timeout.Infinite);
			}
		}

        /// <summary>
        /// Queries the TM's child import objects, with their statuses, filtered to this import's
        /// UniqueId.
        /// </summary>
        private void _eventTimerCallback(object state)
		{
			_stopEventTimer();

			try
			{
				using (IObjectProvider provider =
					_serverConnection.CreateInstanceProvider<IObjectProvider>())
				{
					_currentCollection =
						provider.
							GetObjectCollection(
								_tm.Organization.Id,
								_tm.Id,
								QueryManager.
									CreateQuery(
										SearchScope.Children,
										QueryOptions.IncludeStatuses,
										"garletor.tmserver.tmximp",
										null,
										new Guid[] { _import.UniqueId }));
				}
			}
			catch (Exception)
			{
				// A failed poll is retried at the next period.
				_startEventTimer();
				return;
			}

			// A null collection keeps the previous _import; a collection without the object sets
			// _import to null, which ends polling below.
			if (_currentCollection != null)
			{
				_import =
					_currentCollection.GetObject<ITMXImport>(
						_import.UniqueId);
			}
			if (_import != null)
			{
				_importStatistics = _import.ImportStatistics;
				_importResults = _import.ImportResults;
				
				if (_importStatistics != null)
				{
					// The handler's event args carry the overall statistics passed here.
					Response response =
						_batchImportedEvent(_importResults, _importStatistics);
					if (response == Response.Cancel)
					{
						_disposeEventTimer();
						return;
					}
				}
			}
			if (_import == null || _import.ImportCompleted)
			{
				_disposeEventTimer();
			}
			else
			{
				_startEventTimer();
			}
		}

        /// <summary>
        /// Returns Continue when no handler is attached; the handler is copied to a local before it
        /// is invoked.
        /// </summary>
        private Response _batchImportedEvent(ImportResults batchResults, ImportStatistics overallResults)
        {
            if (_batchImportedEventHandler == null)
                return Response.Continue;

            CancelEventHandler<BatchImportedEventArgs> signalEvent = _batchImportedEventHandler;
            BatchImportedEventArgs args =
                new BatchImportedEventArgs(overallResults);
            signalEvent(this, args);
            if (!args.Cancel)
            {
                return Response.Continue;
            }
            return Response.Cancel;
        }

		#endregion Private Members



	}
}
