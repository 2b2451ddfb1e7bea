/*
 * Tests the add-in's setup dialog the way the host opens it, through the bridge's setup entry
 * point. The constructor writes the demo TM's settings into the bridge's data folder and starts a
 * host. RunSetup then calls the setup entry point while a timer feeds scripted steps to whichever
 * form is on top. Steps are built from small helpers that find controls by name or text and post
 * clicks with BeginInvoke. After the dialog closes, each test reloads the settings file with
 * AddinSetup to check what was written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrameLio.Data;
using DrameLio.Forms;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryImpl;
using Pass.AddIn.Core;
using PassHost;
using Xunit;

namespace DrameLio.Tests
{
    /// <summary>
    /// The setup dialog as the host opens it, driven by a timer on the dialog's thread: each step
    /// runs on the form on top once it returns true; a click that opens a dialog is posted, so
    /// the timer goes on inside that dialog.
    /// </summary>
    public class SetupDialogTests : IDisposable
    {
        private readonly DemoTM _tm = new DemoTM();
        private readonly string _bridge = Path.GetDirectoryName(typeof(SetupDialogTests).Assembly.Location);
        /// <summary>
        /// Kept so tests can reload the saved settings, or compare its raw text, after the dialog
        /// closes.
        /// </summary>
        private readonly string _settings;
        private readonly Host _host;

        public SetupDialogTests()
        {
            // CreateDirectory does nothing if the folder already exists, so repeated test runs can
            // share it.
            Directory.CreateDirectory(Path.Combine(_bridge, "data"));
            _settings = Path.Combine(_bridge, "data", GlobalAddinSetup.FileName);
            _tm.Settings().Save(_settings);
            _host = new Host(_bridge, new HostApplicationTools());
            _host.Start();
        }

        public void Dispose()
        {
            _host.Bridge.Call("PAIFN_Exit");
            // Passing uint.MaxValue leaves no add-in selected, so the next test's host starts from
            // a clean selection.
            _host.Bridge.Call("PAIFN_SwitchAddIn", uint.MaxValue);
            _tm.Dispose();
        }

        /// <summary>
        /// Steps run strictly in order, and the index moves on only when the current step returns
        /// true. A step that is waiting for a dialog to appear therefore returns false and is tried
        /// again on the next 100 ms tick. The timer is a Windows Forms timer, so its ticks run on
        /// this thread while the dialog's message loop runs inside the setup call.
        /// </summary>
        private void RunSetup(params Func<Form, bool>[] steps)
        {
            int next = 0;
            bool timedOut = false;
            // One 30-second deadline covers the whole run, not each step.
            DateTime deadline = DateTime.Now.AddSeconds(30);
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // The last entry in Application.OpenForms is taken as the form on top, which is
                // the most recently opened modal dialog.
                Form top = Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;
                if (top != null && next < steps.Length && steps[next](top))
                    next++;
                // A step that never comes true, or a dialog no step expects, would stay open: it
                // is closed instead.
                else if (top != null && DateTime.Now > deadline)
                {
                    timedOut = true;
                    // Setting DialogResult on a modal form closes it, which lets the setup call
                    // return so the asserts below can report the failure.
                    top.DialogResult = DialogResult.Abort;
                }
            };
            timer.Start();
            _host.Find("PAIFN_Setup", "DrameLio");
            Assert.Equal(0, _host.Bridge.Call("PAIFN_Setup", IntPtr.Zero));
            timer.Stop();
            // Fails if the deadline had to close a form, or if any step never ran.
            Assert.False(timedOut);
            Assert.Equal(steps.Length, next);
        }

        /// <summary>
        /// Walks depth first in pre-order. For Form &gt; Panel &gt; Button it yields Panel, then
        /// Button, and then the form's next child.
        /// </summary>
        private static IEnumerable<Control> All(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        private static T Named<T>(Form form, string name) where T : Control
        {
            // Searches all descendants and takes the first match. It throws if no control has that
            // name.
            return (T)form.Controls.Find(name, true)[0];
        }

        private static TreeView Tree(Form form)
        {
            return Named<TreeView>(form, "treeViewLangPair");
        }

        /// <summary>Selects a node and returns the controls of the sub form it shows.</summary>
        private static List<T> Select<T>(Form form, TreeNode node)
        {
            // Selecting a node swaps the sub form shown in Panel2. The list follows control order,
            // so the tests' indices [0] and [1] depend on that layout.
            Tree(form).SelectedNode = node;
            return All(Named<SplitContainer>(form, "splitTMSetup").Panel2).OfType<T>().ToList();
        }

        /// <summary>Clicks a button, by its text, of the dialog on top once it has one.</summary>
        private static Func<Form, bool> Answer(string text)
        {
            return box =>
            {
                Button button = All(box).OfType<Button>().FirstOrDefault(candidate => candidate.Text == text);
                // The setup form is skipped so that its own button with the same text is not
                // clicked before the expected message box has opened.
                return button != null && !(box is TMSetupForm) && Post(box, button.PerformClick);
            };
        }

        /// <summary>Types a path into the file dialog and opens it.</summary>
        private static Func<Form, bool> OpenFile(string path)
        {
            return dialog =>
            {
                // The editable DropDown combo box is the file name field, unlike DropDownList
                // combo boxes, which cannot be typed into.
                ComboBox name = All(dialog).OfType<ComboBox>().FirstOrDefault(box => box.DropDownStyle == ComboBoxStyle.DropDown);
                Button open = All(dialog).OfType<Button>().FirstOrDefault(button => button.Text == "Open");
                // Typing and clicking happen in one posted delegate, so the name is set before
                // Open reads it.
                return name != null && open != null && Post(dialog, delegate { name.Text = path; open.PerformClick(); });
            };
        }

        private static Func<Form, bool> ToolBar(int item)
        {
            // In these tests, item 2 opens a save dialog for export and item 1 opens a file dialog
            // for import.
            return form => form is TMSetupForm && Post(form, Named<ToolStrip>(form, "toolStripTMSetup").Items[item].PerformClick);
        }

        private static bool Post(Form form, System.Action action)
        {
            // BeginInvoke queues the action and returns at once. The tick therefore ends before
            // any modal dialog the click opens starts its own loop, and later ticks see that
            // dialog on top.
            form.BeginInvoke(action);
            return true;
        }

        /// <summary>Adds a file TM through the tool bar's menu and the file dialog.</summary>
        private static Func<Form, bool>[] AddFileTM(string path)
        {
            // Two steps: the first item of the tool strip's first drop-down, then the file dialog
            // that item opens.
            return new Func<Form, bool>[]
            {
                form => form is TMSetupForm && Post(form, ((ToolStripDropDownButton)Named<ToolStrip>(form, "toolStripTMSetup").Items[0]).DropDownItems[0].PerformClick),
                OpenFile(path)
            };
        }

        private string NewTM(string name, string target)
        {
            // Creates a TM file with English source and the given target culture in the demo TM's
            // folder, ready for the dialog to add.
            string path = Path.Combine(_tm.Folder, name + ".sdltm");
            API store = new API(new Dictionary<string, string> { { "file", path }, { "create", "true" } });
            store.CreateSchema(null);
            store.CreateTranslationMemory(null, new TranslationMemorySetup { Name = name, LanguageDirection = new LanguagePair(DemoTM.English, CultureInfo.GetCultureInfo(target)) });
            return path;
        }

        [Fact]
        public void EditsSavedOnOKAreUsedByTheNextRequest()
        {
            TranslationSession session = new TranslationSession(_host, "DrameLio", 1033, 1031);
            // The request made before setup shows that the edits reach a session that is already
            // open.
            session.Translate(TranslationType.FuzzyMatch, "Save the flie", 50, 5);
            RunSetup(form =>
            {
                // Edits the first TM under the first pair: its penalty, the pair's hit limit and
                // its missing-formatting penalty. The asserts at the end show which box holds
                // which value.
                TreeNode tmNode = Tree(form).Nodes[0].Nodes[0];
                Select<NumericUpDown>(form, tmNode)[0].Value = 10;
                Select<NumericUpDown>(form, tmNode.Nodes[0])[1].Value = 1;
                Select<NumericUpDown>(form, tmNode.Nodes[1])[0].Value = 3;
                return Post(form, Named<Button>(form, "buttonSetupTMOK").PerformClick);
            });
            // Clears the log so that only the request after setup is compared.
            _host.Tools.Log.Clear();
            session.Translate(TranslationType.FuzzyMatch, "Save the flie", 50, 5);
            // The same request scored 83% with no edits in TranslationJobTests. The TM penalty of
            // 10 gives 83 − 10 = 73%, and the hit limit of 1 leaves a single line.
            Assert.Equal(new[] { "translation 2: 73% \"Save the file\" = \"Datei speichern\" (Drarovex Studio: demo)" }, _host.Tools.Log);

            AddinSetup saved = new AddinSetup();
            saved.Load(_settings);
            Assert.Equal(new[] { 10, 1, 3 }, new[] { saved.GetTranslationMemory(0).Penalty, saved.GetLanguagePair(0).Search.TranslationMaximumHits, saved.GetLanguagePair(0).Penalties.MissingFormatting });
        }

        [Fact]
        public void AFileTMGoesToThePairOfItsLanguagesAndTheSameFileIsRefused()
        {
            // One new TM has the same target as an existing pair and one has a target that no pair
            // uses yet.
            string second = NewTM("second", "de-DE");
            string italian = NewTM("italian", "it-IT");
            string[] pairs = null;
            List<Func<Form, bool>> steps = new List<Func<Form, bool>>();
            steps.AddRange(AddFileTM(second));
            steps.AddRange(AddFileTM(italian));
            // Path1 is already in the settings, so this third add is the duplicate.
            steps.AddRange(AddFileTM(_tm.Path1));
            // The duplicate is refused with a message under the add-in's caption.
            steps.Add(box => box.Text == "Drarovex Studio translation memories" && Answer("OK")(box));
            steps.Add(form => form is TMSetupForm && Post(form, delegate
            {
                // The pair names are read just before OK, while the tree still exists.
                pairs = Tree(form).Nodes.Cast<TreeNode>().Select(node => node.Text).ToArray();
                Named<Button>(form, "buttonSetupTMOK").PerformClick();
            }));
            RunSetup(steps.ToArray());

            // An it-IT pair was created for the Italian TM, and the pairs come out sorted.
            Assert.Equal(new[] { "en-US->de-DE", "en-US->fr-FR", "en-US->it-IT" }, pairs);
            AddinSetup saved = new AddinSetup();
            saved.Load(_settings);
            // The new de-DE TM is added after the existing one in that pair.
            Assert.Equal(new[] { _tm.Path1, second }, new[] { saved.GetLanguagePair(0).GetTranslationMemory(0).Uri, saved.GetLanguagePair(0).GetTranslationMemory(1).Uri });
            Assert.Equal(italian, saved.GetLanguagePair("en-US->it-IT").GetTranslationMemory(0).Uri);
            // Three in total: Path1 plus the two new files, so the refused duplicate added
            // nothing.
            Assert.Equal(3, saved.GetTranslationMemoryCount());
        }

        [Fact]
        public void ARemovedPairComesBackFromAnExportAndCancelAsksOnlyAfterAChange()
        {
            string export = Path.Combine(_tm.Folder, "pairs.deft");
            // The raw text is kept so that a cancel without changes can be checked to have left
            // the file byte for byte unchanged.
            string settingsBefore = File.ReadAllText(_settings);
            // Exports the pairs, deletes the second pair, re-imports the export, then cancels once
            // the tree has two nodes again.
            RunSetup(
                ToolBar(2),
                form => form is SaveFileDialogEx && Post(form, delegate
                {
                    // The first text box in the save dialog is taken as its file name field.
                    All(form).OfType<TextBox>().First().Text = export;
                    ((SaveFileDialogEx)form).AcceptButton.PerformClick();
                }),
                form => form is TMSetupForm && Post(form, delegate
                {
                    // The delete menu item is private, so it is reached by reflection after the
                    // second pair's node is selected. The following Answer("Yes") confirms the
                    // deletion.
                    Tree(form).SelectedNode = Tree(form).Nodes[1];
                    ((ToolStripMenuItem)typeof(TMSetupForm).GetField("toolStripMenuItemDelete", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
                }),
                Answer("Yes"),
                form => form is TMSetupForm && Tree(form).Nodes.Count == 1 && ToolBar(1)(form),
                OpenFile(export),
                form => form is ImportSettingsForm && Post(form, ((ImportSettingsForm)form).AcceptButton.PerformClick),
                form => form is TMSetupForm && Tree(form).Nodes.Count == 2 && Post(form, Named<Button>(form, "buttonSetupTMCancel").PerformClick));
            // The pair came back as it was exported, so nothing changed and Cancel asked nothing.
            Assert.Equal(settingsBefore, File.ReadAllText(_settings));

            RunSetup(
                form => Post(form, delegate
                {
                    // Unchecking the pair is a change, so Cancel asks, and answering "Yes" saves
                    // it. The loaded pair below is therefore inactive.
                    Tree(form).Nodes[1].Checked = false;
                    Named<Button>(form, "buttonSetupTMCancel").PerformClick();
                }),
                Answer("Yes"));
            AddinSetup saved = new AddinSetup();
            saved.Load(_settings);
            Assert.False(saved.GetLanguagePair(1).Active);
        }
    }
}
