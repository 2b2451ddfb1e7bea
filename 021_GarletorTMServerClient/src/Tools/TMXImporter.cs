/*
 * Imports a TMX file into a translation memory. The reader's cultures come from the memory's
 * language direction, and its cleanup, plain-text and field-mapping options come from
 * ImportSettings. Reader events are consumed in a loop: a start-of-input event resets the memory's
 * fields, and each translation unit goes to the base Import with running statistics until a Cancel
 * response. The base class's batch notification is relayed to BatchImported subscribers, and their
 * Cancel flag stops the loop. Statistics holds the result once Import(fileName) returns.
 */
using BelroTec.Api.Events;
using Garletor.LanguagePlatform.IO.Streams;
using Garletor.LanguagePlatform.IO.TMX;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using ITranslationMemory = Garletor.LanguagePlatform.TranslationMemoryApi.ITranslationMemory;

namespace Garletor.TMServer.Client.Tools
{
	public enum Response
	{
		Continue,
		Cancel
	}

	public class TMXImporter : Importer, ITranslationMemoryImporter
	{
		/// <summary>
		/// Uses a chunk size of 25 for the base importer.
		/// </summary>
		public TMXImporter(ITranslationMemory translationMemory)
			: base(translationMemory, 25, null)
		{
			BatchImportedEvent += TMXImporter_BatchImportedEvent;
		}

		public TMXImporter(ITranslationMemory translationMemory, int chunkSize)
			: base(translationMemory, chunkSize, null)
		{
			BatchImportedEvent += TMXImporter_BatchImportedEvent;
		}

		private ImportStatistics _statistics;
		/// <summary>
		/// Stays null until an Import(fileName) call completes.
		/// </summary>
		public ImportStatistics Statistics { get { return _statistics; } }
		public void Import(string fileName)
		{
			using (TMXReader reader = new TMXReader(fileName, CreateReaderSettings()))
			{
				_statistics = Import(reader);
			}
		}

		private TMXReaderSettings CreateReaderSettings()
		{
			TUStreamContext streamContext = new TUStreamContext(TranslationMemory.LanguageDirection.SourceCulture, TranslationMemory.LanguageDirection.TargetCulture);

			// ImportSettings is read when the reader is built, so settings changes must come
			// before Import.
			return new TMXReaderSettings(streamContext, true, true, false)
			{
				SkipUnknownCultures = true,
				ValidateAgainstSchema = false,
				PlainText = ImportSettings.PlainText,
				CleanupMode = ImportSettings.TUProcessingMode,
				FieldIdentifierMappings = ImportSettings.FieldIdentifierMappings
			};
		}

		protected override ImportSettings CreateDefaultSettings(FieldValues projectSettings)
		{
			ImportSettings importSettings = base.CreateDefaultSettings(projectSettings);

			importSettings.IsDocumentImport = false;
			// With Ignore as the default, the field update in ProcessStartOfInput runs only if a
			// caller sets NewFields to AddToSetup.
			importSettings.NewFields = ImportSettings.NewFieldsOption.Ignore;
			importSettings.TUProcessingMode = ImportSettings.ImportTUProcessingMode.ProcessCleanedTUOnly;

			return importSettings;
		}

		private ImportStatistics Import(TMXReader reader)
		{
			ImportStatistics statistics = new ImportStatistics();

			Event readerEvent;
			while ((readerEvent = reader.Read()) != null)
			{
				// Copied on every event, so the count is current even when a cancel ends the loop
				// early.
				statistics.RawTUs = reader.RawTUsRead;
				if (readerEvent is StartOfInputEvent)
				{
					ProcessStartOfInput(readerEvent as StartOfInputEvent);
				}
				else if (readerEvent is TUEvent)
				{
					TUEvent tuEvent = readerEvent as TUEvent;
					if (Import(tuEvent.TranslationUnit, statistics) == Response.Cancel)
						break;
				}
			}

			// Runs after both a normal end of input and a cancel.
			Flush(statistics);

			return statistics;
		}

		private void ProcessStartOfInput(StartOfInputEvent e)
		{
			ClearTMFields();
			// Start events that are not TMX start events give null here, which skips the field
			// update.
			_StartOfInputEvent = e as TMXStartOfInputEvent;
			if (_StartOfInputEvent != null && _StartOfInputEvent.Fields != null && ImportSettings.NewFields == ImportSettings.NewFieldsOption.AddToSetup)
			{
				UpdateFields(_StartOfInputEvent.Fields, false);
			}
		}

		#region events

		public event CancelEventHandler<BatchImportedEventArgs> BatchImported;

		private Response TMXImporter_BatchImportedEvent(ImportResults batchResults, ImportStatistics overallResults)
		{
			// With no subscribers, the import always continues.
			if (BatchImported == null)
				return Response.Continue;

			BatchImportedEventArgs eventArgs = new BatchImportedEventArgs(overallResults);
			BatchImported(this, eventArgs);

			// A subscriber that sets Cancel = true makes this return Cancel, which breaks the read
			// loop.
			return eventArgs.Cancel ? Response.Cancel : Response.Continue;
		}

		#endregion
	}
}
