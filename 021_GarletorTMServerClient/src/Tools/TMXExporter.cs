namespace Garletor.TMServer.Client.Tools
{
    using System;
    using Garletor.LanguagePlatform.Core;
    using Garletor.LanguagePlatform.TranslationMemory;
    using Garletor.LanguagePlatform.TranslationMemoryApi;
    using Garletor.LanguagePlatform.IO.TMX;
    using Garletor.LanguagePlatform.IO.Streams;
    using BelroTec.Api.Events;

    /// <summary>
    /// Implements a translation memory TMX exporter
    /// </summary>
    /// <remarks>
    /// <p>The purpose of this class is to provide a means to export Score TMs to TMX files.</p>
    /// </remarks>
    public class TMXExporter : ImportExportBase, ITranslationMemoryExporter
    {
        /// <summary>
        /// TU export event
        /// </summary>
        /// <remarks>
        /// <p>For cancellation: This event provides an opportunity to respond to progress made during export. The
        /// provided <see cref="BatchExportedEventArgs"/> instance provided to the event handler allows the
        /// call to be aborted by setting the Cancel property to true.</p>
        /// </remarks>
        public event CancelEventHandler<BatchExportedEventArgs> BatchExported;

        /// <summary>
        /// The extension of this name decides whether Export() writes a gzip-compressed stream.
        /// </summary>
        private string _tmxFileName;


        /// <summary>
        /// Paging state for reading the TM. Because it is a field, a second Export call would
        /// continue from where the first one stopped.
        /// </summary>
        private RegularIterator _Iterator;


        #region Constructors and destructors

        /// <summary>
        /// Constructs a TMXExporter
        /// </summary>
        /// <remarks>
        /// <p>Make sure to call the Export method to perform the actual export.</p>
        /// </remarks>
        /// <param name="tm">Translation memory to export from</param>
        /// <param name="chunkSize">Chunk size</param>
        /// <param name="filename">Output filename</param>
        public TMXExporter(ITranslationMemory tm, int chunkSize, string filename)
            : this(tm, chunkSize, null, filename)
        {
        }


        /// <summary>
        /// Constructs a TMXExporter
        /// </summary>
        /// <remarks>
        /// <p>Make sure to call the Export method to perform the actual export.</p>
        /// <p>The batch size is set to the default of 25.</p>
        /// </remarks>
        /// <param name="tm">Translation memory to export from</param>
        /// <param name="filter">Filtering expression</param>
        /// <param name="filename">Output filename</param>
        public TMXExporter(ITranslationMemory tm, FilterExpression filter, string filename)
            : this(tm, 25, filter, filename)
        {
        }


        /// <summary>
        /// Constructs a TMXExporter
        /// </summary>
        /// <remarks>
        /// <p>Make sure to call the Export method to perform the actual export.</p>
        /// <p>The batch size is set to the default of 25.</p>
        /// </remarks>
        /// <param name="tm">Translation memory to export from</param>
        /// <param name="filename">Output filename</param>
        public TMXExporter(ITranslationMemory tm, string filename)
            : this(tm, 25, null, filename)
        {
        }


        /// <summary>
        /// Constructs a TMXExporter
        /// </summary>
        /// <remarks>
        /// <p>Make sure to call the Export method to perform the actual export.</p>
        /// </remarks>
        /// <param name="tm">Translation memory to export from</param>
        /// <param name="chunkSize">Number of TUs that should be retrieved with each call to the translation memory</param>
        /// <param name="filter">Filtering expression</param>
        /// <param name="filename">Output filename</param>
        public TMXExporter(ITranslationMemory tm, int chunkSize, FilterExpression filter, string filename)
            : base(tm)
        {
            if (filename == null)
            {
                throw new ArgumentNullException("filename");
            }
            // Negative sizes fall back to 25, but zero is passed on unchanged.
            if (chunkSize < 0)
            {
                chunkSize = 25;
            }
            _Iterator = new RegularIterator(chunkSize)
            {
                Filter = filter
            };
            _tmxFileName = filename;
        }


        #endregion


        #region Properties

        /// <summary>
        /// Filtering expression
        /// </summary>
        /// <remarks>
        /// The filtering expression allows TUs to be excluded by special filter criteria.
        /// </remarks>
        public FilterExpression Filter
        {
            get { return _Iterator.Filter; }
            set { _Iterator.Filter = value; }
        }

        /// <summary>
        /// Chunk size
        /// </summary>
        /// <remarks>
        /// Chunk size determines how many records will be retrieved from a the server
        /// (over the network) per each request.
        /// </remarks>
        public int ChunkSize
        {
            get { return _ChunkSize; }
            set { SetChunkSize(value); }
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Performs the export
        /// </summary>
        /// <remarks>
        /// <p>BatchExportedEvent handlers can be used to track export progress and monitor for any export errors that have been discovered.</p>
        /// </remarks>
        /// <param name="writer">TMX Writer</param>
        /// <returns>Number of TUs exported</returns>
        public int Export(TMXWriter writer)
        {
            int total = 0;

            // The header carries the TM's language direction, fields and recognizers, so an
            // importer can recreate the setup from the file.
            TMXStartOfInputEvent startEvent = new TMXStartOfInputEvent();
            startEvent.SourceCultureName = _TranslationMemory.LanguageDirection.SourceCultureName;
            startEvent.TargetCultureName = _TranslationMemory.LanguageDirection.TargetCultureName;
            startEvent.CreationDate = _TranslationMemory.CreationDate;
            startEvent.CreationUser = _TranslationMemory.CreationUserName;
            startEvent.Fields = new FieldDefinitions(_TranslationMemory.FieldDeclarations);
            startEvent.TMName = _TranslationMemory.Name;
            startEvent.BuiltinRecognizers = _TranslationMemory.Recognizers;

            writer.Emit(startEvent);

            // iterate TUs
            TranslationUnit[] tu;
            // An empty batch ends the loop. The iterator is passed by ref so the TM can advance
            // its position between calls.
            while ((tu = TranslationMemory.GetTranslationUnits(ref _Iterator)).Length > 0)
            {
                total += tu.Length;

                // output
                foreach (TranslationUnit s in tu)
                {
                    writer.Emit(new TUEvent(s));
                }

                // Processed can exceed exported when the filter drops units. Cancel stops
                // fetching, but the file is still closed properly below.
                if (_onBatchExported(_Iterator.ProcessedTranslationUnits, total) == Response.Cancel)
                {
                    break;
                }
            }

            // The end event is always written, even after cancellation, so a partial export is
            // still a well-formed TMX file.
            writer.Emit(new EndOfInputEvent());

            // A final notification reports the totals. Its response is ignored because export has
            // already finished.
            _onBatchExported(_Iterator.ProcessedTranslationUnits, total);

            return total;
        }

        /// <summary>
        /// Notify external parties about a batch export event, including the export progress and whether there were any errors during export
        /// </summary>
        /// <param name="totalProcessed">Number of TUs that were read from the TM</param>
        /// <param name="totalExported">Number of TUs that were successfully exported</param>
        /// <returns>Response.Continue if external parties think the export process should continue, Response.Cancel if the export should be cancelled</returns>
        private Response _onBatchExported(int totalProcessed, int totalExported)
        {
            var args = new BatchExportedEventArgs(totalProcessed, totalExported);
            if (BatchExported != null)
            {
                BatchExported(this, args);
            }
            if (args.Cancel)
            {
                return Response.Cancel;
            }
            return Response.Continue;
        }

        /// <summary>
        /// Export the TM to a TMX file. If the TMX file name ends in .gz, the file will be compressed for export.
        /// <seealso cref="TMXExporter"/>
        /// </summary>
        public void Export()
        {
            // The comparison ignores case, so ".GZ" also selects compression.
            if (_tmxFileName.ToLowerInvariant().EndsWith(".gz"))
            {
                using (System.IO.Stream s = System.IO.File.Create(_tmxFileName))
                {
                    using (System.IO.Compression.GZipStream z = new System.IO.Compression.GZipStream(s, System.IO.Compression.CompressionMode.Compress))
                    {
                        TMXWriter w = new TMXWriter(z);
                        Export(w);
                        // The writer is closed before the gzip stream is disposed, so buffered TMX
                        // output is flushed into the compressor.
                        w.Close();
                    }
                }
            }
            else
            {
                // No try/finally is used here, so if Export throws, the file stays open until
                // garbage collection.
                TMXWriter w = new TMXWriter(_tmxFileName);
                Export(w);
                w.Close();
            }
        }

        #endregion


        #region ITranslationMemoryExporter implementation

        /// <summary>
        /// An approximate size of each batch to  be exported from the translation memory. While the actual 
        /// implementation will internally determine the maximum number of translation units to be retrieved,
        /// the progress notifications will occur after each batch of translation units has been exported, 
        /// which allows external parties to monitor the progress of the export and decide whether to continue 
        /// or cancel at an intermediate step.
        /// </summary>
        public int BatchSize
        {
            get
            {
                return _ChunkSize;
            }
            set
            {
                // This is the same chunk size as ChunkSize. Both go through SetChunkSize, so any
                // validation applies to both.
                SetChunkSize(value);
            }
        }

		/// <summary>
		/// Path to the exported TMX file.
		/// </summary>
		public string TmxFilePath
		{
			get
			{
				return _tmxFileName;
			}
		}

        #endregion

    }

}
