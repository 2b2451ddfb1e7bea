/*
 * Runs the HTML and help-project parser through Parsing.Parse and Parsing.Options the way a
 * command line would, using a host whose Tools.Log collects every resource and token line. The
 * constructor builds a fresh temp folder for each test. It holds one standalone page and a help
 * project whose [FILES] list, links, language file, glossary and plain files cover each kind of
 * file handling. Dispose removes the folder. Each test lists first ("list"), then generates
 * ("generate") or edits options, and checks the log and the files written. HelpProjectRulesTests
 * checks the file-handling list parser and the project path mapping directly, without a host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DnHtmlParser.Admin;
using DnHtmlParser.Help;
using PassHost;
using Xunit;

namespace DnHtmlParser.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder and host, and
    /// Dispose deletes the folder afterwards.
    /// </summary>
    public class HtmlParserTests : IDisposable
    {
        /// <summary>
        /// Expected log lines use the platform separator, because the project names the second page
        /// as html\page2.htm and the log shows it as a native relative path.
        /// </summary>
        private static readonly string Sep = Path.DirectorySeparatorChar.ToString();
        /// <summary>
        /// A unique folder per instance keeps tests from seeing each other's files; the "N" format
        /// gives the GUID as 32 hex digits without hyphens.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "html-" + Guid.NewGuid().ToString("N"));
        private readonly string _project;
        private readonly Host _host;

        public HtmlParserTests()
        {
            // The html subfolder must exist before the second page is written into it.
            Directory.CreateDirectory(Path.Combine(_dir, "html"));
            // The page mixes text that should become tokens (the title, the paragraph runs split
            // by the inline b element, the img alt text) with content that should not (the script
            // body and the comment).
            File.WriteAllText(Path.Combine(_dir, "x.htm"),
                "<html><head><title>Start</title><script>var s = 'code';</script></head>\n<body><!-- note -->\n<p>Open the <b>File</b> menu.</p><img src=\"logo.png\" alt=\"Logo\"></body></html>\n");

            _project = Path.Combine(_dir, "help.hhp");
            // The first quoted field of the WINDOWS entry is the caption that becomes the
            // Window.main.Caption token, and every other field is compared verbatim after
            // generation. The [FILES] list names one page through a backslash path and ends with a
            // plain text file.
            File.WriteAllLines(_project, new[] { "[OPTIONS]", "Title=Sample Help", "", "[WINDOWS]",
                "main=\"Help Window\",\"toc.hhc\",,\"index.htm\",\"index.htm\",,,,,0x63520,,0x387e,[10,20,800,600],,,,,,,0",
                "", "[FILES]", "index.htm", "html\\page2.htm", "strings.lng", "terms.glo", "notes.txt" });
            // index.htm links to page2 with a fragment and references logo.png, style.css and
            // code.js, none of which are listed in [FILES].
            File.WriteAllText(Path.Combine(_dir, "index.htm"),
                "<html><body><p>First page.</p><a href=\"html/page2.htm#top\">Next</a><img src=\"logo.png\"><link href=\"style.css\"><script src=\"code.js\"></script></body></html>");
            // The back link to index.htm checks that a page reached twice is still listed once.
            File.WriteAllText(Path.Combine(_dir, "html", "page2.htm"), "<html><body><p>Second page.</p><a href=\"../index.htm\">Back</a></body></html>");
            // The comment line and the empty value add no tokens, which the count of 10 in the
            // second test depends on.
            File.WriteAllLines(Path.Combine(_dir, "strings.lng"), new[] { "[Toolbar]", "Contents=Contents", "; comment", "Empty=", "[Search]", "Button=Search" });
            File.WriteAllText(Path.Combine(_dir, "terms.glo"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<glossary><glossentry><term>Topic</term><definition>A page.</definition></glossentry></glossary>\n");
            // Each plain file holds its own name, so a copy in the target can be recognised by its
            // content; this is why logo.png is 8 bytes long, as its log line says.
            foreach (string file in new[] { "notes.txt", "logo.png", "style.css", "code.js" })
            {
                File.WriteAllText(Path.Combine(_dir, file), file);
            }

            // The host is pointed at the folder of the test assembly; its Tools.Log gathers the
            // lines the tests compare.
            _host = new Host(Path.GetDirectoryName(typeof(HtmlParserTests).Assembly.Location), new HostApplicationTools());
            _host.Start();
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Writes number=text or key=text lines to one fixed de.txt and returns its path; a second
        /// call in the same test overwrites the first file.
        /// </summary>
        private string Translations(params string[] lines)
        {
            string file = Path.Combine(_dir, "de.txt");
            File.WriteAllLines(file, lines);
            return file;
        }

        [Fact]
        public void ListsTheTextsOfAPageAndGeneratesTheTranslatedCopy()
        {
            string page = Path.Combine(_dir, "x.htm");
            // Listing logs one resource line, then one token per text run in document order, and
            // each token line ends with a space after the closing quote. The script text and the
            // comment get no tokens.
            Assert.Equal(0, Parsing.Parse(_host, new List<string> { "list", page }));
            Assert.Equal(new[] { "resource HTML x.htm", "  token 1: \"Start\" ", "  token 2: \"Open the\" ", "  token 3: \"File\" ", "  token 4: \"menu.\" ", "  token 5: \"Logo\" " },
                _host.Tools.Log.ToArray());

            // The de folder does not exist yet, so generation has to create it.
            string target = Path.Combine(_dir, "de", "x.htm");
            // Tokens 1 and 3 have no translation and keep their source text; tokens 2, 4 and 5 are
            // replaced.
            Assert.Equal(0, Parsing.Parse(_host, new List<string> { "generate", page, "--target", target, "--translations", Translations("2=Öffnen Sie das", "4=Menü <Datei>.", "5=Firmenlogo") }));
            string html = File.ReadAllText(target);
            // The translation for token 4 contains angle brackets, which come out escaped as &lt;
            // and &gt; rather than as markup. The untouched b element around File stays between
            // the replaced runs.
            Assert.Contains("<p>Öffnen Sie das <b>File</b> Menü &lt;Datei&gt;.</p><img src=\"logo.png\" alt=\"Firmenlogo\">", html);
            // The untranslated title and the script block are written back unchanged.
            Assert.Contains("<title>Start</title><script>var s = 'code';</script>", html);
        }

        [Fact]
        public void ListsEveryFileOfAHelpProjectOnceAndGeneratesTheProject()
        {
            // The hhp itself is the first resource. index.htm is reached through [FILES], the
            // window fields and the back link, yet appears once. notes.txt, style.css and code.js
            // produce no resource line.
            Assert.Equal(0, Parsing.Parse(_host, new List<string> { "list", _project }));
            Assert.Equal(new[] { "resource Data help.hhp", "resource HTML index.htm", "resource HTML html" + Sep + "page2.htm", "resource Data strings.lng",
                "resource Data terms.glo", "resource #233 logo.png (8 bytes)" }, _host.Tools.Log.FindAll(line => line.StartsWith("resource")).ToArray());
            Assert.Contains("  token Window.main.Caption: \"Help Window\" ", _host.Tools.Log);
            Assert.Contains("  token Toolbar.Contents: \"Contents\" ", _host.Tools.Log);
            Assert.Contains("  token Search.Button: \"Search\" ", _host.Tools.Log);
            Assert.Contains("  token 1.Definition: \"A page.\" ", _host.Tools.Log);
            // Ten tokens in all: Title and the window caption from the project, two per page, two
            // from the language file, and term plus definition from the glossary.
            Assert.Equal(10, _host.Tools.Log.FindAll(line => line.StartsWith("  token")).Count);

            // Without --target the output goes to a folder named target beside the project, which
            // the lines below read from.
            Assert.Equal(0, Parsing.Parse(_host, new List<string> { "generate", _project, "--translations",
                Translations("Options.Title=Beispielhilfe", "Window.main.Caption=Hilfefenster", "Toolbar.Contents=Inhalt", "1.Term=Thema") }));
            string target = Path.Combine(_dir, "target");
            string[] hhp = File.ReadAllLines(Path.Combine(target, "help.hhp"));
            Assert.Contains("Title=Beispielhilfe", hhp);
            // Only the caption changes; every other field of the window line is written back
            // exactly.
            Assert.Contains("main=\"Hilfefenster\",\"toc.hhc\",,\"index.htm\",\"index.htm\",,,,,0x63520,,0x387e,[10,20,800,600],,,,,,,0", hhp);
            Assert.Contains("Contents=Inhalt", File.ReadAllLines(Path.Combine(target, "strings.lng")));
            Assert.Contains("<term>Thema</term>", File.ReadAllText(Path.Combine(target, "terms.glo")));
            // The backslash path from [FILES] becomes a real subfolder in the target.
            Assert.True(File.Exists(Path.Combine(target, "html", "page2.htm")));
            // logo.png arrives as a copy, still holding its own name as content.
            Assert.Equal("logo.png", File.ReadAllText(Path.Combine(target, "logo.png")));
        }

        [Fact]
        public void NonHtmlFilesAreCopiedKeptOrSkippedAsTheFileHandlingSays()
        {
            // The options file sits beside the project under the project file name plus .options.
            // Its FileHandling value separates entries with a literal backslash-n sequence, not
            // real line breaks.
            File.WriteAllLines(_project + ".options", new[] { "[source]", "FileHandling=*.css=2\\n*.js=3\\n" });
            string target = Path.Combine(_dir, "target");
            // The target is created beforehand with an edited style.css, to show that the *.css
            // entry leaves an existing target file alone.
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(target, "style.css"), "edited");

            Assert.Equal(0, Parsing.Parse(_host, new List<string> { "generate", _project }));
            // Files that no entry names, here the text file and the image, are copied.
            Assert.Equal("notes.txt", File.ReadAllText(Path.Combine(target, "notes.txt")));
            Assert.Equal("logo.png", File.ReadAllText(Path.Combine(target, "logo.png")));
            Assert.Equal("edited", File.ReadAllText(Path.Combine(target, "style.css")));
            // The *.js entry writes nothing to the target.
            Assert.False(File.Exists(Path.Combine(target, "code.js")));
            // With this options file present, logo.png is not logged as a #233 resource, as it was
            // in the previous test.
            Assert.DoesNotContain(_host.Tools.Log, line => line.StartsWith("resource #233"));
        }

        [Fact]
        public void OptionsDialogStoresTheFileHandlingOfAHelpProject()
        {
            bool edited = false;
            // A Windows Forms timer ticks on the UI thread inside the modal loop of the dialog
            // that Parsing.Options opens. That is what lets the test drive the dialog while the
            // call below is blocked.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // The mode form opened by the double click is checked first, so a tick that finds
                // both forms open answers the inner dialog.
                foreach (Form form in Application.OpenForms)
                {
                    if (form is FileHandlingModeForm)
                    {
                        // Stopping first keeps later ticks from acting while the forms close.
                        // SelectedIndex is set from the enum value, which assumes the combo box
                        // items follow the enum order.
                        timer.Stop();
                        ((ComboBox)form.Controls["Mode"]).SelectedIndex = (int)FileHandlingMode.Copy;
                        ((Button)form.Controls["IDOK"]).PerformClick();
                        return;
                    }
                }
                foreach (Form form in Application.OpenForms)
                {
                    // The edited flag makes sure the first entry is opened only once.
                    if (form is FileHandlingDialog && !edited)
                    {
                        // The first entry is edited through its own dialog (a double click), then OK.
                        edited = true;
                        Form dialog = form;
                        // BeginInvoke lets this tick return before the double click opens the
                        // modal mode form. The timer keeps ticking inside that form's loop and
                        // closes it, after which this delegate continues with the OK click.
                        dialog.BeginInvoke((MethodInvoker)delegate
                        {
                            ListView list = (ListView)dialog.Controls.Find("listFiles", true)[0];
                            list.Items[0].Selected = true;
                            // OnDoubleClick is protected, so reflection calls it to raise the
                            // list's DoubleClick event without a real mouse.
                            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
                            ((Button)dialog.Controls.Find("IDOK", true)[0]).PerformClick();
                        });
                        return;
                    }
                }
            };
            timer.Start();
            // Options blocks until the dialog closes; "source" names the section, which matches
            // the [source] section that the check below reads back.
            Assert.Equal(0, Parsing.Options(_host, new List<string> { "options", _project, "source" }));
            // The first default entry groups the image extensions; after Copy is chosen it is
            // stored with mode 1, again ending in a literal backslash-n.
            Assert.Contains("FileHandling=*.png;*.jpg;*.jpeg;*.gif=1\\n", File.ReadAllLines(_project + ".options"));

            // A page has no file handling: no dialog, nothing stored.
            Assert.Equal(1, Parsing.Options(_host, new List<string> { "options", Path.Combine(_dir, "x.htm"), "source" }));
        }
    }

    /// <summary>
    /// Checks the file-handling parser and the path mapping on plain objects, with no host and no
    /// files.
    /// </summary>
    public class HelpProjectRulesTests
    {
        [Fact]
        public void FileHandlingTakesTheFirstMatchingEntryAndEmbedsGlossaries()
        {
            // A line without = and a line with a non-numeric mode are both dropped, so only two
            // entries survive.
            FileHandlingOptions options = new FileHandlingOptions("*.png;*.gif=0:#233\n*.*=3\nbad\n*.js=x\n");
            Assert.Equal(2, options.Count);
            // The storage string rebuilds the kept entries in input order, each ending with a
            // newline.
            Assert.Equal("*.png;*.gif=0:#233\n*.*=3\n", options.GetStorageString());
            Assert.Equal(233, options.GetFileHandling("a.gif").ResType.Name);
            // The first entry matches case-insensitively, so A.PNG takes it before *.* is reached.
            Assert.Equal(FileHandlingMode.Skip, options.GetFileHandling("A.PNG").Mode);
            // Although *.* is the first entry to match words.glo, the glossary file comes back as
            // Embed.
            Assert.Equal(FileHandlingMode.Embed, options.GetFileHandling("words.glo").Mode);
            // The parameterless constructor gives Copy for a .css file.
            Assert.Equal(FileHandlingMode.Copy, new FileHandlingOptions().GetFileHandling("a.css").Mode);
        }

        [Fact]
        public void ProjectPathsWithBackslashesResolveAndAbsoluteOnesGoToTheTargetRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "proj");
            HHPPathHelper helper = new HHPPathHelper(Path.Combine(root, "help.hhp"), Path.Combine(root, "de", "help.hhp"));
            // Backslash project paths are resolved against the folder of the source project.
            Assert.Equal(Path.Combine(root, "html", "a.htm"), helper.GetSourceFilePath("html\\a.htm"));
            Assert.Equal(Path.Combine(root, "de", "html", "a.htm"), helper.GetTargetFilePath("html\\a.htm"));
            // An absolute path keeps only its file name and lands in the target root.
            Assert.Equal(Path.Combine(root, "de", "logo.gif"), helper.GetTargetFilePath("C:\\images\\logo.gif"));
            // With no target project there is no target path.
            Assert.Null(new HHPPathHelper(Path.Combine(root, "help.hhp"), null).GetTargetFilePath("a.htm"));
        }
    }
}
