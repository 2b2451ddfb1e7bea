/*
 * Each test writes the shared temporary file and then walks it with a parser. The parser reads
 * language columns from a tab-separated header, where 1033 yields en-US and 1031 yields de-DE, and
 * then moves through the entries with MoveFirst and MoveNext. Dispose deletes the file after each
 * test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TMFramework.Parser;
using Xunit;

namespace TMFramework.Tests
{
    public class ParserTests : IDisposable
    {
        private readonly string path = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void CsvParserReadsKeysEscapesAndPadsShortLines()
        {
            // In the file the first entry holds a backslash followed by t, which must become a
            // tab, and a doubled backslash, which must become one. K2 gives only one value and
            // must be padded with an empty string.
            File.WriteAllText(path, "ID\t1033\t1031\nK1\tOpen\\tfile\tDatei\\\\öffnen\nK2\tSave\n", Encoding.UTF8);

            CSVSourceFileParser parser = new CSVSourceFileParser(path);

            Assert.Equal(new[] { "en-US", "de-DE" }, parser.Languages.Select(c => c.Name));
            // StringCount counts the two data lines and leaves out the header.
            Assert.Equal(2, parser.StringCount);
            parser.MoveFirst();
            Assert.Equal("K1", parser.Current.Key);
            Assert.Equal(new[] { "Open\tfile", "Datei\\öffnen" }, parser.Current.Strings);
            Assert.True(parser.MoveNext());
            Assert.Equal(new[] { "Save", "" }, parser.Current.Strings);
            Assert.False(parser.MoveNext());
        }

        [Fact]
        public void CsvParserKeepsALastFieldEndingInAnEscapeAndReadsAnEmptyLine()
        {
            // The second field of K1 ends with a backslash and n right before the newline, which
            // must become a newline character rather than be dropped. The blank line that follows
            // must still be read as an entry.
            File.WriteAllText(path, "ID\t1033\t1031\nK1\tOpen\tDatei\\n\n\nK3\tSave\n", Encoding.UTF8);

            CSVSourceFileParser parser = new CSVSourceFileParser(path);

            parser.MoveFirst();
            Assert.Equal(new[] { "Open", "Datei\n" }, parser.Current.Strings);
            Assert.True(parser.MoveNext());
            // The blank line gives an entry with one empty string per language.
            Assert.Equal(new[] { "", "" }, parser.Current.Strings);
            Assert.True(parser.MoveNext());
            Assert.Equal("K3", parser.Current.Key);
        }

        [Fact]
        public void GloParserDecodesEachColumnWithItsCodePageAndKeepsTheCategory()
        {
            Encoding cyrillic = Encoding.GetEncoding(1251);
            using (FileStream file = File.Create(path))
            {
                // The header's third field must yield ru-RU, and that column is written below in
                // code page 1251, while the other fields are ASCII.
                byte[] header = Encoding.ASCII.GetBytes("CATEGORY\t1033\t25 1\r\n");
                file.Write(header, 0, header.Length);
                foreach (string[] line in new[] { new[] { "Menu", "File", "Файл" }, new[] { "Dialog", "Cancel", "Отмена" } })
                {
                    // Each line is the category, the English text and the Cyrillic bytes, ended by
                    // CR LF.
                    byte[] bytes = Encoding.ASCII.GetBytes(line[0] + "\t" + line[1] + "\t").Concat(cyrillic.GetBytes(line[2])).Concat(new byte[] { 13, 10 }).ToArray();
                    file.Write(bytes, 0, bytes.Length);
                }
            }

            GLOSourceFileParser parser = new GLOSourceFileParser(path);

            Assert.Equal(new[] { "en-US", "ru-RU" }, parser.Languages.Select(c => c.Name));
            parser.MoveFirst();
            // The first column is kept as the entry's Category and is not counted among the
            // Strings.
            Assert.Equal("Menu", parser.Current.Category);
            Assert.Equal(new[] { "File", "Файл" }, parser.Current.Strings);
            Assert.True(parser.MoveNext());
            Assert.Equal("Dialog", parser.Current.Category);
            Assert.Equal(new[] { "Cancel", "Отмена" }, parser.Current.Strings);
            Assert.False(parser.MoveNext());
        }
    }
}
