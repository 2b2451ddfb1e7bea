/*
 * Imports a bilingual document into a translation memory. Import(fileName) gets a converter from
 * the filter manager, attaches a nested content handler and parses. The parser then calls the
 * handler for each file and paragraph. The handler drops locked, structural, unconfirmed, empty or
 * filtered segment pairs, converts the rest to translation units and hands them to the inherited
 * Import, calling Flush at each file end and at completion. Counts gather in the handler and are
 * copied out after parsing, while batch progress from the base class is relayed to BatchImported
 * subscribers, who may cancel.
 */
using System;
using System.Globalization;
using System.Linq;

using Spring.Context.Support;

using BelroTec.Api.Events;
using Garletor.FileTypeSupport.Framework;
using Garletor.FileTypeSupport.Framework.BilingualApi;
using Garletor.FileTypeSupport.Framework.BilingualApi.Implementation;
using Garletor.FileTypeSupport.Framework.IntegrationApi;
using Garletor.FileTypeSupport.Framework.NativeApi;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.LanguagePlatform.TranslationMemoryTools;
using Garletor.LanguagePlatform.Core;
using BelroTec.Globalization;

namespace Garletor.TMServer.Client.Tools
{
	public class BilingualFileImporter : Importer, IBilingualFileImporter
	{
		/// <summary>
		/// Receives parser callbacks for one Import call and owns the statistics for that run.
		/// </summary>
		class BilingualContentImporter : IBilingualContentHandler
		{
			private IDocumentProperties _DocumentProperties;
			private BilingualFileImporter _Importer;
			private ImportStatistics _Statistics;
            private LanguagePair _LanguageDirection;
            /// <summary>
            /// Holds the date from the current file's conversion properties; it is only applied
            /// when _ApplyCreationDate is set.
            /// </summary>
            private DateTime _CreationDate;
            private bool _ApplyCreationDate;

			public BilingualContentImporter(BilingualFileImporter parent)
			{
				_Importer = parent;
				_LanguageDirection = _Importer.TranslationMemory.LanguageDirection;
				_Statistics = new ImportStatistics();
			}


			public ImportStatistics ImportStatistics
			{
				get
				{
					return _Statistics;
				}
			}

			#region IBilingualContentHandler Members

			public void Complete()
			{
				_Importer.Flush(_Statistics);
			}

			public void FileComplete()
			{
				_Importer.Flush(_Statistics);
			}

			public void Initialize(IDocumentProperties documentInfo)
			{
				_DocumentProperties = documentInfo;
			}

			/// <summary>
			/// Any level without its own case maps to Unspecified, including
			/// ConfirmationLevel.Unspecified itself.
			/// </summary>
			public static TranslationUnitConfirmationLevel MapConfirmationLevel(ConfirmationLevel ffwConfirmationLevel)
			{
				switch( ffwConfirmationLevel )
				{
					case ConfirmationLevel.ApprovedTranslation: return TranslationUnitConfirmationLevel.ApprovedTranslation;
					case ConfirmationLevel.ApprovedSignOff: return TranslationUnitConfirmationLevel.ApprovedSignOff;
					case ConfirmationLevel.Draft: return TranslationUnitConfirmationLevel.Draft;
					case ConfirmationLevel.RejectedTranslation: return TranslationUnitConfirmationLevel.RejectedTranslation;
					case ConfirmationLevel.RejectedSignOff: return TranslationUnitConfirmationLevel.RejectedSignOff;
					case ConfirmationLevel.Translated: return TranslationUnitConfirmationLevel.Translated;
                    default: return TranslationUnitConfirmationLevel.Unspecified;
				}
			}
			public void ProcessParagraphUnit(IParagraphUnit transUnit)
			{
				// Structure paragraphs and any paragraph whose lock type is not Unlocked are
				// skipped whole and are not counted in the statistics.
				if( transUnit.IsStructure ) return;
                if (transUnit.Properties.LockType != LockTypeFlags.Unlocked)
                    return;
				if( transUnit != null )
				{
					foreach( ISegmentPair lingualPair in transUnit.SegmentPairs )
					{
						// A pair with no confirmation level or a target with no sub items counts
						// as both read and discarded.
						if( ConfirmationLevel.Unspecified == lingualPair.Properties.ConfirmationLevel ||
                            0 == lingualPair.Target.AllSubItems.Count())
						{
							_Statistics.DiscardedTranslationUnits++;
							_Statistics.TotalRead++;
						}
						else
						{
                            // First, do the filtering. If it doesn't match, go on to the next segment.
                            TranslationUnitConfirmationLevel[] tucls = _Importer.ImportSettings.ConfirmationLevels;
                            // A null list means no filtering by level. Otherwise the mapped level
                            // must be listed: with {Translated, ApprovedSignOff}, a Draft pair is
                            // counted as discarded.
                            if (tucls != null)
                            {
                                if (Array.IndexOf(tucls, MapConfirmationLevel(lingualPair.Properties.ConfirmationLevel)) == -1)
                                {
                                    _Statistics.DiscardedTranslationUnits++;
                                    _Statistics.TotalRead++;
                                    continue;
                                }
                            }

							// Pairs with a null source or target are neither imported nor counted.
							if( lingualPair.Source != null && lingualPair.Target != null )
							{
								TranslationUnit tu = TUConverter.BuildLinguaTranslationUnit(
                                    _LanguageDirection, lingualPair, transUnit.Properties, _Importer.ImportSettings.PlainText,
                                    true /* document import */);
                                // Both the creation and change dates are overwritten with the
                                // file's conversion date.
                                if (_ApplyCreationDate)
                                {
                                    tu.SystemFields.CreationDate = tu.SystemFields.ChangeDate = _CreationDate;
                                }
                                // Tag associations are computed before the unit is passed on for
                                // import.
                                tu.CheckAndComputeTagAssociations();
								_Importer.Import(tu,_Statistics);
							}
						}
					}
				}
			}

