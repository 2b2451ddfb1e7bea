/*
 * Drives the glossary add-in end to end on a throwaway project. The constructor writes two
 * tab-separated glossaries and a project file into a unique temp folder and starts the host, and
 * Dispose deletes the folder. Run passes the project and a command to Glossaries.Run and returns
 * the host log, which the tests compare with expected lines. InSession instead opens a
 * GlossarySession and calls its methods directly. The last two tests attach managed objects to the
 * add-in wrapper classes through GCHandles, which exercises the glossary manager and the
 * connection list without the command layer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using DnDesktopTM.Data;
using DnDesktopTM.TranslationManagers;
using Pass.AddIn.Core;
using PassHost;
using Xunit;

namespace DnDesktopTM.Tests
{
    public class GlossaryTranslatorTests : IDisposable
    {
        /// <summary>
        /// A fresh guid names the folder, so each test instance, and the index folders built under
        /// it, share no files with other instances.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "glossaries-" + Guid.NewGuid().ToString("N"));
        private readonly string _project;
        private readonly Host _host;

        public GlossaryTranslatorTests()
        {
            Directory.CreateDirectory(_dir);
            // The first row gives an ID column followed by the language codes 1033 and 1031. Every
            // entry has the same three tab-separated fields, and UTF-8 keeps the German characters
            // intact.
            File.WriteAllText(Path.Combine(_dir, "terms.csv"), "ID\t1033\t1031\n" + Lines(
                "T01\tOpen the file\tDatei öffnen", "T02\tSave the file\tDatei speichern", "T03\tSave the file as\tDatei speichern unter",
                "T04\tClose the window\tFenster schließen", "T05\tPrint the document\tDokument drucken", "T06\tDelete the selected item\tAusgewähltes Element löschen",
                "T07\tCopy to clipboard\tIn die Zwischenablage kopieren", "T08\tPaste from clipboard\tAus der Zwischenablage einfügen",
                "T09\tUndo the last action\tLetzte Aktion rückgängig machen", "T10\tFind and replace\tSuchen und ersetzen",
                "T11\tOpen recent files\tZuletzt verwendete Dateien öffnen", "T12\tExit the application\tAnwendung beenden"), Encoding.UTF8);
            // Here the first column is a category, and a third language, 1036, is added. The
            // Printer entry leaves that column empty, which
            // StoredTranslationIsFoundByTheNextLookup relies on.
            File.WriteAllText(Path.Combine(_dir, "words.glo"), "CATEGORY\t1033\t1031\t1036\n" + Lines(
                "Menu\tFile\tDatei\tFichier", "Menu\tEdit\tBearbeiten\tÉdition", "Menu\tView\tAnsicht\tAffichage", "Menu\tHelp\tHilfe\tAide",
                "Dialog\tCancel\tAbbrechen\tAnnuler", "Dialog\tSettings\tEinstellungen\tParamètres", "Dialog\tToolbar\tSymbolleiste\tBarre d'outils",
                "Dialog\tWindow\tFenster\tFenêtre", "Dialog\tDocument\tDokument\tDocument", "Dialog\tPrinter\tDrucker\t",
                "Dialog\tStatus bar\tStatusleiste\tBarre d'état", "Dialog\tClipboard\tZwischenablage\tPresse-papiers"), Encoding.UTF8);
            _project = Path.Combine(_dir, "demo.project");
            // Each glossary line gives the file, a kind and the languages it covers. The project
            // languages leave out 1036, yet words.glo still answers for it because its own line
            // lists it.
            File.WriteAllText(_project, Lines("id=7", "name=Demo", "folder=.", "languages=1033,1031",
                "glossary=terms.csv|project|1033,1031", "glossary=words.glo|embedded|1033,1031,1036"));
            // The host loads add-ins from the test assembly's folder and is started once here, so
            // every test finds it running.
            _host = new Host(Path.GetDirectoryName(typeof(GlossaryTranslatorTests).Assembly.Location), new HostApplicationTools());
            _host.Start();
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static string Lines(params string[] lines)
        {
            // The trailing newline also ends the last line, so text appended later, as the rebuild
            // test does, starts on a line of its own.
            return string.Join("\n", lines) + "\n";
        }

        private List<string> Run(params string[] args)
        {
            // The log is cleared first so that the returned lines belong to this command only.
            _host.Tools.Log.Clear();
            // Zero is the expected exit code, and the project path always comes before the command
            // arguments.
            Assert.Equal(0, Glossaries.Run(_host, new List<string> { _project }.Concat(args).ToList()));
            return _host.Tools.Log;
        }

        [Fact]
        public void IndexesAreBuiltFromTheStartAndRebuiltWhenTheGlossaryChanges()
        {
            // The first run finds no index for either glossary and builds one. The index files go
            // under a folder named after the project's name setting, "Demo", plus "_QuickIndex".
            List<string> log = Run("state");
            Assert.Equal(new[] { "glossary terms.csv: NewGlossary, building the index", "glossary terms.csv: ValidIndex",
                "glossary words.glo: NewGlossary, building the index", "glossary words.glo: ValidIndex" }, log);
            Assert.True(File.Exists(Path.Combine(_dir, "Demo_QuickIndex", "terms.csv_Index", "TMProperties.txt")));

            // A second run reports both indexes valid and builds nothing.
            Assert.Equal(new[] { "glossary terms.csv: ValidIndex", "glossary words.glo: ValidIndex" }, Run("state"));

            // Appending an entry changes the glossary file, so the next command reports
            // IndexNeedRebuild and rebuilds before it translates. The new entry then matches at
            // 100%.
            File.AppendAllText(Path.Combine(_dir, "terms.csv"), "T13\tShow the toolbar\tSymbolleiste anzeigen\n");
            log = Run("translate", "Show the toolbar");
            Assert.Equal(new[] { "glossary terms.csv: IndexNeedRebuild, building the index", "glossary terms.csv: ValidIndex" }, log.Take(2));
            Assert.Contains("translation 1: 100% \"Show the toolbar\" = \"Symbolleiste anzeigen\" (terms.csv)", log);
        }

        [Fact]
        public void FuzzyMatchReturnsTheNearestEntriesWithTheirMatchRates()
        {
            // The misspelt source ranks three entries by falling match rate, all numbered as
            // answers to request 1. Only translation lines are compared, because the log also
            // holds index-state lines.
            Assert.Equal(new[] {
                "translation 1: 76% \"Save the file\" = \"Datei speichern\" (terms.csv)",
                "translation 1: 62% \"Save the file as\" = \"Datei speichern unter\" (terms.csv)",
                "translation 1: 53% \"Open the file\" = \"Datei öffnen\" (terms.csv)" }, Run("translate", "Sabe the flie").FindAll(l => l.StartsWith("translation")));
        }

        [Fact]
        public void PretranslationFromOneGlossaryAnswersAtOnce()
        {
            // With one glossary named and a minimum match of 90, only the 92% entry comes back,
            // and this command's line carries no request number.
            Assert.Equal("translation: 92% \"Open the file\" = \"Datei öffnen\" (terms.csv)",
                Run("pretranslate", "Open the fil", "--glossary", "terms.csv", "--minmatch", "90").Single(l => l.StartsWith("translation")));
        }

        [Fact]
        public void ConcordanceFindsTheEntriesHoldingTheWord()
        {
            // "clipboard" matches "Clipboard" regardless of case. "at 8+9" is the word's start and
            // length in the entry source, for example offset 8 in "Copy to clipboard". Sorting
            // ordinally keeps the check independent of the order in which the glossaries answer.
            Assert.Equal(new[] {
                "concordance 1: \"Clipboard\" at 0+9 = \"Zwischenablage\" 100% (words.glo)",
                "concordance 1: \"Copy to clipboard\" at 8+9 = \"In die Zwischenablage kopieren\" 100% (terms.csv)",
                "concordance 1: \"Paste from clipboard\" at 11+9 = \"Aus der Zwischenablage einfügen\" 100% (terms.csv)" }, Run("concordance", "clipboard").FindAll(l => l.StartsWith("concordance")).OrderBy(l => l, StringComparer.Ordinal));
        }

        [Fact]
        public void TerminologyListsTheTermsOfTheSentence()
        {
            // Offsets are counted in the sentence. "save the file" starts at 7 and is 13 long, and
            // "File" at 7 + 9 = 16 lies inside it, so overlapping terms are all listed. Likewise
            // "Window" is at 27 + 10 = 37.
            List<string> terms = Run("terminology", "Please save the file, then close the window.").FindAll(l => l.StartsWith("term"));
            terms.Sort(StringComparer.Ordinal);
            Assert.Equal(new[] {
                "term: \"Close the window\" at 27+16 = \"Fenster schließen\" (terms.csv)",
                "term: \"File\" at 16+4 = \"Datei\" (words.glo)",
                "term: \"Save the file\" at 7+13 = \"Datei speichern\" (terms.csv)",
                "term: \"Window\" at 37+6 = \"Fenster\" (words.glo)" }, terms);
        }

        [Fact]
        public void TermCheckFlagsATermMissingFromTheTranslation()
        {
            // "Datei speichern" does not appear in "Die Datei sichern", so exactly one log line is
            // written. Only its text after the first ": " is compared.
            List<string> log = Run("check", "Save the file", "Die Datei sichern");
            Assert.Equal("The term \"Save the file\" is not translated as \"Datei speichern\" (terms.csv).", Assert.Single(log, l => l.StartsWith("log")).Split(new[] { ": " }, 2, StringSplitOptions.None)[1]);
        }

        /// <summary>Opens the project, makes the requests and closes it; what came back is returned.</summary>
        private List<string> InSession(Action<GlossarySession> requests)
        {
            // The log is cleared after the session is created, so whatever opening writes is not
            // part of the result.
            GlossarySession session = new GlossarySession(_host, _project, null);
            _host.Tools.Log.Clear();
            try
            {
                requests(session);
            }
            finally
            {
                // Closing in finally ends the session even when a request or an assertion inside
                // it throws.
                session.Close();
            }
            return _host.Tools.Log;
        }

        [Fact]
        public void StoredTranslationIsFoundByTheNextLookup()
        {
            // Only the second lookup yields a line, numbered 2. The first finds no text in the
            // empty 1036 column, and StoreTranslation fills that column for the next lookup in the
            // same session.
            Assert.Equal(new[] { "translation 2: 100% \"Printer\" = \"Imprimante\" (words.glo)" }, InSession(session =>
            {
                session.TranslateFromProject(TranslationType.FuzzyMatch, "Printer", 100, 1036, null);
                session.StoreTranslation("words.glo", "Printer", "Imprimante", 1036);
                session.TranslateFromProject(TranslationType.FuzzyMatch, "Printer", 100, 1036, null);
            }));
            // The stored translation is kept with the index.
            Assert.Contains("translation 1: 100% \"Printer\" = \"Imprimante\" (words.glo)", Run("translate", "Printer", "--target", "1036"));
        }

        [Fact]
        public void EmptySourceReturnsNothingAndNoError()
        {
            Assert.Empty(InSession(session =>
            {
                // Every request type, and the single-glossary lookup below, must return 0 for an
                // empty source and log nothing.
                foreach (TranslationType type in new[] { TranslationType.FuzzyMatch, TranslationType.Concordance, TranslationType.Terminology, TranslationType.TermCheck })
                {
                    Assert.Equal(0, session.TranslateFromProject(type, "", 0, 0, ""));
                }
                Assert.Equal(0, session.TranslateFromGlossary("terms.csv", "", 0, 0));
            }));
        }

        [Fact]
        public void GlossariesAnswerForTheirLanguagesAndThePrimaryLanguage()
        {
            // Target 1036 reads the French column of words.glo. Target 7, the primary language of
            // 1031, reads the German column. 1040 appears in no glossary and adds no line, and
            // both matches for "Documnt" rate 87%.
            Assert.Equal(new[] { "translation 1: 87% \"Document\" = \"Document\" (words.glo)", "translation 2: 87% \"Document\" = \"Dokument\" (words.glo)" }, InSession(session =>
            {
                session.TranslateFromProject(TranslationType.FuzzyMatch, "Documnt", 50, 1036, null);
                session.TranslateFromProject(TranslationType.FuzzyMatch, "Documnt", 50, 7, null);
                session.TranslateFromProject(TranslationType.FuzzyMatch, "Documnt", 50, 1040, null);
            }));
        }

        [Fact]
        public void FuzzyMatchesBelowTheMinimumMatchAreLeftOut()
        {
            Assert.Equal(new[] { "translation 1: 76% \"Save the file\" = \"Datei speichern\" (terms.csv)" }, InSession(session =>
            {
                // The 76% match passes a minimum of 70 but not 77, so only the first request logs
                // a line. Target 0 still gets the German text.
                session.TranslateFromProject(TranslationType.FuzzyMatch, "Sabe the flie", 70, 0, null);
                session.TranslateFromProject(TranslationType.FuzzyMatch, "Sabe the flie", 77, 0, null);
            }));
        }

        [Fact]
        public void AGlossaryAddedAgainAfterTheLastWasRemovedIsSearchedAndRemovable()
        {
            // Running a command first builds the indexes that the manager then works with.
            Run("state");
            HostProject hostProject = new HostProject(null, _project);
            // GCHandle.Alloc with the default handle type does not pin the objects. It only yields
            // the IntPtr that the wrappers' Attach takes, and each handle is freed at the end.
            GCHandle projectHandle = GCHandle.Alloc(hostProject);
            GCHandle glossaryHandle = GCHandle.Alloc(hostProject.Glossary("terms.csv"));
            GCHandle transHandle = GCHandle.Alloc(new HostTranslations(_host.Tools, TranslationType.PreTranslate, 1033, 1031, 0, null));
            CPAIProject project = new CPAIProject();
            project.Attach(GCHandle.ToIntPtr(projectHandle));
            CPAIGlossary glossary = new CPAIGlossary();
            glossary.Attach(GCHandle.ToIntPtr(glossaryHandle));
            CPAITranslations trans = new CPAITranslations();
            trans.Attach(GCHandle.ToIntPtr(transHandle));
            // Asks for exact matches only, at most 5, from 1033 to 1031.
            TranslationReqData reqData = new TranslationReqData { SrcStr = "Open the file", SrcLang = 1033, TrgLang = 1031, MinMatch = 100, MaxCount = 5 };

            ProjectGlossariesManager manager = new ProjectGlossariesManager(null);
            manager.AddGlossary(glossary, project);
            // The thread of the context runs before the glossary is removed, and stops then.
            System.Threading.Thread.Sleep(500);
            manager.RemoveGlossary(glossary);
            manager.AddGlossary(glossary, project);
            // After the same glossary is removed and added again, the exact request still finds
            // the one entry "Open the file".
            Assert.Equal(1, manager.RequestAutoTranslation(glossary, reqData, trans));
            manager.RemoveGlossary(glossary);
            // Once the glossary is removed, the manager reports its index state as Unknown.
            Assert.Equal(TMState.Unknown, manager.GetGlossaryIndexState(glossary));
            manager.RemoveProjectGlossaries();
            projectHandle.Free();
            glossaryHandle.Free();
            transHandle.Free();
        }

        [Fact]
        public void ConnectionStatesMapToTheGlossaryStates()
        {
            // The glossary wrapper is attached to a dictionary that holds only Path and Languages.
            Dictionary<string, object> fields = new Dictionary<string, object> { { "Path", "terms.csv" }, { "Languages", "1033,1031" } };
            GCHandle handle = GCHandle.Alloc(fields);
            CPAIGlossary glossary = new CPAIGlossary();
            glossary.Attach(GCHandle.ToIntPtr(handle));
            TMConnection connection = new TMConnection(glossary);
            TMConnectionList list = new TMConnectionList();
            list.AddConnection(connection);

            // Each state is set directly and pushed to the glossary by GetIndexState. Indexing
            // maps to IN_PROGRESS, Indexed to READY, and Error to ERROR, with LastError copied
            // into StateMessage.
            connection.State = TMState.Indexing;
            list.GetIndexState(glossary);
            Assert.Equal(GlossaryState.IN_PROGRESS, glossary.State);
            connection.State = TMState.Indexed;
            list.GetIndexState(glossary);
            Assert.Equal(GlossaryState.READY, glossary.State);
            connection.State = TMState.Error;
            connection.LastError = "The file is locked.";
            list.GetIndexState(glossary);
            Assert.Equal(GlossaryState.ERROR, glossary.State);
            Assert.Equal("The file is locked.", glossary.StateMessage);
            // Other states leave the glossary's state as it is.
            connection.State = TMState.Opened;
            list.GetIndexState(glossary);
            Assert.Equal(GlossaryState.ERROR, glossary.State);
            handle.Free();
        }
    }
}
