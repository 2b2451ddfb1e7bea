// Stand-in for the language platform's import model (Garletor.LanguagePlatform.TranslationMemory): how
// units are added, what became of each, and running totals of an import.
using System;
using System.Collections.Generic;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory.EditScripts;

namespace Garletor.LanguagePlatform.TranslationMemory
{
    /// <summary>What the memory did with a unit it was given.</summary>
    public enum Action
    {
        /// <summary>Stored as a new unit.</summary>
        Add,
        /// <summary>The memory already held the same source and target; that unit was updated.</summary>
        Merge,
        /// <summary>An existing unit was replaced.</summary>
        Overwrite,
        Error
    }

    [Serializable]
    public class ImportSettings
    {
        public enum NewFieldsOption
        {
            /// <summary>Field values of fields the memory does not declare are dropped.</summary>
            Ignore,
            /// <summary>Such fields are declared in the memory first.</summary>
            AddToSetup
        }

        public enum ImportTUProcessingMode
        {
            /// <summary>Segments as read, with their spaces.</summary>
            ProcessRawTUOnly,
            /// <summary>Segments with their leading, trailing and repeated spaces removed.</summary>
            ProcessCleanedTUOnly
        }

        public ImportSettings()
        {
            ProjectSettings = new FieldValues();
        }

        public bool IsDocumentImport { get; set; }

        /// <summary>Kept with the settings; the file store does not compare the cultures of the units it is given.</summary>
        public bool CheckMatchingSublanguages { get; set; }

        /// <summary>A merged unit's usage counter goes up by one.</summary>
        public bool IncrementUsageCount { get; set; }

        /// <summary>Field values set on every unit that is added.</summary>
        public FieldValues ProjectSettings { get; set; }

        public NewFieldsOption NewFields { get; set; }

        /// <summary>Units are stored without their tags.</summary>
        public bool PlainText { get; set; }

        public string InvalidTranslationUnitsExportPath { get; set; }

        public FilterExpression Filter { get; set; }

        public EditScript EditScript { get; set; }

        public ImportTUProcessingMode TUProcessingMode { get; set; }

        /// <summary>Only units of these levels are taken (null: all).</summary>
        public TranslationUnitConfirmationLevel[] ConfirmationLevels { get; set; }

        /// <summary>Field names of the input mapped to field names of the memory.</summary>
        public Dictionary<string, string> FieldIdentifierMappings { get; set; }
    }

    [Serializable]
    public class ImportResult
    {
        public ImportResult()
        {
        }

        public ImportResult(Action action, ErrorCode errorCode, PersistentObjectToken tuId)
        {
            Action = action;
            ErrorCode = errorCode;
            TuId = tuId;
        }

        public Action Action { get; set; }

        public ErrorCode ErrorCode { get; set; }

        public PersistentObjectToken TuId { get; set; }
    }

    /// <summary>The results of one batch with their counts.</summary>
    public class ImportResults
    {
        public ImportResults()
        {
            Results = new List<ImportResult>();
        }

        public ImportResults(ImportResult[] results)
        {
            Results = new List<ImportResult>(results ?? new ImportResult[0]);
        }

        public List<ImportResult> Results { get; private set; }

        public int Count(Action action)
        {
            return Results.FindAll(r => r.Action == action).Count;
        }
    }

    public class ImportStatistics
    {
        /// <summary>Units read from the input.</summary>
        public int TotalRead { get; set; }

        /// <summary>Units in the input, read or skipped.</summary>
        public int RawTUs { get; set; }

        public int AddedTranslationUnits { get; set; }

        public int MergedTranslationUnits { get; set; }

        public int OverwrittenTranslationUnits { get; set; }

        public int DiscardedTranslationUnits { get; set; }

        public int Errors { get; set; }

        /// <summary>Counts a batch in.</summary>
        public void Add(ImportResults results)
        {
            TotalRead += results.Results.Count;
            AddedTranslationUnits += results.Count(Action.Add);
            MergedTranslationUnits += results.Count(Action.Merge);
            OverwrittenTranslationUnits += results.Count(Action.Overwrite);
            Errors += results.Count(Action.Error);
        }
    }
}
