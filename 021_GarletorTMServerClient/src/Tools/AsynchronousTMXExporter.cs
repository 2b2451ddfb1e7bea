using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;
using static Garletor.Enterprise.Api.Factories.CeafManagers;
using Garletor.Enterprise.Api.Providers;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Api;
using System.Globalization;
using BelroTec.Api.Events;
using Garletor.TMServer.Client.ServerBased;
using Garletor.Enterprise.Api.Connection;

namespace Garletor.TMServer.Client.Tools
{
    /// <summary>
    /// Export data from a TM via TMX
    /// 
    /// If you assign event handlers to the TMX exporter, it will periodically check for further
    /// export progress using events
    /// </summary>
    public class AsynchronousTMXExporter : ITranslationMemoryExporter
    {
      #region Member variables
      private const int DEFAULT_EVENT_TIMER_PERIOD = 10000; // 10 seconds

      private int _batchSize = 16; // number of TUs to export at a time

      private object _eventLock = new object();
      private Stopwatch _stopwatch;
      private Timer _timer;

      private FilterExpression _filter;
        private string _tmxFilePath;
      private ServerBasedTranslationMemory _tm;
      private IServerConnection _serverConnection;

      private ICeafObjectCollection _currentCollection;

      // api object needed after the response back
      private ITMXExport _export;

      // Raised after successful export of TM batch, or on poll time if no updates available
      private event CancelEventHandler<BatchExportedEventArgs> _batchExportedEventHandler;

      // Controls whether we should do periodic TM export progress checks
      private bool _batchExportedEventHandlerRefAdded;

      #endregion

      #region Constructors

      /// <summary>
      /// Create a TMX exporter for a server-hosted TM
      /// </summary>
      /// <param name="translationMemory"></param>
      /// <param name="serverConnection"></param>
      /// <param name="tmxFilePath"></param>
      public AsynchronousTMXExporter(ServerBasedTranslationMemory translationMemory,
                                     IServerConnection serverConnection, 
                                     string tmxFilePath)
      {
          if (translationMemory == null)
          {
              throw new ArgumentNullException("translationMemory");
          }

          if (serverConnection == null)
          {
              throw new ArgumentNullException("serverConnection");
          }

          _tm = translationMemory;
          _serverConnection = serverConnection;
          _tmxFilePath = tmxFilePath;
      }
      #endregion

      #region Public properties and events

      /// <see cref="ITranslationMemoryExporter.BatchExported"/>
      public event CancelEventHandler<BatchExportedEventArgs> BatchExported
      {
          add
          {
              lock (_eventLock)
              {
                  _batchExportedEventHandler += value;
                  _batchExportedEventHandlerRefAdded = true;
              }
          }

          remove
          {
              lock (_eventLock)
              {
                  _batchExportedEventHandler -= value;

                  // The timer goes with the last handler; the others still hear of each batch.
                  if (_batchExportedEventHandler == null)
                  {
                      _disposeEventTimer();
                  }
              }
          }
      }
      /// <see cref="ITranslationMemoryExporter.BatchSize"/>
      public int BatchSize
      {
          get
          {
              return _batchSize;
          }

          set
          {
              _batchSize = value;
          }
      }
      /// <see cref="ITranslationMemoryExporter.Filter"/>
      public FilterExpression Filter
      {
          get
          {
              return _filter;
          }

          set
          {
              _filter = value;
          }
      }

      /// <see cref="ITranslationMemoryExporter.TmxFilePath"/>
      public string TmxFilePath
      {
          get
          {
              return _tmxFilePath;
          }
      }

      #endregion

      #region Public methods

      /// <see cref="ITranslationMemoryExporter.Export"/>
      public void Export()
      {
          _export = CreateExportObject();

          using (var connection = _serverConnection.CreateInstanceProvider<IObjectProvider>())
          {
              connection.Execute("garletor.tm.asynctmxexp",
                                 null, null, (IXmlSerializable)_currentCollection);
          }

          if (_batchExportedEventHandlerRefAdded)
          {
              _startEventTimer();
          }
      }

      #endregion

