/*
 * Exercises the Excel string parser through a started PassHost host. The fixture writes a workbook
 * and an options file naming its columns. The tests then list tokens, generate a translated copy,
 * drive the options dialog and check the column-letter and number helpers. Each test instance gets
 * its own temp directory, which is removed on dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ClosedXML.Excel;
using PassHost;
using Xunit;

namespace DnExcelParser.Tests
{
    public class ExcelParserTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "excel-" + Guid.NewGuid().ToString("N"));
        private readonly string _file;
        private readonly Host _host;

        public ExcelParserTests()
        {
            Directory.CreateDirectory(_dir);
            _file = Path.Combine(_dir, "strings.xlsx");
            using (XLWorkbook workbook = new XLWorkbook())
            {
                IXLWorksheet sheet = workbook.AddWorksheet("Strings");
                sheet.Cell("A1").Value = "ID";
                // Rows land from sheet row 2 down. The blank third row (sheet row 4) must yield no
                // token, and "abc" lands in D3 so it raises the invalid-number warning. "\\n" is a
                // literal backslash followed by n.
                string[,] rows = { { "IDS_OPEN", "Open\\nfile", "menu", "20" }, { "IDS_SAVE", "Save", "", "abc" }, { "", "", "", "" }, { "IDS_QUIT", "Quit", "exit", "" } };
                for (int r = 0; r < rows.GetLength(0); r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        sheet.Cell(r + 2, c + 1).Value = rows[r, c];
                    }
                }
                workbook.SaveAs(_file);
            }
            // The options file sits beside the workbook with ".options" appended. StartAtRow=2
            // skips the header, TransCol=E is where generate writes translations, and empty
            // entries leave those columns unused.
            File.WriteAllLines(_file + ".options", new[] { "[source]", "SheetName=Strings", "StartAtRow=2", "IdCol=A", "GroupCol=", "SrcCol=B",
                "CommentCol=C", "MaxLenCol=D", "MaxWidthCol=", "MaxHeightCol=", "FontAliasCol=", "PropCol=", "[target]", "TransCol=E" });
            _host = new Host(Path.GetDirectoryName(typeof(ExcelParserTests).Assembly.Location), new HostApplicationTools());
            _host.Start();
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void ListsOneTokenPerRowAndGeneratesTheTranslationColumn()
        {
            Assert.Equal(0, Parsing.Parse(_host, new List<string> { "list", _file }));
            // Log lines are matched exactly, so any change to the token output format breaks these
            // checks; columns with no value report 0.
            Assert.Contains("  token IDS_OPEN: \"Open\\nfile\" comment=menu maxlen=20 maxwidth=0 maxheight=0", _host.Tools.Log);
            Assert.Contains("log atlogWarning: 'abc' in cell D3 is not a valid number.", _host.Tools.Log);
            Assert.Contains("  token IDS_SAVE: \"Save\" comment= maxlen=0 maxwidth=0 maxheight=0", _host.Tools.Log);
            Assert.Contains(_host.Tools.Log, line => line.StartsWith("  token IDS_QUIT:"));
            // Three tokens rather than four shows the empty row is skipped.
            Assert.Equal(3, _host.Tools.Log.FindAll(line => line.StartsWith("  token")).Count);

            string translations = Path.Combine(_dir, "de.txt");
            File.WriteAllLines(translations, new[] { "IDS_OPEN=Datei\\nöffnen", "IDS_QUIT=Beenden" });
            string target = Path.Combine(_dir, "de.xlsx");
            Assert.Equal(0, Parsing.Parse(_host, new List<string> { "generate", _file, "--target", target, "--translations", translations }));
            using (XLWorkbook workbook = new XLWorkbook(target))
            {
                IXLWorksheet sheet = workbook.Worksheet("Strings");
                Assert.Equal("Datei\\nöffnen", sheet.Cell("E2").GetString());
                // IDS_SAVE has no translation line, so its source text is expected in E3, while B2
                // keeps the escaped source unchanged.
                Assert.Equal("Save", sheet.Cell("E3").GetString());
                Assert.Equal("Beenden", sheet.Cell("E5").GetString());
                Assert.Equal("Open\\nfile", sheet.Cell("B2").GetString());
            }
        }

        [Fact]
        public void OptionsDialogStoresTheTranslationColumnOfTheTarget()
        {
            // Parsing.Options blocks while its dialog is open, so a WinForms timer ticking on that
            // message loop finds the dialog, sets TransCol and clicks OK; stopping the timer first
            // keeps it from acting again.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is TargetListOptionsDialog)
                    {
                        timer.Stop();
                        form.Controls["TransCol"].Text = "G";
                        ((Button)form.Controls["IDOK"]).PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
            Assert.Equal(0, Parsing.Options(_host, new List<string> { "options", _file, "target" }));
            Assert.Contains("TransCol=G", File.ReadAllLines(_file + ".options"));
        }
    }

    public class ToolsTests
    {
        [Fact]
        public void ColumnLettersAreBase26FromOne()
        {
            // Letters count in base 26 from A=1 with case ignored: AB is 1*26+2 = 28, and a
            // non-letter gives 0.
            Assert.Equal(1, Tools.ConvertExcelColumnToInt("a"));
            Assert.Equal(26, Tools.ConvertExcelColumnToInt("Z"));
            Assert.Equal(28, Tools.ConvertExcelColumnToInt("AB"));
            Assert.Equal(0, Tools.ConvertExcelColumnToInt("1"));
            // An empty column passes when the second argument is true, and XFD is accepted as a
            // column.
            Assert.True(Tools.IsValidExcelColumn("", true));
            Assert.True(Tools.IsValidExcelColumn("XFD", false));
        }

        [Fact]
        public void NumbersAndLineBreaks()
        {
            Assert.Equal(0, Tools.ConvertToInt("", "A1"));
            Assert.Equal(42, Tools.ConvertToInt("42", "A1"));
            // MapLineBreaks turns the two-character escape into a newline, and UnmapLineBreaks
            // turns it back.
            Assert.Equal("a\nb", Tools.MapLineBreaks("a\\nb"));
            Assert.Equal("a\\nb", Tools.UnmapLineBreaks("a\nb", 1));
        }
    }
}
