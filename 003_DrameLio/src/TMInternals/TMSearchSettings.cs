using System;
using System.Collections.Generic;
using System.Linq;

using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;

using DrameLio.Contracts;
using DrameLio.Data;

namespace DrameLio.TMInternals
{
    /// <summary>
    /// The search settings of a language pair's setup: the filters (the hard filter, which a hit
    /// must pass, and the filter penalties), the minimum match and maximum hits of each kind of
    /// search, the TM's provider penalty, and the setup's penalties, which the memory does not
    /// apply itself.
    /// </summary>
    public class TMSearchSettings
    {
        private ISetupLanguagePair _setupLanguagePair;
        private SearchSettings _settings = new SearchSettings();

        public TMSearchSettings(ISetupLanguagePair setupLanguagePair)
        {
            _setupLanguagePair = setupLanguagePair;
            ISetupFilters filters = setupLanguagePair.Filters;
            _settings.HardFilter = GetFilterExpression(filters.HardFilter);
            for (int i = 0; i < filters.GetPenaltyCount(); i++)
            {
                ISetupFilterPenalty filter = filters.GetFilterPenalty(i);
                FilterExpression expression = GetFilterExpression(filter);
                if (expression != null)
                {
                    _settings.Filters.Add(new Filter(expression, filter.Name, filter.Penalty));
                }
            }
        }

        public SearchSettings Settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// Pre-translation searches for exact matches only; a fuzzy search for fuzzy matches, or
        /// exact ones when the setup says not to search fuzzy matches; a concordance for the words.
        /// The stricter of the request's and the setup's minimum match and maximum count apply.
        /// </summary>
        public void ApplySearchOptions(PESearchType searchType, ITranslationReqData reqData)
        {
            ISetupSearch search = _setupLanguagePair.Search;
            int minimumMatch = search.TranslationMinimumMatch;
            int maximumHits = search.TranslationMaximumHits;
            switch (searchType)
            {
                case PESearchType.PreTranslate:
                    _settings.Mode = SearchMode.ExactSearch;
                    break;
                case PESearchType.FuzzyMatch:
                    _settings.Mode = search.SearchFuzzyMatches ? SearchMode.NormalSearch : SearchMode.ExactSearch;
                    break;
                case PESearchType.Concordance:
                    _settings.Mode = SearchMode.ConcordanceSearch;
                    minimumMatch = search.ConcordanceMinimumMatch;
                    maximumHits = search.ConcordanceMaximumHits;
                    break;
            }
            _settings.MinScore = Math.Max(minimumMatch, reqData.MinimumMatch);
            _settings.MaxResults = (reqData.MaximumCount > 0) ? Math.Min(maximumHits, reqData.MaximumCount) : maximumHits;
        }

        /// <summary>
        /// The penalty of the TM about to be searched replaces that of the one before.
        /// </summary>
        public void ApplyProviderPenalty(int penalty)
        {
            _settings.Penalties.RemoveAll(item => item.PenaltyType == PenaltyType.ProviderPenalty);
            _settings.Penalties.Add(new Penalty(PenaltyType.ProviderPenalty, penalty));
        }

        /// <summary>
        /// The setup's penalties of a hit for the searched segment: missing formatting when the
        /// segment has tags and the hit's source none, different formatting when their tags
        /// differ otherwise, multiple translation when another hit has the same source and another
        /// target. Nothing is localized automatically or replaced in a hit, so the penalties for
        /// those never apply.
        /// </summary>
        public int GetSetupPenalty(Segment searchSegment, SearchResult result, SearchResults results)
        {
            ISetupPenalties penalties = _setupLanguagePair.Penalties;
            TranslationUnit unit = result.MemoryTranslationUnit;
            List<string> searchTags = GetTags(searchSegment);
            List<string> unitTags = GetTags(unit.SourceSegment);
            int penalty = 0;
            if (searchTags.Count > 0 && unitTags.Count == 0)
            {
                penalty += penalties.MissingFormatting;
            }
            else if (!searchTags.SequenceEqual(unitTags))
            {
                penalty += penalties.DifferentFormatting;
            }
            if (results.Exists(other => other.MemoryTranslationUnit.SourceSegment.ToPlain() == unit.SourceSegment.ToPlain()
                && other.MemoryTranslationUnit.TargetSegment.ToString() != unit.TargetSegment.ToString()))
            {
                penalty += penalties.MultipleTranslation;
            }
            return penalty;
        }

        private static List<string> GetTags(Segment segment)
        {
            return segment.Elements.OfType<Tag>().Select(tag => tag.TagID).ToList();
        }

        /// <summary>
        /// The conditions of the filter as one expression; null for a filter without conditions.
        /// With parentheses the conditions are joined as written, ((a op b) op c); without them
        /// AND binds before OR.
        /// </summary>
        private static FilterExpression GetFilterExpression(ISetupFilterPenalty filter)
        {
            FilterExpression expression = null;
            FilterExpression term = null;
            PELOperator join = PELOperator.And;
            foreach (ISetupFilterCondition condition in filter.Conditions)
            {
                if (condition.Field == null)
                {
                    continue;
                }
                FilterExpression atom = GetConditionExpression(condition);
                if (filter.UseParentheses)
                {
                    expression = (expression == null) ? atom : new ComposedExpression(expression, GetOperator(join), atom);
                }
                else if (term != null && join == PELOperator.Or)
                {
                    expression = (expression == null) ? term : new ComposedExpression(expression, ComposedExpression.Operator.Or, term);
                    term = atom;
                }
                else
                {
                    term = (term == null) ? atom : new ComposedExpression(term, ComposedExpression.Operator.And, atom);
                }
                join = condition.AndOr;
            }
            if (term != null)
            {
                expression = (expression == null) ? term : new ComposedExpression(expression, ComposedExpression.Operator.Or, term);
            }
            return expression;
        }

        private static ComposedExpression.Operator GetOperator(PELOperator join)
        {
            return (join == PELOperator.Or) ? ComposedExpression.Operator.Or : ComposedExpression.Operator.And;
        }

        private static FilterExpression GetConditionExpression(ISetupFilterCondition condition)
        {
            AtomicExpression.Operator op = (AtomicExpression.Operator)Enum.Parse(typeof(AtomicExpression.Operator), condition.Operator.ToString());
            FilterExpression expression = new AtomicExpression(new SingleStringFieldValue(condition.Field.Name, condition.Value), op);
            return condition.NotValue ? new NotExpression(expression) : expression;
        }

        /// <summary>
        /// A condition with NOT: true where the expression is false.
        /// </summary>
        private class NotExpression : FilterExpression
        {
            private FilterExpression _expression;

            public NotExpression(FilterExpression expression)
            {
                _expression = expression;
            }

            public override bool Evaluate(TranslationUnit tu)
            {
                return !_expression.Evaluate(tu);
            }
        }
    }
}