      #region Private methods
      private ITMXExport CreateExportObject()
      {
          _currentCollection = ObjectModelManager.CreateCeafObjectCollection();
            
          ITMXExport export = _currentCollection.CreateObject<ITMXExport>("garletor.tmserver.tmxexp");
            
          // we don't really care much about these properties
          export.Name = string.Format(CultureInfo.InvariantCulture, "Export from TM '{0}'", _tm.Name);
          export.Description = string.Format(CultureInfo.InvariantCulture, "{0} {1}", export.Name, TmxFilePath);


          // Some other properties which the generated TMX name depends on
          export.TMName = _tm.Name;
          export.OrganizationGuid = _tm.Organization.Id;
          export.ParentGuid = _tm.Id;
          export.ContainerId = _tm.ContainerId;

          // The TMX export 'id' is made unique by assigning a new unique ID.
          // We use the same unique ID for export monitoring purposes
          export.UniqueId = Guid.NewGuid();

          // Path to file where TMX will be exported to
          export.FilePath = TmxFilePath;

          // The 'main' data model object as the TMX file is derived from the TM entity and its parent container
          export.TranslationMemoryId = _tm.Id;

          return export;
      }
      #region Timer code

      private void _startEventTimer()
      {
          // Start export progress state checker according to setting period,
          // or resume it for the remainder of the current period
          if (_timer == null)
          {
              _timer = new Timer(_eventTimerCallback, null, DEFAULT_EVENT_TIMER_PERIOD, DEFAULT_EVENT_TIMER_PERIOD);
              _stopwatch = new Stopwatch();
          }
          else
          {
              _stopwatch.Stop();

              long newPeriod = DEFAULT_EVENT_TIMER_PERIOD - _stopwatch.ElapsedMilliseconds;

              if (_stopwatch.ElapsedMilliseconds >= DEFAULT_EVENT_TIMER_PERIOD)
              {
                  newPeriod = 0;
              }

              _timer.Change(newPeriod, DEFAULT_EVENT_TIMER_PERIOD);
          }
      }

      private void _disposeEventTimer()
      {
          // Stop timer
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

      private void _stopEventTimer()
      {
          if (_timer != null)
          {
              // Stop stopwatch;
              if (_stopwatch.IsRunning)
              {
                  _stopwatch.Stop();
              }

              _stopwatch.Reset();

              _stopwatch.Start();

              _timer.Change(Timeout.Infinite, Timeout.Infinite);
          }
      }

      #endregion

      private void _eventTimerCallback(object state)
      {
          _stopEventTimer();

          try
          {
          using (var connection = _serverConnection.CreateInstanceProvider<IObjectProvider>())
          {
              ICeafQuery query = QueryManager.CreateQuery(SearchScope.SearchObject,
                                                          QueryOptions.IncludeProperties,
                                                          "garletor.tmserver.tmxexp", // the event must match whatever event is fired by the TMX converter
                                                          null, // no property names
                                                          new[] { _export.UniqueId }); // because we have this object already !

              // Pass the current collection into GetObjectCollection, and specify the filter to contain the
              // object (unique) ID to get. Overwrite the collection with what the service returns.
              _currentCollection = connection.GetObjectCollection(_tm.Organization.Id,
                                                                  _tm.Id, // external to organization id
                                                                  query);
          }
          }
          catch (Exception)
          {
              // Try again on the next poll
              _startEventTimer();
              return;
          }

          // Normally, this particular progress info object will be in the collection because we pass its object ID
          // in the filter. However, some types of objects will return all of the objects in the collection
          // if we do not specify any ID filters in the query. This check is added for completeness.
          if (_currentCollection != null)
          {
              _export = _currentCollection.GetObject<ITMXExport>(_export.UniqueId);
          }

          if (_export != null)
          {
              int totalProcessed = _export.TotalProcessed;
              int totalExportedUnits = _export.TotalExported;

              // Fire batch export event and stop timer if cancel is requested
              Response response = OnBatchExported(totalProcessed, totalExportedUnits);

              if (response != Response.Continue)
              {
                  _disposeEventTimer();
                  return;
              }
          }

          if (_export == null || _export.ExportCompleted)
          {
              _disposeEventTimer();
          }
          else
          {
              _startEventTimer();
          }
      }
      #endregion

        #region Event invocation

      private Response OnBatchExported(int totalProcessed, int totalExported)
      {
          if (_batchExportedEventHandler == null)
          {
              return Response.Continue;
          }

          CancelEventHandler<BatchExportedEventArgs> handler = _batchExportedEventHandler;
          BatchExportedEventArgs args = new BatchExportedEventArgs(totalProcessed, totalExported);

          handler(this, args);

          if (args.Cancel)
          {
              return Response.Cancel;
          }

          return Response.Continue;
      }
      #endregion
    }
}
