// Stand-in for the language platform's search model (Garletor.LanguagePlatform.TranslationMemory): search
// settings with penalties and filters, filter expressions over a unit's fields, and scored results.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Globalization;
using System.Text.RegularExpressions;
using Garletor.LanguagePlatform.Core;

namespace Garletor.LanguagePlatform.TranslationMemory
{
    public enum SearchMode
    {
        /// <summary>Fuzzy search of the source: the units nearest the segment, best first.</summary>
        NormalSearch,
        /// <summary>Only units whose source is the segment itself (score 100).</summary>
        ExactSearch,
        /// <summary>The units whose source holds the words of the text.</summary>
        ConcordanceSearch,
        /// <summary>The units whose target holds the words of the text.</summary>
        TargetConcordanceSearch
    }

    public enum PenaltyType
    {
        ProviderPenalty,
        FilterPenalty
    }

    [Serializable]
    public class Penalty
    {
        public Penalty(PenaltyType penaltyType, int malus)
        {
            PenaltyType = penaltyType;
            Malus = malus;
        }

        public PenaltyType PenaltyType { get; set; }

        public int Malus { get; set; }
    }

    /// <summary>A filter whose units lose its penalty from their score.</summary>
    [Serializable]
    public class Filter
    {
        public Filter(FilterExpression expression, string name, int penalty)
        {
            FilterExpression = expression;
            Name = name;
            Penalty = penalty;
        }

        public FilterExpression FilterExpression { get; set; }

        public string Name { get; set; }

        public int Penalty { get; set; }
    }

    [Serializable]
    public class SearchSettings
    {
        private List<Penalty> _penalties = new List<Penalty>();
        private List<Filter> _filters = new List<Filter>();

        public SearchSettings()
        {
            Mode = SearchMode.NormalSearch;
            MinScore = 70;
            MaxResults = 5;
        }

        public SearchMode Mode { get; set; }

        /// <summary>Results scoring below this (after penalties) are dropped.</summary>
        public int MinScore { get; set; }

        /// <summary>At most this many results, best first.</summary>
        public int MaxResults { get; set; }

        /// <summary>Penalties taken off every result (e.g. the provider penalty).</summary>
        public List<Penalty> Penalties
        {
            get { return _penalties; }
        }

        /// <summary>Filters whose penalty is taken off the results they match.</summary>
        public List<Filter> Filters
        {
            get { return _filters; }
        }

        /// <summary>When set, only units it matches are found.</summary>
        public FilterExpression HardFilter { get; set; }
    }

    [Serializable]
    public class ScoringResult
    {
        private List<Penalty> _appliedPenalties = new List<Penalty>();

        /// <summary>The similarity of the texts, 0 to 100; 100 only for an exact match.</summary>
        public int BaseScore { get; set; }

        public List<Penalty> AppliedPenalties
        {
            get { return _appliedPenalties; }
        }

        /// <summary>The score less the applied penalties.</summary>
        public int Match
        {
            get
            {
                int match = BaseScore;
                foreach (Penalty penalty in _appliedPenalties)
                {
                    match -= penalty.Malus;
                }
                return Math.Max(0, match);
            }
        }
    }

    [Serializable]
    public class SearchResult
    {
        public SearchResult(TranslationUnit memoryTranslationUnit)
        {
            MemoryTranslationUnit = memoryTranslationUnit;
            ScoringResult = new ScoringResult();
        }

        public TranslationUnit MemoryTranslationUnit { get; set; }

        public ScoringResult ScoringResult { get; set; }

        public string TranslationMemoryUri { get; set; }

        public string TranslationMemoryName { get; set; }
    }

    /// <summary>The results of one search, best first.</summary>
    [Serializable]
    public class SearchResults : List<SearchResult>
    {
        public Segment SourceSegment { get; set; }
    }

    /// <summary>A condition on a translation unit.</summary>
    [Serializable]
    [KnownType(typeof(AtomicExpression))]
    [KnownType(typeof(ComposedExpression))]
    public abstract class FilterExpression
    {
        public abstract bool Evaluate(TranslationUnit tu);
    }

