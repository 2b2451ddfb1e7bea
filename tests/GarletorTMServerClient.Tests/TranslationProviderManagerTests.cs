/*
 * Builds file-based translation memories from English (en-US) to German (de-DE), with a
 * source-word fuzzy index and no recognizers, in a temporary folder that is unique to the test
 * class instance. The tests fill them directly from Units, from a generated TMX file or from a
 * tab-separated text file. They then check fuzzy and concordance search, reopening, a TMX export
 * compared unit by unit with its input, and translation through a local machine translation
 * server. Dispose deletes the folder and everything written to it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Garletor.Enterprise.Api.Connection;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Tokenization;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Client.MachineTranslation;
using Garletor.TMServer.Client.ServerBased;
using Garletor.TMServer.Client.Tools;
using Xunit;

namespace Garletor.TMServer.Client.Tests
{
    public class TranslationProviderManagerTests : IDisposable
    {
        private static readonly CultureInfo En = new CultureInfo("en-US");
        private static readonly CultureInfo De = new CultureInfo("de-DE");
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "tmclient-" + Guid.NewGuid().ToString("N"));
        private readonly TranslationProviderManager _manager = new TranslationProviderManager();

        /// <summary>
        /// Twelve pairs that share words such as printer, paper and cover, so fuzzy and concordance
        /// searches return several hits.
        /// </summary>
        private static readonly string[][] Units =
        {
            new[] { "The printer is out of paper.", "Der Drucker hat kein Papier mehr." },
            new[] { "The printer is out of toner.", "Der Drucker hat keinen Toner mehr." },
            new[] { "Open the printer cover.", "Öffnen Sie die Druckerabdeckung." },
            new[] { "Close the printer cover.", "Schließen Sie die Druckerabdeckung." },
            new[] { "Press the power button.", "Drücken Sie den Netzschalter." },
            new[] { "The scanner is ready.", "Der Scanner ist bereit." },
            new[] { "Insert a sheet of paper.", "Legen Sie ein Blatt Papier ein." },
            new[] { "Remove the jammed paper.", "Entfernen Sie das gestaute Papier." },
            new[] { "The device restarts automatically.", "Das Gerät startet automatisch neu." },
            new[] { "Check the network cable.", "Prüfen Sie das Netzwerkkabel." },
            new[] { "Select a paper tray.", "Wählen Sie ein Papierfach." },
            new[] { "The update was installed.", "Das Update wurde installiert." },
        };

        public TranslationProviderManagerTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private IFileBasedTranslationMemory CreateTm(string name)
        {
            return _manager.CreateFileBasedTranslationMemory(Path.Combine(_dir, name), "test memory", En, De,
                FuzzyIndexes.SourceWordBased, BuiltinRecognizers.RecognizeNone);
        }

        private static Segment Seg(CultureInfo culture, string text)
        {
            var segment = new Segment(culture);
            segment.Add(text);
            return segment;
        }

        private static string[] Sources(SearchResults results)
        {
            // The plain source text of each hit, in result order, so asserts can check both the
            // hits and their ranking.
            return results.Select(r => r.MemoryTranslationUnit.SourceSegment.ToPlain()).ToArray();
        }

        private static SearchSettings Settings(SearchMode mode, int minScore)
        {
            // MaxResults is 10, which is above every hit count expected here.
            return new SearchSettings { Mode = mode, MinScore = minScore, MaxResults = 10 };
        }

        private string WriteTmx(string name)
        {
            XNamespace xml = XNamespace.Xml;
            // One tu per Units entry, each with an en-US and a de-DE tuv marked by xml:lang.
            var body = new XElement("body", Units.Select(u => new XElement("tu",
                new XElement("tuv", new XAttribute(xml + "lang", "en-US"), new XElement("seg", u[0])),
                new XElement("tuv", new XAttribute(xml + "lang", "de-DE"), new XElement("seg", u[1])))));
            var doc = new XDocument(new XElement("tmx", new XAttribute("version", "1.4"),
                new XElement("header", new XAttribute("creationtool", "test"), new XAttribute("creationtoolversion", "1"),
                    new XAttribute("segtype", "sentence"), new XAttribute("o-tmf", "test"), new XAttribute("adminlang", "en-US"),
                    new XAttribute("srclang", "en-US"), new XAttribute("datatype", "plaintext")),
                body));
            string path = Path.Combine(_dir, name);
            doc.Save(path);
            return path;
        }

        private static string[] TmxUnits(string path)
        {
            XNamespace xml = XNamespace.Xml;
            // Flattens each unit to "lang=seg|lang=seg", for example "en-US=The scanner is
            // ready.|de-DE=Der Scanner ist bereit.". Sorting ordinally lets input and export be
            // compared whatever order the units were written in.
            return XDocument.Load(path).Descendants("tu")
                .Select(tu => string.Join("|", tu.Elements("tuv").Select(v => (string)v.Attribute(xml + "lang") + "=" + string.Concat(v.Element("seg").Nodes()))))
                .OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void FileBasedTmAddsSearchesAndReopens()
        {
            IFileBasedTranslationMemory tm = CreateTm("units.sdltm");
            // Only the first four units are added, and each one returns its own ImportResult.
            ImportResult[] added = tm.AddTranslationUnits(
                Units.Take(4).Select(u => new TranslationUnit(Seg(En, u[0]), Seg(De, u[1]))).ToArray(), new ImportSettings());
            Assert.Equal(4, added.Length);

            // "papper" matches the paper unit best. The toner unit also passes the 70 threshold
            // because only one word differs.
            SearchResults fuzzy = tm.SearchSegment(Settings(SearchMode.NormalSearch, 70), Seg(En, "The printer is out of papper."));
            Assert.Equal(new[] { "The printer is out of paper.", "The printer is out of toner." }, Sources(fuzzy));
            Assert.Equal("Der Drucker hat kein Papier mehr.", fuzzy[0].MemoryTranslationUnit.TargetSegment.ToPlain());

            SearchResults concordance = tm.SearchText(Settings(SearchMode.ConcordanceSearch, 50), "cover");
            Assert.Equal(new[] { "Open the printer cover.", "Close the printer cover." }, Sources(concordance));

            // Reopening from the file path shows that the units and the fuzzy index were written
            // to disk.
            IFileBasedTranslationMemory reopened = _manager.OpenFileBasedTranslationMemory(tm.FilePath);
            Assert.Equal(4, reopened.GetTuCount());
            Assert.Equal(Sources(fuzzy), Sources(reopened.SearchSegment(Settings(SearchMode.NormalSearch, 70), Seg(En, "The printer is out of papper."))));
        }

        [Fact]
        public void OpeningAMissingFileFails()
        {
            Assert.Throws<FileNotFoundException>(() => _manager.OpenFileBasedTranslationMemory(Path.Combine(_dir, "none.sdltm")));
        }

        [Fact]
        public void TmxImportSearchAndExportRoundTrip()
        {
            string input = WriteTmx("input.tmx");
            IFileBasedTranslationMemory tm = CreateTm("imported.sdltm");
            var importer = new TMXImporter(tm);
            // All twelve units are imported.
            importer.Import(input);
            Assert.Equal(Units.Length, tm.GetTuCount());

            SearchResults fuzzy = tm.SearchSegment(Settings(SearchMode.NormalSearch, 60), Seg(En, "Close the printr cover."));
            // The one-letter typo keeps "Close…" above "Open…". Neither reaches 100 because the
            // query itself is misspelt.
            Assert.Equal(new[] { "Close the printer cover.", "Open the printer cover." }, Sources(fuzzy));
            Assert.True(fuzzy[0].ScoringResult.Match > fuzzy[1].ScoringResult.Match);
            Assert.All(fuzzy, r => Assert.InRange(r.ScoringResult.Match, 60, 99));

            SearchResults concordance = tm.SearchText(Settings(SearchMode.ConcordanceSearch, 100), "paper");
            // Four units contain "paper". They are sorted because only the set is checked, not the
            // order.
            Assert.Equal(new[] { "Insert a sheet of paper.", "Remove the jammed paper.", "Select a paper tray.", "The printer is out of paper." },
                Sources(concordance).OrderBy(s => s, StringComparer.Ordinal).ToArray());

            // An empty query returns no hits, even with a minimum score of 0.
            Assert.Empty(tm.SearchText(Settings(SearchMode.ConcordanceSearch, 0), ""));

            string output = Path.Combine(_dir, "output.tmx");
            new TMXExporter(tm, output).Export();
            Assert.Equal(TmxUnits(input), TmxUnits(output));
        }

        [Fact]
        public void BilingualFileImportAddsItsSegmentPairs()
        {
            string file = Path.Combine(_dir, "pairs.txt");
            // The "# pairs" line adds no unit: two tab-separated lines give two units.
            File.WriteAllLines(file, new[] { "# pairs", Units[5][0] + "\t" + Units[5][1], Units[9][0] + "\t" + Units[9][1] });
            IFileBasedTranslationMemory tm = CreateTm("bilingual.sdltm");
            new BilingualFileImporter(tm).Import(file);
            Assert.Equal(2, tm.GetTuCount());
            // Of the two imported units, only unit 9 contains "cable".
            Assert.Equal(new[] { Units[9][0] }, Sources(tm.SearchText(Settings(SearchMode.ConcordanceSearch, 100), "cable")));
        }

        [Fact]
        public void MachineTranslationServerTranslatesThroughTheConnector()
        {
            // Picks a free loopback port the same way as the proxy tests: the system assigns it,
            // then the listener releases it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string glossary = Path.Combine(_dir, "glossary.txt");
            File.WriteAllLines(glossary, new[] { "English\tGerman\tthe\tdas", "English\tGerman\thouse\tHaus", "English\tGerman\tis\tist", "English\tGerman\tred\trot" });
            using (var server = new ETSServer.MachineTranslationServer(port, glossary, "user", "secret"))
            {
                server.Start();
                var connection = (MachineTranslationServerConnection)_manager.CreateMachineTranslationServerConnection();
                // The profile is made the default before LogOn, so logging on uses this address
                // and port.
                connection.DefaultServerConnectionProfile = connection.AddServerConnectionProfile("ets", "127.0.0.1", port, false, ServerConnectionType.Standard);
                connection.LogOn("user", "secret");
                Assert.True(connection.IsLoggedOn);

                IMachineTranslationServer mt = _manager.Connect(connection, new LanguagePair(En, De));
                SearchResults results = mt.CreateMachineTranslationProvider().SearchText(new SearchSettings(), "the house is red");
                // The glossary translates word by word, giving one result for the whole sentence.
                Assert.Equal("das Haus ist rot", results.Single().MemoryTranslationUnit.TargetSegment.ToPlain());
            }
        }
    }
}
