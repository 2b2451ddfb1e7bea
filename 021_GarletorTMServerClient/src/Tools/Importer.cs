namespace Garletor.TMServer.Client.Tools
{
	using System;
	using System.Collections.Generic;
	using Garletor.LanguagePlatform.Core;
	using Garletor.LanguagePlatform.TranslationMemory;
	using Garletor.LanguagePlatform.IO;
	using Garletor.LanguagePlatform.IO.TMX;
	using Garletor.LanguagePlatform.IO.Streams;
    using Garletor.LanguagePlatform.TranslationMemoryApi;

	/// <summary>
	/// Base class for Importer tools
	/// </summary>
	public abstract class Importer : ImportExportBase
	{
		/// <summary>
		/// Event sent when batch of TUs is imported
		/// </summary>
		/// <remarks>
		/// Subscribers to this event will get a chance to examine the results of each batch import process.
		/// This gives the opportunity to take such action as:
		///	* examine how many TUs were successfully imported
		/// * examine the results and fix problems if possible, then re-import those TUs that failed
        /// * examine the results and abort the import process (e.g. because the error rate is too high)
        /// * cancel the import process (e.g. because an external trigger has occured and the import process is no longer needed)
		/// </remarks>
		protected event ImportProgressHandler BatchImportedEvent;
		/// <summary>
		/// Holds translation units until the chunk size is reached; it is emptied only after a
		/// batch has been submitted and subscribers notified.
		/// </summary>
		private List<TranslationUnit> _Buffer;
		/// <summary>
		/// Cached field definitions of the TM. When null they are reloaded on first use, so
		/// ClearTMFields forces a refresh from the server.
		/// </summary>
		private FieldDefinitions _Fields;
		private ImportSettings _ImportSettings;
        /// <summary>
        /// Additional event data that should be written into the TMX header of the invalid tus export file
        /// </summary>
        protected TMXStartOfInputEvent _StartOfInputEvent;
        /// <summary>
        /// Created lazily on the first rejected unit, so no error file is written when every unit
        /// imports. Flush closes it and sets it back to null.
        /// </summary>
        private TMXWriter _ErrorOutput;


		/// <summary>
		/// Importer constructor
		/// </summary>
		/// <param name="translationMemory">Translation memory to import the TUs to</param>
		/// <param name="chunkSize">Number of TUs to batch before submitting them to the translation memory</param>
		/// <param name="projectSettings">Project settings</param>
		protected Importer(
			ITranslationMemory translationMemory,
			int chunkSize,
			FieldValues projectSettings)
			: base(translationMemory)
		{
			// The chunk size decides when Import submits a batch. For example, with a chunk size
			// of 100, the 100th buffered unit triggers ProcessBufferedTUs.
			SetChunkSize(chunkSize);

			_Buffer = new List<TranslationUnit>();
			// Settings are built here so that a derived class can override CreateDefaultSettings.
			// A caller may later replace them through the ImportSettings property.
			_ImportSettings = CreateDefaultSettings(projectSettings);
		}

		/// <summary>
		/// Notifies event subscribers about import progress
		/// </summary>
		/// <remarks>
		/// <p>If no subscribers are attached, Continue will be returned. Otherwise the result of the last subscriber is returned.
		/// Subscribers must thus be careful to check the progress event argument Response property so that a previous
		/// subscriber has not already cancelled the process.</p>
        /// 
        /// <p>The derived class must ensure that the <see cref="Flush"/> method is called at the end of the import process.
        /// A <code>finally</code> clause should be used for it to ensure that it really is called even if an exception occurs.</p>
		/// </remarks>
		/// <param name="batchResults">Results of the last batch</param>
		/// <param name="overallResults">Total accumulated results for the entire import process</param>
		/// <returns>Response.Continue if the import process should continue, Response.Cancel if the import process should be cancelled</returns>
		protected Response OnBatchImported(ImportResults batchResults, ImportStatistics overallResults)
		{
			// Multicast invocation returns only the last subscriber's response. An earlier
			// subscriber's Cancel is lost unless later subscribers honour it.
			if (BatchImportedEvent != null)
			{
				return BatchImportedEvent(batchResults, overallResults);
			}
			return Response.Continue;
		}

		/// <summary>
		/// Import settings such as project settings, duplicate resolution mode, and new fields creation mode
		/// </summary>
		/// <remarks>
		/// The default import settings should normally not be modified.
		/// </remarks>
		public ImportSettings ImportSettings
		{
			get
			{
				return _ImportSettings;
			}
			set
			{
				_ImportSettings = value;
			}
		}

		/// <summary>
		/// Creates the initial import settings
		/// </summary>
		/// <remarks>
		/// <p>This method does not normally need to be called external to Importer.</p>
		/// </remarks>
		/// <param name="projectSettings">Project settings to use</param>
		protected virtual ImportSettings CreateDefaultSettings(FieldValues projectSettings)
		{
			return new ImportSettings()
			{
				IsDocumentImport = false,
				CheckMatchingSublanguages = false,
				IncrementUsageCount = false,
				ProjectSettings = projectSettings ?? new FieldValues(),
				NewFields = ImportSettings.NewFieldsOption.Ignore,
				PlainText = false,
				InvalidTranslationUnitsExportPath = null
			};
		}

        /// <summary>
        /// Import one TU
        /// </summary>
        /// <remarks>
        /// <p>This method is intended to be called from the Importer derived class upon iterating a collection to an import related
        /// to a particular format.</p>
        /// 
        /// <p>Import will cause a call to ProcessBufferedTUs if the buffer is full.<see cref="ProcessBufferedTUs"/></p>
        /// </remarks>
        /// <param name="tu">Translation unit to import</param>
        /// <param name="stats">Input statistics that will be updated with resulting statistics information by Import</param>
        /// <returns>Response.Continue if the import process should continue, Response.Cancel if the import process should be cancelled</returns>
        protected Response Import(TranslationUnit tu, ImportStatistics stats)
        {
            // The filter is skipped for document imports. A rejected unit counts as both read and
            // discarded but never reaches the buffer or the TM.
            if (_ImportSettings.Filter != null && !_ImportSettings.IsDocumentImport && !_ImportSettings.Filter.Evaluate(tu))
            {
                stats.DiscardedTranslationUnits++;
                stats.TotalRead++;
                return Response.Continue;
            }

            if (_ImportSettings.EditScript != null)
            {
                // The script runs before buffering, so the TM and the error file both receive the
                // edited unit.
                Garletor.LanguagePlatform.TranslationMemory.EditScripts.EditScriptApplier.Apply(_ImportSettings.EditScript, tu);
            }

            _Buffer.Add(tu);

            // The check uses >= rather than ==, so a buffer that is already over size after a
            // chunk size change is still flushed on the next unit.
            if (_Buffer.Count >= _ChunkSize)
            {
                return ProcessBufferedTUs(stats);
            }
            return Response.Continue;
        }

        /// <summary>
        /// Flush import buffer
        /// </summary>
        /// <remarks>
        /// <p>After the top level Import method has exited, Flush must be called to ensure that any buffered records are flushed.</p>
        /// 
        /// <p>Once this method is called, it cannot be called again until a new import has started.</p>
        /// </remarks>
        /// <param name="stats">Output import statistics</param>
		/// <returns>Response.Continue if the import process should continue, Response.Cancel if the import process should be cancelled</returns>
        protected Response Flush(ImportStatistics stats)
        {
            Response resp;
            // An empty buffer is not submitted, so no empty batch or progress event is produced at
            // the end of the import.
            if (_Buffer.Count > 0)
            {
                resp = ProcessBufferedTUs(stats);
            }
            else
            {
                resp = Response.Continue;
            }
            // Errors while closing the error file are swallowed, so they cannot hide the response
            // from the final batch. The finally block drops the writer even if Close throws.
            try
            {
                if (_ErrorOutput != null)
                {
                    // The end event is emitted before Close so that the error file is a complete
                    // TMX document.
                    _ErrorOutput.Emit(new EndOfInputEvent());
                    _ErrorOutput.Close();
                    _ErrorOutput.Dispose();
                    _ErrorOutput = null;
                }
            }
            catch
            {
            }
            finally
            {
                _ErrorOutput = null;
            }
            return resp;
        }

        /// <summary>
		/// Export a TU that failed to import to an error file
		/// </summary>
		/// <param name="tu">TU that failed to import</param>
		/// <param name="result">Import result</param>
		private void OutputErrorTU(TranslationUnit tu, ImportResult result)
		{
			// Without an export path, rejected units are only counted in the statistics.
			if (_ImportSettings.InvalidTranslationUnitsExportPath == null)
			{
				return;
			}

			try
			{
				// The header is written once, on the first failure. A prepared _StartOfInputEvent
				// lets a derived class copy the source file's header data into the error file.
				if (_ErrorOutput == null)
				{
					_ErrorOutput = new TMXWriter(_ImportSettings.InvalidTranslationUnitsExportPath);
					if (_StartOfInputEvent == null)
					{
						_ErrorOutput.Emit(new StartOfInputEvent());
					}
					else
					{						
						_ErrorOutput.Emit(_StartOfInputEvent);
					}
				}
				// The error code goes in a comment just before its unit, so each rejected unit in
				// the file carries its reason.
				_ErrorOutput.Emit(new CommentEvent(String.Format("Error: {0}", result.ErrorCode.ToString())));
				_ErrorOutput.Emit( new TUEvent(tu));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Loads _Fields from the TranslationMemory
		/// </summary>
		protected void LoadTMFields()
		{
			if (_Fields == null)
			{
				// The setup is refreshed before reading the declarations so the cache reflects
				// fields added by others.
				_TranslationMemory.RefreshSetup();
				_Fields = new FieldDefinitions(_TranslationMemory.FieldDeclarations);
			}
		}

		/// <summary>
		/// Clears field cache
		/// </summary>
		protected void ClearTMFields()
		{
			_Fields = null;
		}

		/// <summary>
		/// Updates the score with new fields
		/// </summary>
		/// <param name="fields">Fields to add</param>
		/// <param name="throwOnError">True if any errors should cause
		/// a "can't resolve duplicate field" exception. False if errors should
		/// be silently ignored.</param>
		protected void UpdateFields(
			FieldDefinitions fields,
			bool throwOnError)
		{
			if (fields == null)
			{
				throw new ArgumentNullException();
			}
			if (_Fields == null)
			{
				LoadTMFields();
			}

			foreach (Field f in fields.Fields)
			{
				// Illegal characters are stripped before the lookup, so the name matched and added
				// is the cleaned one. The caller's Field object is also renamed.
				if (!Field.IsValidName(f.Name))
				{
					f.Name = Field.RemoveIllegalChars(f.Name);
				}
				Field existing = _Fields.Lookup(f.Name);
				if (existing == null)
				{
					// The field is added both on the server and in the local cache, so later
					// lookups in this import find it without a reload.
					_TranslationMemory.FieldGroup.Add(f);
					_Fields.Add(f);
				}
				else if (existing.ValueType != f.ValueType)
				{
					// When throwOnError is false, a field whose value type differs is skipped and
					// the existing definition stays unchanged.
					if (throwOnError)
					{
						throw new LanguagePlatformException(
							ErrorCode.FieldValueTypeMismatch, f.Name
							+ " ("
							+ f.ValueType
							+ ", "
							+ existing.ValueType
							+ ")");
					}
				}
				else if (
					f.ValueType == FieldValueType.SinglePicklist
					|| f.ValueType == FieldValueType.MultiplePicklist)
				{
					PicklistField srcList = f as PicklistField;
					PicklistField dstList = existing as PicklistField;
					if (srcList == null || dstList == null)
					{
						if (throwOnError)
						{
							throw new LanguagePlatformException(
								ErrorCode.FieldValueTypeMismatch);
						}
					}
					else
					{
						foreach (PicklistItem o in srcList.Picklist)
						{
							// Only values missing from the existing list are added, so repeated
							// imports never create duplicate picklist entries.
							if (dstList.Picklist.Lookup(o.Name) == null)
							{
								_TranslationMemory.FieldGroup.AddPicklistValue(
									existing.ResourceId, o.Name);
								dstList.Picklist.Add(o.Name);
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Processes buffered TUs: creates missing fields and picklist values if requested,
        /// imports the TUs into the translation memory, writes failed TUs to the error file
        /// and notifies subscribers about the batch results.
        /// </summary>
		/// <param name="stats">Statistics container</param>
		/// <returns>Response.Continue if the import process should continue, Response.Cancel if the import process should be cancelled</returns>
		private Response ProcessBufferedTUs(ImportStatistics stats)
		{
			// A snapshot is taken so that result indices line up with units even though the buffer
			// is cleared later.
			TranslationUnit[] tuArray = _Buffer.ToArray();

			// create field values if necessary
			if (_ImportSettings.NewFields == ImportSettings.NewFieldsOption.AddToSetup)
			{
				if (_Fields == null)
				{
					LoadTMFields();
				}

				foreach (TranslationUnit tu in tuArray)
				{
					foreach (FieldValue fv in tu.FieldValues)
					{
						Field f = _Fields.Lookup(fv.Name);

						if (f == null)
						{
							// create a new field because it does not exist in the Score
							if (fv.ValueType == FieldValueType.SinglePicklist
								|| fv.ValueType == FieldValueType.MultiplePicklist)
							{
								f = new PicklistField(fv.Name, fv.ValueType);
							}
							else
							{
								f = new Field(fv.Name, fv.ValueType);
							}

							_TranslationMemory.FieldGroup.Add(f);
							// The field is read back from the field group rather than using the
							// local object. The stored instance presumably carries the ResourceId
							// needed by AddPicklistValue below.
							f = _TranslationMemory.FieldGroup[f.Name];
							_Fields.Add(f);
						}
	
						PicklistField fieldAsList = f as PicklistField;
						if (f.ValueType == FieldValueType.SinglePicklist
							|| f.ValueType == FieldValueType.MultiplePicklist)
						{
							// An existing field with a picklist value type that is not a
							// PicklistField, or an incoming value of another type, cannot be
							// merged, so the whole batch fails.
							if (fieldAsList == null || fv.ValueType != f.ValueType)
							{
								throw new LanguagePlatformException(
									ErrorCode.FieldValueTypeMismatch,
									f.Name);
							}
						}
						switch (f.ValueType)
						{
							case FieldValueType.SinglePicklist:
							{
								var v = fv as SinglePicklistFieldValue;
								if (!fieldAsList.Picklist.Contains(v.Value.Name))
								{
									_TranslationMemory.FieldGroup.AddPicklistValue(f.ResourceId, v.Value.Name);
									// The local picklist is updated as well, so the same new value
									// on later units is not sent to the server again.
									fieldAsList.Picklist.Add(v.Value.Name);
								}
								break;
							}
							case FieldValueType.MultiplePicklist:
							{
								var mv = fv as MultiplePicklistFieldValue;
								foreach (PicklistItem s in mv.Values)
								{
									if (!fieldAsList.Picklist.Contains(s.Name))
									{
										_TranslationMemory.FieldGroup.AddPicklistValue(f.ResourceId, s.Name);
										fieldAsList.Picklist.Add(s.Name);
									}
								}
								break;
							}
						}
					}
				}
			}

			// import TUs into the TM
			ImportResult[] results = _TranslationMemory.AddTranslationUnits(tuArray, _ImportSettings);
			var progressResults = new ImportResults(results);
			// Statistics are accumulated before subscribers run, so the overall totals passed to
			// them include this batch.
			stats.Add(progressResults);

			if (_ImportSettings.InvalidTranslationUnitsExportPath != null)
			{
				for (int i = 0; i < results.Length; i++)
				{
					// Results are matched to units by position, which assumes one result per
					// submitted unit in the same order.
					if (results[i].ErrorCode != ErrorCode.OK)
					{
						OutputErrorTU(tuArray[i], results[i]);
					}
				}
			}

			Response resp = OnBatchImported(progressResults, stats);
			// The buffer is cleared only after notification. If AddTranslationUnits throws, the
			// units stay buffered.
			_Buffer.Clear();
			return resp;
		}
	}
}
