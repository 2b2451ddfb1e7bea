/*
 * Tests translation jobs as the host makes them, each through a TranslationSession from English
 * (LCID 1033) to a target culture. Start writes the demo TM's settings, starts a host and clears
 * its log, so each assert sees only the job's own log lines. Start is called inside each test so
 * the target can vary. 1036 reaches a pair with no TM. Dispose ends the session and deselects the
 * add-in before disposing the demo TM.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pass.AddIn.Core;
using PassHost;
using Xunit;

namespace DrameLio.Tests
{
    /// <summary>Each job as the host reaches it: through the bridge's entry points, with a settings file in the add-in's data folder.</summary>
    public class TranslationJobTests : IDisposable
    {
        private readonly DemoTM _tm = new DemoTM();
        private readonly string _bridge = Path.GetDirectoryName(typeof(TranslationJobTests).Assembly.Location);
        /// <summary>
        /// Set only by Start, so every test must call Start first.
        /// </summary>
        private Host _host;
        private TranslationSession _session;

        private void Start(int target = 1031)
        {
            Directory.CreateDirectory(Path.Combine(_bridge, "data"));
            _tm.Settings().Save(Path.Combine(_bridge, "data", GlobalAddinSetup.FileName));
            _host = new Host(_bridge, new HostApplicationTools());
            _host.Start();
            _session = new TranslationSession(_host, "DrameLio", 1033, target);
            // Drops whatever startup logged, so only job output is compared.
            _host.Tools.Log.Clear();
        }

        public void Dispose()
        {
            _session.Exit();
            // The bridge stays loaded for the next test's host, which starts with no add-in selected.
            _host.Bridge.Call("PAIFN_SwitchAddIn", uint.MaxValue);
            _tm.Dispose();
        }

        private string Origin
        {
            get { return "(Drarovex Studio: demo)"; }
        }

        [Fact]
        public void FuzzyMatchComesBackUnderTheCookieBestFirstCutToTheMaximumCount()
        {
            Start();
            // Minimum score 50 and at most two hits: the 83% match comes first, then the 62% one,
            // and anything further is cut.
            Assert.Equal(0, _session.Translate(TranslationType.FuzzyMatch, "Save the flie", 50, 2));
            Assert.Equal(new[] { "translation 1: 83% \"Save the file\" = \"Datei speichern\" " + Origin,
                "translation 1: 62% \"Save the file as\" = \"Datei speichern unter\" " + Origin }, _host.Tools.Log);
        }

        [Fact]
        public void PretranslationReturnsTheExactMatchOnly()
        {
            Start();
            _session.Translate(TranslationType.PreTranslate, "Save the file", 50, 5);
            // The misspelt source has no exact match, so pretranslation logs nothing for it.
            _session.Translate(TranslationType.PreTranslate, "Save the flie", 50, 5);
            Assert.Equal(new[] { "translation: 100% \"Save the file\" = \"Datei speichern\" " + Origin }, _host.Tools.Log);
        }

        [Fact]
        public void ConcordanceFindsTheUnitsHoldingTheWord()
        {
            Start();
            _session.Translate(TranslationType.Concordance, "clipboard", 50, 5);
            Assert.Equal(new[] { "translation 1: 100% \"Copy to clipboard\" = \"In die Zwischenablage kopieren\" " + Origin,
                "translation 1: 100% \"Paste from clipboard\" = \"Aus der Zwischenablage einfügen\" " + Origin }, _host.Tools.Log);
        }

        [Fact]
        public void AStoredTranslationIsFoundByTheNextLookup()
        {
            Start();
            // A return of 0 means the unit was stored. The next fuzzy lookup at 90% then finds it
            // with its tags intact.
            Assert.Equal(0, _session.StoreTranslation("Print the <b>page</b>", "<b>Seite</b> drucken"));
            _session.Translate(TranslationType.FuzzyMatch, "Print the <b>page</b>", 90, 5);
            Assert.Equal(new[] { "translation 1: 100% \"Print the <b>page</b>\" = \"<b>Seite</b> drucken\" " + Origin }, _host.Tools.Log);
        }

        [Fact]
        public void TheConnectionListShowsTheTMAndTogglingAKindChangesTheNextRequest()
        {
            Start();
            Assert.Equal(1, _session.ListConnections());
            // Turns off only fuzzy matching for Path1. The second connection line lacks FuzzyMatch
            // under active, and the fuzzy request at 324 logs nothing.
            Assert.Equal(0, _session.Activate(_tm.Path1, TranslationType.FuzzyMatch, false));
            Assert.Equal(1, _session.ListConnections());
            _session.Translate(TranslationType.FuzzyMatch, "Save the file", 50, 5);
            Assert.Equal(new[] {
                "connection 0: " + _tm.Path1 + " \"demo\" types PreTranslate, FuzzyMatch, Concordance, active PreTranslate, FuzzyMatch, Concordance",
                "connection 0: " + _tm.Path1 + " \"demo\" types PreTranslate, FuzzyMatch, Concordance, active PreTranslate, Concordance" }, _host.Tools.Log);
        }

        [Fact]
        public void ALanguagePairWithNoTMReturnsNothingAndLogsNoError()
        {
            Start(1036);
            _session.Translate(TranslationType.FuzzyMatch, "Save the file", 50, 5);
            _session.Translate(TranslationType.PreTranslate, "Save the file", 50, 5);
            // With no TM for the pair, storing returns 1 rather than 0, and none of these calls
            // writes to the log.
            Assert.Equal(1, _session.StoreTranslation("", ""));
            Assert.Empty(_host.Tools.Log);
        }
    }
}
