/*
 * Exercises the add-in's search, filtering, penalty and settings rules against the file-based TM
 * from DemoTM. The test class itself acts as the translations callback that the language pairs
 * report to. Run and Store each build a fresh set of language pairs from the given settings, make
 * one request and free the pairs, so each call sees the settings as they are at that moment. Hits
 * come back as "score source" strings, which the tests compare with worked-out scores. The last
 * test saves settings to a file and loads them back to check equality.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DrameLio.Contracts;
using DrameLio.Data;
using DrameLio.TMInternals;
using Garletor.LanguagePlatform.TranslationMemory;
using Xunit;

namespace DrameLio.Tests
{
    /// <summary>The rules the jobs rest on, through the add-in's language pairs with a callback that keeps what comes back.</summary>
    public class RuleTests : IDisposable, ITranslationsCallback
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts from the untouched
        /// twelve units.
        /// </summary>
        private readonly DemoTM _tm = new DemoTM();
        private readonly List<string> _results = new List<string>();

        public void Dispose()
        {
            _tm.Dispose();
        }

        /// <summary>
        /// Log messages are collected too, so any message logged during a request shows up in the
        /// compared list.
        /// </summary>
        public void WriteLog(string message, PEMsgLogType type)
        {
            _results.Add(type + ": " + message);
        }

        /// <summary>
        /// Only the score and source text are kept, which is all the tests compare. Concordance
        /// hits in these tests also arrive here, as their "100 ..." entries show.
        /// </summary>
        public void SendTranslation(int cookie, string trnstr, string srcstr, int match, string origin)
        {
            _results.Add(match + " " + srcstr);
        }

        public void SendConcordance(int cookie, string srcstr, int from, int len, string trnstr, int match, string origin)
        {
            _results.Add("concordance " + srcstr);
        }

        /// <summary>
        /// 1033 and 1031 are the en-US and de-DE locale ids. Results are cleared only after
        /// initialisation, so messages logged while loading the pairs are not counted. A copy is
        /// returned because the next call clears the list.
        /// </summary>
        private List<string> Run(AddinSetup settings, PESearchType type, string text, int minmatch = 50, int source = 1033, int target = 1031)
        {
            DrarovexStudioLanguagePairs pairs = new DrarovexStudioLanguagePairs(this);
            pairs.InitializeLanguagePairs(settings);
            // A MaximumCount of 5 is above every hit count here, so the limits seen in the tests
            // come from the pair settings.
            TranslationReqData request = new TranslationReqData { SourceString = text, MinimumMatch = minmatch, MaximumCount = 5, SourceLanguage = source, TargetLanguage = target };
            _results.Clear();
            if (type == PESearchType.Concordance)
            {
                pairs.GetConcordances(request);
            }
            else
            {
                pairs.Translate(request);
            }
            pairs.FreeLanguagePairList();
            return new List<string>(_results);
        }

        /// <summary>
        /// Stores one en-US to de-DE unit through a fresh set of pairs; DemoTM has set the TM's
        /// Update flag.
        /// </summary>
        private void Store(AddinSetup settings, string source, string target)
        {
            DrarovexStudioLanguagePairs pairs = new DrarovexStudioLanguagePairs(this);
            pairs.InitializeLanguagePairs(settings);
            pairs.StoreTranslation(new TranslationStoreData { SourceString = source, TargetString = target, SourceLanguage = 1033, TargetLanguage = 1031 });
            pairs.FreeLanguagePairList();
        }

        private static ISetupFilterCondition Condition(string field, PEOperator op, string value)
        {
            // Conditions use a system field holding a single string.
            return new SetupFilterCondition { Field = new PField(field, PEFieldType.System, FieldValueType.SingleString), Operator = op, Value = value };
        }

        [Fact]
        public void TheStricterMinimumMatchAndMaximumCountApply()
        {
            // With a request minimum of 50, "Save the flie" scores 83, 62 and 50 against the three
            // closest units.
            Assert.Equal(new[] { "83 Save the file", "62 Save the file as", "50 Open the file" }, Run(_tm.Settings(), PESearchType.FuzzyMatch, "Save the flie"));
            // A request minimum of 80 is stricter than the pair's, so only the 83 hit is left.
            Assert.Equal(new[] { "83 Save the file" }, Run(_tm.Settings(), PESearchType.FuzzyMatch, "Save the flie", 80));
            // A pair minimum of 60 beats the request's 50 and drops the 50 hit.
            Assert.Equal(new[] { "83 Save the file", "62 Save the file as" }, Run(_tm.Settings((pair, tm) => pair.Search.TranslationMinimumMatch = 60), PESearchType.FuzzyMatch, "Save the flie"));
            // One hit allowed by the pair wins over the five allowed by the request.
            Assert.Equal(new[] { "83 Save the file" }, Run(_tm.Settings((pair, tm) => pair.Search.TranslationMaximumHits = 1), PESearchType.FuzzyMatch, "Save the flie"));
            Assert.Empty(Run(_tm.Settings((pair, tm) => pair.Search.SearchFuzzyMatches = false), PESearchType.FuzzyMatch, "Save the flie"));
        }

        [Fact]
        public void TheTMsPenaltyAndTheSetupsPenaltiesAreTakenOff()
        {
            // Worked numbers: the unformatted unit against a formatted query scores 100 - 10 (TM)
            // - 3 (missing formatting) = 87.
            AddinSetup settings = _tm.Settings((pair, tm) =>
            {
                tm.Penalty = 10;
                pair.Penalties.MissingFormatting = 3;
                pair.Penalties.DifferentFormatting = 7;
                pair.Penalties.MultipleTranslation = 1;
            });
            Assert.Equal(new[] { "87 Save the file" }, Run(settings, PESearchType.FuzzyMatch, "Save the <b>file</b>", 70));
            Store(settings, "Save the <b>file</b>", "<b>Datei</b> speichern");
            // After the store, both sources share the same plain text with different translations,
            // so each also loses 1 for multiple translations. The plain unit scores 100 - 10 - 3 -
            // 1 = 86. The bold unit, whose formatting differs from the italic query, scores 100 -
            // 10 - 7 - 1 = 82.
            Assert.Equal(new[] { "86 Save the file", "82 Save the <b>file</b>" }, Run(settings, PESearchType.FuzzyMatch, "Save the <i>file</i>", 70));
        }

        [Fact]
        public void TheHardFilterKeepsTheUnitsItMatchesAndAFilterTakesItsPenaltyFromThem()
        {
            // Concordance returns every unit holding the word, each at 100.
            Assert.Equal(new[] { "100 Copy to clipboard", "100 Paste from clipboard" }, Run(_tm.Settings(), PESearchType.Concordance, "clipboard"));
            // The hard filter keeps only the units its condition holds for, here those created by
            // alice.
            Assert.Equal(new[] { "100 Copy to clipboard" }, Run(_tm.Settings((pair, tm) => pair.Filters.HardFilter.Conditions.Add(Condition("CreationUser", PEOperator.Equal, "alice"))),
                PESearchType.Concordance, "clipboard"));
            ISetupFilterCondition not = Condition("CreationUser", PEOperator.Equal, "alice");
            // NotValue inverts the same condition, leaving only bob's unit.
            not.NotValue = true;
            Assert.Equal(new[] { "100 Paste from clipboard" }, Run(_tm.Settings((pair, tm) => pair.Filters.HardFilter.Conditions.Add(not)), PESearchType.Concordance, "clipboard"));

            // Copy OR Paste AND bob: AND binds first, so both match; with parentheses, (Copy OR Paste) AND bob, only Paste.
            SetupFilterPenalty filter = new SetupFilterPenalty { Name = "check", Penalty = 30 };
            filter.Conditions.Add(Condition("Source", PEOperator.Contains, "Copy"));
            filter.Conditions.Add(Condition("Source", PEOperator.Contains, "Paste"));
            filter.Conditions.Add(Condition("CreationUser", PEOperator.Equal, "bob"));
            // AndOr on a condition joins it to the next one; the second condition keeps its
            // default, which combines with AND.
            filter.Conditions[0].AndOr = PELOperator.Or;
            // A unit that matches the filter loses its 30 points: 100 - 30 = 70.
            Assert.Equal(new[] { "70 Copy to clipboard", "70 Paste from clipboard" }, Run(_tm.Settings((pair, tm) => pair.Filters.AddFilterPenalty(filter)), PESearchType.Concordance, "clipboard"));
            filter.UseParentheses = true;
            Assert.Equal(new[] { "100 Copy to clipboard", "70 Paste from clipboard" }, Run(_tm.Settings((pair, tm) => pair.Filters.AddFilterPenalty(filter)), PESearchType.Concordance, "clipboard"));
        }

        [Fact]
        public void ARequestIsAnsweredByTheActivePairOfItsDirectionOnly()
        {
            Assert.Equal(new[] { "100 Save the file" }, Run(_tm.Settings(), PESearchType.FuzzyMatch, "Save the file", 90));
            // There is no German to English pair, so nothing comes back.
            Assert.Empty(Run(_tm.Settings(), PESearchType.FuzzyMatch, "Datei speichern", 90, 1031, 1033));
            // 2055 (de-CH) differs from the pair's de-DE target, so even a German target finds
            // nothing.
            Assert.Empty(Run(_tm.Settings(), PESearchType.FuzzyMatch, "Save the file", 90, 1033, 2055));
            // An inactive pair answers no request.
            Assert.Empty(Run(_tm.Settings((pair, tm) => pair.Active = false), PESearchType.FuzzyMatch, "Save the file", 90));
        }

        [Fact]
        public void SettingsComeBackFromTheirFileAsTheyWereSaved()
        {
            AddinSetup settings = _tm.Settings((pair, tm) =>
            {
                tm.Penalty = 4;
                tm.SetPreTranslationFlag(false);
                tm.Users.TrySetDefaultUser("alice");
                tm.Fields.Add(new PField("Project", PEFieldType.User, FieldValueType.SingleString));
                pair.Search.SearchMode = PESearchMode.MatchesFromFirst;
                pair.Penalties.TextReplacement = 2;
                SetupFilterPenalty filter = new SetupFilterPenalty { Name = "old", Penalty = 5, UseParentheses = true };
                filter.Conditions.Add(Condition("ChangeDate", PEOperator.Smaller, "2020-01-01"));
                filter.Conditions.Add(Condition("Project", PEOperator.NotEqual, "Demo"));
                filter.Conditions[0].AndOr = PELOperator.Or;
                pair.Filters.AddFilterPenalty(filter);
                pair.Update.UpdateTMUri = tm.Uri;
                pair.Update.AddFieldValue(new SetupUpdateFieldValue("Project", PEFieldValueType.SingleString, "Demo"));
            });
            // == compares contents, so a clone must equal its source.
            Assert.True((AddinSetup)settings.Clone() == settings);

            string file = Path.Combine(_tm.Folder, "settings.xml");
            // Save and Load report success by returning true.
            Assert.True(settings.Save(file));
            AddinSetup loaded = new AddinSetup();
            Assert.True(loaded.Load(file));
            Assert.True(loaded == settings);
            ISetupTranslationMemory loadedTM = loaded.GetTranslationMemory(_tm.Path1);
            // The TM is found by its file path; its default user and added field come back by
            // name.
            Assert.Equal(new[] { "alice", "Project" }, new[] { loadedTM.Users[0].Name, loadedTM.Fields[0].Name });
            ISetupFilterPenalty loadedFilter = loaded.GetLanguagePair(0).Filters.GetFilterPenalty(0);
            // The ChangeDate field appears as "Last modified on" in the prepared condition text.
            Assert.Equal("Last modified on smaller \"2020-01-01\"", loadedFilter.Conditions[0].PrepareFilterCondition());
            Assert.Equal(PELOperator.Or, loadedFilter.Conditions[0].AndOr);

            loaded.GetLanguagePair(0).Penalties.TextReplacement = 3;
            // Changing one penalty after loading makes the settings unequal.
            Assert.True(loaded != settings);
        }
    }
}
