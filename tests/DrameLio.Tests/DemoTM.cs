/*
 * Builds a throwaway file-based translation memory and the add-in settings that point at it. The
 * constructor creates the TM file in a fresh temp folder and adds twelve en-US to de-DE units in
 * one import, each with a creation user set. Settings wraps that file in a language pair, which
 * tests can change through a callback before the pair is added. Dispose deletes the folder,
 * together with the TM and anything tests saved there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DrameLio.Data;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryImpl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrameLio.Tests
{
    /// <summary>A file-based TM of a dozen units (en-US to de-DE) in a folder of its own, and settings for it.</summary>
    public sealed class DemoTM : IDisposable
    {
        public static readonly CultureInfo English = CultureInfo.GetCultureInfo("en-US");
        public static readonly CultureInfo German = CultureInfo.GetCultureInfo("de-DE");

        /// <summary>
        /// Each instance gets its own folder, so a test that stores units never sees another test's
        /// changes.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "dramelio-" + Guid.NewGuid().ToString("N"));
        public readonly string Path1;

        public DemoTM()
        {
            Directory.CreateDirectory(Folder);
            Path1 = Path.Combine(Folder, "demo.sdltm");
            // The "create" option makes the API create the file; the schema has to exist before
            // the TM can be added to it.
            API store = new API(new Dictionary<string, string> { { "file", Path1 }, { "create", "true" } });
            store.CreateSchema(null);
            PersistentObjectToken id = store.CreateTranslationMemory(null, new TranslationMemorySetup { Name = "demo", LanguageDirection = new LanguagePair(English, German) });
            List<TranslationUnit> units = new List<TranslationUnit>();
            // A flat list of source and target texts; the loop below walks it two entries at a
            // time.
            string[] pairs =
            {
                "Open the file", "Datei öffnen", "Save the file", "Datei speichern", "Save the file as", "Datei speichern unter",
                "Close the window", "Fenster schließen", "Print the document", "Dokument drucken", "Delete the selected item", "Ausgewähltes Element löschen",
                "Copy to clipboard", "In die Zwischenablage kopieren", "Paste from clipboard", "Aus der Zwischenablage einfügen",
                "Undo the last action", "Letzte Aktion rückgängig machen", "Find and replace", "Suchen und ersetzen",
                "Open recent files", "Zuletzt verwendete Dateien öffnen", "Exit the application", "Anwendung beenden"
            };
            for (int i = 0; i < pairs.Length; i += 2)
            {
                TranslationUnit unit = new TranslationUnit(Segment(English, pairs[i]), Segment(German, pairs[i + 1]));
                // Only the Paste unit is created by bob and every other unit by alice, which the
                // creation-user filters in RuleTests tell apart.
                unit.SystemFields.CreationUser = pairs[i].StartsWith("Paste") ? "bob" : "alice";
                units.Add(unit);
            }
            // All units go in with one call under the id returned above.
            store.AddTranslationUnits(null, id, units.ToArray(), new ImportSettings());
        }

        /// <summary>
        /// Builds a segment holding one plain text run in the given culture.
        /// </summary>
        private static Segment Segment(CultureInfo culture, string text)
        {
            Segment segment = new Segment(culture);
            segment.Add(text);
            return segment;
        }

        /// <summary>Settings with the TM in the en-US to de-DE pair, and an en-US to fr-FR pair with no TM.</summary>
        public AddinSetup Settings(Action<SetupLanguagePair, SetupTranslationMemory> change = null)
        {
            AddinSetup settings = new AddinSetup();
            SetupLanguagePair pair = new SetupLanguagePair(English, German);
            SetupTranslationMemory tm = new SetupTranslationMemory("demo");
            tm.Uri = Path1;
            // Concordance and Update are switched on, which the concordance and store tests use.
            tm.SetConcordanceFlag(true);
            tm.Update = true;
            pair.AddTranslationMemory(tm);
            // The callback runs before the pair is added, so its changes land in the settings
            // returned.
            if (change != null)
            {
                change(pair, tm);
            }
            settings.AddLangaugePair(pair);
            // The second pair has no TM, so a request in that direction finds nothing.
            settings.AddLangaugePair(new SetupLanguagePair(English, CultureInfo.GetCultureInfo("fr-FR")));
            return settings;
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
