// Example: TranslationMemoryExample
//   import <TM file> <source culture> <target culture> <TMX file>   creates a file TM and imports the TMX file
//   export <TM file> <TMX file>                                     writes the TM's units to a TMX file
//   translate <host> <port> <user> <password> <source culture> <target culture> <text>
//                                                                   translates through a machine-translation server
using System;
using System.Globalization;
using System.IO;
using Garletor.Enterprise.Api.Connection;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Tokenization;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Client.ServerBased;
using Garletor.TMServer.Client.Tools;

namespace TranslationMemoryExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                // Any exception from Run is printed with its type name and gives exit code 1,
                // while 2 means no command matched.
                return Run(args);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}: {1}", ex.GetType().Name, ex.Message);
                return 1;
            }
        }

        private static int Run(string[] args)
        {
            var manager = new TranslationProviderManager();
            // A command is chosen by its first argument together with the exact argument count, so
            // a known command with the wrong count falls through to the usage text.
            if (args.Length == 5 && args[0] == "import")
            {
                // The TM is created at the absolute form of the given path, with the fuzzy index
                // and recognizer options named here.
                IFileBasedTranslationMemory tm = manager.CreateFileBasedTranslationMemory(Path.GetFullPath(args[1]), "", new CultureInfo(args[2]), new CultureInfo(args[3]),
                    FuzzyIndexes.SourceWordBased, BuiltinRecognizers.RecognizeNone);
                var importer = new TMXImporter(tm);
                importer.Import(args[4]);
                ImportStatistics statistics = importer.Statistics;
                // The figures are read from importer.Statistics after Import returns, and
                // GetTuCount gives the TM's unit count at that point.
                Console.WriteLine("read {0}, added {1}, merged {2}, discarded {3}, errors {4}; the TM holds {5}", statistics.RawTUs,
                    statistics.AddedTranslationUnits, statistics.MergedTranslationUnits, statistics.DiscardedTranslationUnits, statistics.Errors, tm.GetTuCount());
                return 0;
            }
            if (args.Length == 3 && args[0] == "export")
            {
                // Export opens the TM by the path exactly as given, while import makes it absolute
                // first.
                IFileBasedTranslationMemory tm = manager.OpenFileBasedTranslationMemory(args[1]);
                var exporter = new TMXExporter(tm, args[2]);
                int exported = 0;
                // The handler keeps only the latest TotalExported, so exported ends as the total
                // from the last batch event and stays 0 if no BatchExported event is raised.
                exporter.BatchExported += (sender, e) => exported = e.TotalExported;
                exporter.Export();
                Console.WriteLine("{0} units written to {1}", exported, args[2]);
                return 0;
            }
            if (args.Length == 8 && args[0] == "translate")
            {
                IMachineTranslationServerConnection connection = manager.CreateMachineTranslationServerConnection();
                // The connection gets one default profile for the given host and port before
                // LogOn, and a non-numeric port makes int.Parse throw, which Main reports.
                connection.DefaultServerConnectionProfile = connection.AddServerConnectionProfile("mt", args[1], int.Parse(args[2]), false, ServerConnectionType.Standard);
                connection.LogOn(args[3], args[4]);
                // The server is bound to the source and target cultures, and its provider then
                // searches the text argument with default SearchSettings.
                IMachineTranslationServer server = manager.Connect(connection, new LanguagePair(new CultureInfo(args[5]), new CultureInfo(args[6])));
                SearchResults results = server.CreateMachineTranslationProvider().SearchText(new SearchSettings(), args[7]);
                foreach (SearchResult result in results)
                {
                    // Each result's target segment is printed as plain text, one line per result,
                    // so an empty result set prints nothing.
                    Console.WriteLine(result.MemoryTranslationUnit.TargetSegment.ToPlain());
                }
                return 0;
            }
            Console.Error.WriteLine("usage: TranslationMemoryExample import <TM file> <source culture> <target culture> <TMX file>");
            Console.Error.WriteLine("       TranslationMemoryExample export <TM file> <TMX file>");
            Console.Error.WriteLine("       TranslationMemoryExample translate <host> <port> <user> <password> <source culture> <target culture> <text>");
            return 2;
        }
    }
}
