/*
 * Runs each job of the add-in against a server-based TM reached over loopback, first through a
 * translation session of the host and last through the add-in's setup dialog. ServerTM is shared
 * by all tests of the class. It creates the TM container from a tab-separated unit file, reads the
 * TM's id for use as its Uri, and starts the server on a free port. Each test instance writes
 * settings for that TM into the data folder beside the test assembly before starting a host there,
 * and the tests compare the host's log lines. The dialog test drives its forms with a timer that
 * applies a list of steps to whichever form is on top.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using DrameLio.Data;
using DrameLio.Forms;
using Garletor.LanguagePlatform.TranslationMemoryImpl;
using Pass.AddIn.Core;
using PassHost;
using PlatformServer;
using Xunit;

namespace DrameLio.Tests
{
    /// <summary>
    /// The server stand-in on a free port of 127.0.0.1, its instance named by that address, with the
    /// user "admin" and the server TM "Demo" (en-US to de-DE) of a dozen units.
    /// </summary>
    public sealed class ServerTM : IDisposable
    {
        /// <summary>
        /// A fresh folder for the users file, the unit file and the TM data; Dispose deletes it.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "dramelio-server-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        public readonly string Uri;
        private readonly PlatformHost _host;

        public ServerTM()
        {
            Directory.CreateDirectory(Folder);
            string users = Path.Combine(Folder, "users.txt");
            // One user line; admin and secret are the name and password that Settings and the
            // dialog test log in with.
            File.WriteAllLines(users, new[] { "admin secret view add edit delete" });
            string units = Path.Combine(Folder, "units.txt");
            // Each line holds source and target separated by a tab, the same twelve units as in
            // DemoTM.
            File.WriteAllLines(units, new[]
            {
                "Open the file\tDatei öffnen", "Save the file\tDatei speichern", "Save the file as\tDatei speichern unter",
                "Close the window\tFenster schließen", "Print the document\tDokument drucken", "Delete the selected item\tAusgewähltes Element löschen",
                "Copy to clipboard\tIn die Zwischenablage kopieren", "Paste from clipboard\tAus der Zwischenablage einfügen",
                "Undo the last action\tLetzte Aktion rückgängig machen", "Find and replace\tSuchen und ersetzen",
                "Open recent files\tZuletzt verwendete Dateien öffnen", "Exit the application\tAnwendung beenden"
            });
            string data = Path.Combine(Folder, "data");
            // The server program's create-tm command builds container Main, holding TM Demo, in
            // the data folder.
            PlatformServer.Program.Main(new[] { "create-tm", data, "Main", "Demo", "en-US", "de-DE", units });
            API store = new API(new Dictionary<string, string> { { "file", Path.Combine(data, "containers", "Main", "Demo.tm") } });
            // The guid of the TM's resource id becomes its Uri, which keys both the settings and
            // the saved server info.
            Uri = store.GetTranslationMemories(null, false)[0].ResourceId.Guid.ToString();

            // Port 0 lets the system choose a free port; the listener is closed again so that the
            // server can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _host = new PlatformHost(Port, users, data, "127.0.0.1", null);
            _host.Start();
        }

        /// <summary>Settings with the server TM in the en-US to de-DE pair; its server info goes to the data folder.</summary>
        public AddinSetup Settings(string dataFolder)
        {
            SDLServerInfo serverInfo = new SDLServerInfo { Address = "127.0.0.1", Port = Port, Authentication = PEServerAuthentication.GARLETOR, User = "admin", Password = "secret" };
            // The server info, password included, is stored in the data folder under the TM's Uri,
            // and Load reads it back by that key.
            serverInfo.Save(dataFolder, Uri);
            AddinSetup settings = new AddinSetup();
            SetupLanguagePair pair = new SetupLanguagePair(DemoTM.English, DemoTM.German);
            // Update is set on the server TM, and the store test writes through it.
            SetupTranslationMemory tm = new SetupTranslationMemory("Demo") { Type = PETMType.ServerBased, Uri = Uri, Update = true };
            tm.SetConcordanceFlag(true);
            pair.AddTranslationMemory(tm);
            settings.AddLangaugePair(pair);
            return settings;
        }

        public void Dispose()
        {
            _host.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>Each job on a server-based TM as the host reaches it, and the TM added through the setup dialog.</summary>
    public class ServerTMTests : IClassFixture<ServerTM>, IDisposable
    {
        /// <summary>
        /// Every result line ends with this origin text.
        /// </summary>
        private const string Origin = "(Drarovex Studio: Demo)";
        private readonly ServerTM _server;
        /// <summary>
        /// All tests share this folder beside the test assembly, and the host is started from its
        /// parent, so each constructor rewrites the files in it.
        /// </summary>
        private readonly string _data = Path.Combine(Path.GetDirectoryName(typeof(ServerTMTests).Assembly.Location), "data");
        private readonly Host _host;
        private TranslationSession _session;

        public ServerTMTests(ServerTM server)
        {
            _server = server;
            Directory.CreateDirectory(_data);
            // Old server info is removed before Settings saves fresh info for the current server's
            // port.
            File.Delete(Path.Combine(_data, SDLServerInfo.FileName));
            // The settings go under the file name of the global add-in setup.
            _server.Settings(_data).Save(Path.Combine(_data, GlobalAddinSetup.FileName));
            _host = new Host(Path.GetDirectoryName(_data), new HostApplicationTools());
            _host.Start();
        }

        public void Dispose()
        {
            _host.Bridge.Call("PAIFN_Exit");
            _host.Bridge.Call("PAIFN_SwitchAddIn", uint.MaxValue);
        }

        private TranslationSession Session
        {
            // Created on first use, so in the dialog test the session starts only after the dialog
            // has saved its settings.
            get { return _session ?? (_session = new TranslationSession(_host, "DrameLio", 1033, 1031)); }
        }

        private List<string> Translate(TranslationType type, string text)
        {
            TranslationSession session = Session;
            // The log is cleared before the request and returned as it is, so a result stays valid
            // only until the next call.
            _host.Tools.Log.Clear();
            session.Translate(type, text, 50, 2);
            return _host.Tools.Log;
        }

        [Fact]
        public void FuzzyMatchAndPretranslationComeFromTheServerTM()
        {
            // The fuzzy scores are 83 and 62, as with the file-based TM, now tagged with the
            // server origin.
            Assert.Equal(new[] { "translation 1: 83% \"Save the file\" = \"Datei speichern\" " + Origin,
                "translation 1: 62% \"Save the file as\" = \"Datei speichern unter\" " + Origin }, Translate(TranslationType.FuzzyMatch, "Save the flie"));
            Assert.Equal(new[] { "translation: 100% \"Save the file\" = \"Datei speichern\" " + Origin }, Translate(TranslationType.PreTranslate, "Save the file"));
        }

        [Fact]
        public void ConcordanceFindsTheServerUnitsHoldingTheWord()
        {
            Assert.Equal(new[] { "translation 1: 100% \"Copy to clipboard\" = \"In die Zwischenablage kopieren\" " + Origin,
                "translation 1: 100% \"Paste from clipboard\" = \"Aus der Zwischenablage einfügen\" " + Origin }, Translate(TranslationType.Concordance, "clipboard"));
        }

        [Fact]
        public void AStoredTranslationGoesToTheServerTM()
        {
            // StoreTranslation returns 0 here; the stored unit is then found as a 100%
            // pretranslation, tags included.
            Assert.Equal(0, Session.StoreTranslation("Rename the <b>folder</b>", "<b>Ordner</b> umbenennen"));
            Assert.Equal(new[] { "translation: 100% \"Rename the <b>folder</b>\" = \"<b>Ordner</b> umbenennen\" " + Origin },
                Translate(TranslationType.PreTranslate, "Rename the <b>folder</b>"));
        }

        /// <summary>The controls of the form itself, in the order it adds them.</summary>
        private static List<T> Own<T>(Form form)
        {
            // OfType keeps the order of the form's own Controls collection and skips controls
            // nested in containers, which is what the indexes used in the dialog steps rely on.
            return form.Controls.OfType<T>().ToList();
        }

        private static bool Click(Form form, string text)
        {
            // BeginInvoke defers the click until the timer tick returns, since a click can open a
            // modal form that would otherwise block inside the tick. Returning true lets the call
            // end a step.
            form.BeginInvoke((MethodInvoker)Own<Button>(form).First(button => button.Text == text).PerformClick);
            return true;
        }

        [Fact]
        public void TheSetupDialogAddsTheChosenServerTMAfterAWrongPasswordAddedNothing()
        {
            // An empty setup and no server info mean that the TM and password found afterwards can
            // only have come from the dialog.
            new AddinSetup().Save(Path.Combine(_data, GlobalAddinSetup.FileName));
            File.Delete(Path.Combine(_data, SDLServerInfo.FileName));
            string[] pairs = null;
            // Each step waits until its form is on top, and the list-count checks hold a step back
            // until the previous connect has finished.
            Func<Form, bool>[] steps =
            {
                form => form is TMSetupForm && Post(form, ((ToolStripMenuItem)((ToolStripDropDownButton)((ToolStrip)form.Controls.Find("toolStripTMSetup", true)[0]).Items[0]).DropDownItems[1]).PerformClick),
                form => form is AddServerTMForm && Post(form, delegate
                {
                    // The text boxes in order are [0] address, [1] user and [2] password; the port
                    // and authentication mode are set first.
                    Own<NumericUpDown>(form)[0].Value = _server.Port;
                    Own<ComboBox>(form)[0].SelectedIndex = (int)PEServerAuthentication.GARLETOR;
                    Own<TextBox>(form)[1].Text = "admin";
                    Own<TextBox>(form)[2].Text = "wrong";
                    Own<TextBox>(form)[0].Text = "127.0.0.1";
                    // The wrong password makes the connect fail and shows an error form.
                    Click(form, "Connect");
                }),
                form => form is ErrorDetailsForm && Click(form, "OK"),
                form => form is AddServerTMForm && Own<ListBox>(form)[0].Items.Count == 0 && Post(form, delegate
                {
                    // Only the password changes; a successful connect lists the single TM on the
                    // server.
                    Own<TextBox>(form)[2].Text = "secret";
                    Click(form, "Connect");
                }),
                form => form is AddServerTMForm && Own<ListBox>(form)[0].Items.Count == 1 && Post(form, delegate
                {
                    Own<ListBox>(form)[0].SelectedIndex = 0;
                    Click(form, "OK");
                }),
                form => form is TMSetupForm && Post(form, delegate
                {
                    // The tree is read before OK closes the form; the new TM sits in the single
                    // en-US->de-DE pair.
                    pairs = ((TreeView)form.Controls.Find("treeViewLangPair", true)[0]).Nodes.Cast<TreeNode>().Select(node => node.Text).ToArray();
                    ((Button)form.Controls.Find("buttonSetupTMOK", true)[0]).PerformClick();
                })
            };
            RunSetup(steps);

            Assert.Equal(new[] { "en-US->de-DE" }, pairs);
            AddinSetup saved = new AddinSetup();
            saved.Load(Path.Combine(_data, GlobalAddinSetup.FileName));
            Assert.Equal(new[] { "Demo", _server.Uri, "ServerBased" }, new[] { saved.GetTranslationMemory(0).Name, saved.GetTranslationMemory(0).Uri, saved.GetTranslationMemory(0).Type.ToString() });
            // The password typed in the dialog was saved under the TM's Uri.
            Assert.Equal("secret", SDLServerInfo.Load(_data, _server.Uri).Password);
            // A new session reads the saved settings and reaches the added TM.
            Assert.Equal(new[] { "translation: 100% \"Find and replace\" = \"Suchen und ersetzen\" " + Origin }, Translate(TranslationType.PreTranslate, "Find and replace"));
        }

        /// <summary>
        /// Works like Click but runs any action after the current tick; returning true lets it end
        /// a step.
        /// </summary>
        private static bool Post(Form form, System.Action action)
        {
            form.BeginInvoke(action);
            return true;
        }

        /// <summary>Opens the setup dialog as the host does; a timer runs each step on the form on top once it returns true.</summary>
        private void RunSetup(params Func<Form, bool>[] steps)
        {
            // next indexes the step to try, and it moves on only when that step returns true.
            int next = 0;
            DateTime deadline = DateTime.Now.AddSeconds(30);
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // The last open form is taken as the one on top.
                Form top = Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;
                if (top != null && next < steps.Length && steps[next](top))
                    next++;
                else if (top != null && DateTime.Now > deadline)
                    top.DialogResult = DialogResult.Abort;
            };
            timer.Start();
            _host.Find("PAIFN_Setup", "DrameLio");
            // The setup call shows the dialog modally and returns only when it closes, while the
            // timer drives it. If no step matches within 30 seconds, the top form is closed with
            // Abort and the count check below fails.
            Assert.Equal(0, _host.Bridge.Call("PAIFN_Setup", IntPtr.Zero));
            timer.Stop();
            // Every step must have run.
            Assert.Equal(steps.Length, next);
        }
    }
}
