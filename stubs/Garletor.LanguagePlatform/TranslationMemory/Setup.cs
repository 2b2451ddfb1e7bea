// Stand-in for the language platform's memory setup (Garletor.LanguagePlatform.TranslationMemory): what a
// memory is (name, languages, fields, settings), and the iterator that pages through its units.
using System;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Tokenization;

namespace Garletor.LanguagePlatform.TranslationMemory
{
    [Flags]
    public enum FuzzyIndexes
    {
        SourceWordBased = 1,
        SourceCharacterBased = 2,
        TargetCharacterBased = 4
    }

    [Serializable]
    public class TranslationMemorySetup : PersistentObject
    {
        private FieldDefinitions _fieldDeclarations = new FieldDefinitions();

        public TranslationMemorySetup()
        {
            CreationDate = DateTime.Now;
            CreationUser = Environment.UserName;
            FuzzyIndexes = FuzzyIndexes.SourceWordBased | FuzzyIndexes.SourceCharacterBased;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Copyright { get; set; }

        public LanguagePair LanguageDirection { get; set; }

        public DateTime CreationDate { get; set; }

        public string CreationUser { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public FuzzyIndexes FuzzyIndexes { get; set; }

        public BuiltinRecognizers Recognizers { get; set; }

        public DateTime? LastRecomputeDate { get; set; }

        public int? LastRecomputeSize { get; set; }

        public bool CanReverseLanguageDirection { get; set; }

        public bool IsReadOnly { get; set; }

        /// <summary>The user fields of the memory.</summary>
        public FieldDefinitions FieldDeclarations
        {
            get { return _fieldDeclarations; }
            set { _fieldDeclarations = value; }
        }
    }

    /// <summary>
    /// Pages through a memory's units in the order they were stored: each call returns up to
    /// MaxCount units after PositionFrom (that match Filter) and moves PositionFrom on.
    /// </summary>
    [Serializable]
    public class RegularIterator
    {
        public RegularIterator()
            : this(100)
        {
        }

        public RegularIterator(int maxCount)
        {
            MaxCount = maxCount;
        }

        /// <summary>Units returned per call; zero or less takes 100.</summary>
        public int MaxCount { get; set; }

        /// <summary>The id of the last unit looked at.</summary>
        public int PositionFrom { get; set; }

        public FilterExpression Filter { get; set; }

        /// <summary>Units looked at so far, returned or filtered out.</summary>
        public int ProcessedTranslationUnits { get; set; }
    }

    /// <summary>Stands for the paging state of a duplicate search; only server memories pass it on.</summary>
    public class DuplicateIterator
    {
    }

    /// <summary>Stands for the settings of a server-side export; only server memories pass them on.</summary>
    public class ExportSettings
    {
    }

    /// <summary>Stands for the fuzzy index tuning of a server memory; only server memories pass it on.</summary>
    public class FuzzyIndexTuningSettings
    {
    }
}