    /// <summary>
    /// Compares a field of the unit with a value. The field is named by the value: a user field, a
    /// system field (SystemFields.Names), or Source, Target, SourcePlainLength, TargetPlainLength,
    /// SourceTagCount, TargetTagCount. A field with several values matches when one of them does.
    /// </summary>
    [Serializable]
    public class AtomicExpression : FilterExpression
    {
        public enum Operator
        {
            Equal,
            Smaller,
            SmallerEqual,
            Greater,
            GreaterEqual,
            NotEqual,
            Contains,
            Matches
        }

        public AtomicExpression(FieldValue value, Operator op)
        {
            Value = value;
            Op = op;
        }

        public FieldValue Value { get; set; }

        public Operator Op { get; set; }

        public override bool Evaluate(TranslationUnit tu)
        {
            string[] expected = Value.GetValues();
            if (expected.Length == 0)
            {
                return false;
            }
            foreach (object actual in GetValues(tu, Value.Name))
            {
                if (Compare(actual, expected[0]))
                {
                    return true;
                }
            }
            return false;
        }

        private bool Compare(object actual, string expected)
        {
            string text = actual as string;
            if (Op == Operator.Contains)
            {
                return text != null && text.IndexOf(expected, StringComparison.OrdinalIgnoreCase) >= 0;
            }
            if (Op == Operator.Matches)
            {
                return text != null && Regex.IsMatch(text, expected, RegexOptions.IgnoreCase);
            }
            int order;
            if (actual is DateTime)
            {
                order = ((DateTime)actual).CompareTo(DateTime.Parse(expected, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
            }
            else if (actual is int)
            {
                order = ((int)actual).CompareTo(int.Parse(expected, CultureInfo.InvariantCulture));
            }
            else
            {
                order = string.Compare(text, expected, StringComparison.OrdinalIgnoreCase);
            }
            switch (Op)
            {
                case Operator.Equal: return order == 0;
                case Operator.NotEqual: return order != 0;
                case Operator.Smaller: return order < 0;
                case Operator.SmallerEqual: return order <= 0;
                case Operator.Greater: return order > 0;
                default: return order >= 0;
            }
        }

        private static IEnumerable<object> GetValues(TranslationUnit tu, string name)
        {
            SystemFields s = tu.SystemFields;
            switch (name)
            {
                case "CreationDate": return new object[] { s.CreationDate };
                case "CreationUser": return new object[] { s.CreationUser };
                case "ChangeDate": return new object[] { s.ChangeDate };
                case "ChangeUser": return new object[] { s.ChangeUser };
                case "UseDate": return new object[] { s.UseDate };
                case "UseUser": return new object[] { s.UseUser };
                case "UsageCounter": return new object[] { s.UseCount };
                case "Source": return new object[] { tu.SourceSegment.ToPlain() };
                case "Target": return new object[] { tu.TargetSegment.ToPlain() };
                case "SourcePlainLength": return new object[] { tu.SourceSegment.ToPlain().Length };
                case "TargetPlainLength": return new object[] { tu.TargetSegment.ToPlain().Length };
                case "SourceTagCount": return new object[] { tu.SourceSegment.Elements.FindAll(e => e is Tag).Count };
                case "TargetTagCount": return new object[] { tu.TargetSegment.Elements.FindAll(e => e is Tag).Count };
            }
            List<object> values = new List<object>();
            FieldValue fieldValue = tu.FieldValues.Lookup(name);
            if (fieldValue is DateTimeFieldValue)
            {
                values.Add(((DateTimeFieldValue)fieldValue).Value);
            }
            else if (fieldValue is IntFieldValue)
            {
                values.Add(((IntFieldValue)fieldValue).Value);
            }
            else if (fieldValue != null)
            {
                values.AddRange(fieldValue.GetValues());
            }
            return values;
        }
    }

    /// <summary>Two expressions joined by And or Or.</summary>
    [Serializable]
    public class ComposedExpression : FilterExpression
    {
        public enum Operator
        {
            And,
            Or
        }

        public ComposedExpression(FilterExpression left, Operator op, FilterExpression right)
        {
            Left = left;
            Op = op;
            Right = right;
        }

        public FilterExpression Left { get; set; }

        public Operator Op { get; set; }

        public FilterExpression Right { get; set; }

        public override bool Evaluate(TranslationUnit tu)
        {
            return Op == Operator.And ? Left.Evaluate(tu) && Right.Evaluate(tu) : Left.Evaluate(tu) || Right.Evaluate(tu);
        }
    }
}
