/*
 * These tests build an index from a fixed twelve-entry glossary, save it to a fresh temporary
 * folder and load it into a new wrapper. The matching, concordance and terminology queries return
 * positions in the glossary list, which Texts turns back into strings. Dispose deletes the folder
 * whether or not a test created it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMBusinessLogic;
using Xunit;

namespace TMBusinessLogic.Tests
{
    public class TMIndexWrapperTests : IDisposable
    {
        private static readonly List<string> Glossary = new List<string>
        {
            "Open the file", "Save the file", "Save the file as", "Close the window",
            "Print the document", "Delete the selected item", "Copy to clipboard",
            "Paste from clipboard", "Undo the last action", "Find and replace",
            "Open recent files", "Exit the application"
        };

        private readonly string folder = Path.Combine(Path.GetTempPath(), "tmindex-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// The wrapper that builds the index is disposed before loading, so the returned wrapper
        /// answers only from the saved files. The caller must dispose it.
        /// </summary>
        private TMIndexWrapper BuildSaveAndLoad()
        {
            Directory.CreateDirectory(folder);
            using (TMIndexWrapper built = new TMIndexWrapper())
            {
                built.Build(Glossary);
                built.Save(folder);
            }
            TMIndexWrapper loaded = new TMIndexWrapper();
            loaded.Load(folder);
            return loaded;
        }

        /// <summary>
        /// A position is an index into Glossary as it was passed to Build. For example, 1 maps to
        /// "Save the file".
        /// </summary>
        private static List<string> Texts(List<int> positions)
        {
            return positions.ConvertAll(i => Glossary[i]);
        }

        [Fact]
        public void SavedIndexIsFilesInTheFolderAndAnswersAsBuilt()
        {
            Directory.CreateDirectory(folder);
            using (TMIndexWrapper built = new TMIndexWrapper())
            {
                built.Build(Glossary);
                built.Save(folder);
                // The query drops the last letter, and the expected list comes from the built
                // index, so the check compares the loaded index with the built one rather than
                // with fixed positions.
                List<int> expected = built.GetMatchingResult("Save the fil");
                using (TMIndexWrapper loaded = new TMIndexWrapper())
                {
                    loaded.Load(folder);
                    Assert.Equal(expected, loaded.GetMatchingResult("Save the fil"));
                }
            }
            // The save is expected to leave these five files in the folder.
            foreach (string name in new[] { "CIndex.bin", "CTGStruct.bin", "DocLength.bin", "NumTGram.bin", "Weights.bin" })
                Assert.True(File.Exists(Path.Combine(folder, name)), name);
        }

        [Fact]
        public void FuzzyMatchPutsTheMostSimilarFirst()
        {
            using (TMIndexWrapper index = BuildSaveAndLoad())
            {
                // Both words carry a typo, yet the exact entry must rank first and its longer
                // variant "Save the file as" second, while an unrelated entry must not appear at
                // all.
                List<string> matches = Texts(index.GetMatchingResult("Sabe the flie"));
                Assert.Equal("Save the file", matches[0]);
                Assert.Equal("Save the file as", matches[1]);
                Assert.DoesNotContain("Copy to clipboard", matches);
            }
        }

        [Fact]
        public void ConcordanceFindsTheSegmentsHoldingTheWord()
        {
            using (TMIndexWrapper index = BuildSaveAndLoad())
            {
                List<string> found = Texts(index.GetConcordanceResult("clipboard"));
                // The result order is not asserted, so the list is sorted before the comparison.
                found.Sort();
                Assert.Equal(new[] { "Copy to clipboard", "Paste from clipboard" }, found);
                // A prefix of the word finds nothing, so concordance matches whole words only.
                Assert.Empty(index.GetConcordanceResult("clip"));
            }
        }

        [Fact]
        public void TerminologyFindsTheEntriesContainedInTheText()
        {
            using (TMIndexWrapper index = BuildSaveAndLoad())
            {
                // The terms are found even though the text writes "save" in lower case and puts a
                // comma right after "file".
                List<string> terms = Texts(index.GetTerminologyResult("Please save the file, then close the window."));
                terms.Sort();
                Assert.Equal(new[] { "Close the window", "Save the file" }, terms);
            }
        }

        [Fact]
        public void QueryWithoutIndexFails()
        {
            using (TMIndexWrapper index = new TMIndexWrapper())
            {
                // Assert.Throws demands exactly the type Exception, not a subclass, and the
                // message must match as well.
                Exception e = Assert.Throws<Exception>(() => index.GetMatchingResult("file"));
                Assert.Equal("Matching Error", e.Message);
            }
        }
    }
}