			public void SetFileProperties(IFileProperties fileInfo)
			{
                if (fileInfo != null && fileInfo.FileConversionProperties != null)
                {
                    _CreationDate = fileInfo.FileConversionProperties.CreationDate;
                    // default(DateTime) is DateTime.MinValue, so only a real date enables the
                    // override. If a later file has no conversion properties, the previous file's
                    // date stays in effect.
                    _ApplyCreationDate = _CreationDate > default(DateTime);
                }
			}

			#endregion
		}

		#region IImportProvider Members
		
		public event CancelEventHandler<BatchImportedEventArgs> BatchImported;

		private IFilterManager _FilterManager;

		/// <summary>
		/// Resolved lazily from the Spring application context under the name "FilterManager"
		/// unless a value was set first.
		/// </summary>
		public IFilterManager FilterManager
		{
			get
			{
				if (_FilterManager == null)
				{
					Spring.Context.IApplicationContext context = ContextRegistry.GetContext();
					_FilterManager = context.GetObject("FilterManager") as IFilterManager;
				}
				return _FilterManager;
			}
			set
			{
				_FilterManager = value;
			}
		}

		public void Import(string fileName)
		{
			// Uses the invariant culture and a UTF-8 codepage, and passes no message handler.
			IMultiFileConverter converter = FilterManager.GetConverter(new string[] { fileName }, CultureInfo.InvariantCulture, new Codepage("utf-8"), null /* ffw message handler */);
			BilingualContentImporter callback = new BilingualContentImporter(this);
			converter.AddBilingualProcessor(new BilingualContentHandlerAdapter(callback));
            converter.Parse();
			// Statistics stays null until Parse returns, and each call replaces the previous
			// result.
			_statistics = callback.ImportStatistics;
		}

		#endregion

		#region Construction
		/// <summary>
		/// Passes chunk size 0 and no project settings to the base constructor.
		/// </summary>
		public BilingualFileImporter(ITranslationMemory tm)
			: this(tm, 0, null)
		{ }

		public BilingualFileImporter(ITranslationMemory tm, int chunkSize)
			: this(tm, chunkSize, null)
		{ }
		public BilingualFileImporter(ITranslationMemory tm, FieldValues projectSettings)
			: this(tm, 0, projectSettings)
		{ }

		public BilingualFileImporter(ITranslationMemory tm, int chunkSize, FieldValues projectSettings)
			: base(tm, chunkSize, projectSettings)
		{
			// Subscribing here routes every batch event raised by the base class through the relay
			// below.
			this.BatchImportedEvent+= new ImportProgressHandler(Importer_BatchImportedEvent);
		}

		ImportStatistics _statistics;

		public ImportStatistics Statistics
		{
			get
			{
				return _statistics;
			}
		}

		/// <summary>
		/// Marks the settings as a document import that increments usage counts.
		/// </summary>
		protected override ImportSettings CreateDefaultSettings(FieldValues projectSettings)
		{
			ImportSettings s = base.CreateDefaultSettings(projectSettings);
			s.IsDocumentImport = true;
			s.IncrementUsageCount = true;
			return s;
		}

        #endregion

        /// <summary>
        /// With no subscribers, import continues. Otherwise subscribers get the overall statistics,
        /// not the batch results, and one shared args object. If Cancel is true after they all run,
        /// the import is cancelled.
        /// </summary>
        Response Importer_BatchImportedEvent(ImportResults batchResults, ImportStatistics overallResults)
        {
			if( null == BatchImported )
			{
				return Response.Continue;
			}
            else
            {
                BatchImportedEventArgs eventArgs = new BatchImportedEventArgs(overallResults);
                BatchImported(this, eventArgs);
			    if( eventArgs.Cancel )
			    {
				    return Response.Cancel;
			    }
			    return Response.Continue;
            }
		}
	}
}
