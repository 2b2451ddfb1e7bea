/*
 * Dialog for entering a TM server's address, port, SSL, authentication and logon, connecting to
 * list the server's translation memories, and picking one. The Connect button logs on and fetches
 * the memories into a list whose order the list box mirrors; it keeps the server info only once
 * the listing has succeeded. OK turns the selected entry into a server-based setup TM with its
 * source and target cultures, and saves the server info for that TM's Uri under the path given to
 * the constructor. Cancel closes without setting anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Garletor.Enterprise.Providers;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Client.ServerBased;

using DrameLio.Contracts;
using DrameLio.Data;
using DrameLio.TMInternals;
using DrameLio.Tools;

namespace DrameLio.Forms
{
    /// <summary>
    /// Logs on to a TM server, lists its translation memories and gives the chosen one as a
    /// server-based TM with its languages; its server info is kept in the settings folder.
    /// </summary>
    public class AddServerTMForm : Form
    {
        /// <summary>
        /// Passed to SDLServerInfo.Save when OK is chosen.
        /// </summary>
        private string          _path;
        /// <summary>
        /// Server info of the last connection that listed memories; null before any connection and
        /// after a failed attempt.
        /// </summary>
        private SDLServerInfo   _serverInfo;
        /// <summary>
        /// Kept in the same order as the list box items, so the list box's SelectedIndex indexes
        /// it.
        /// </summary>
        private List<IServerBasedTranslationMemory> _translationMemories = new List<IServerBasedTranslationMemory>();

        private TextBox         textBoxAddress              = new TextBox();
        private NumericUpDown   numericUpDownPort           = new NumericUpDown();
        private CheckBox        checkBoxSSL                 = new CheckBox();
        private ComboBox        comboBoxAuthentication      = new ComboBox();
        private TextBox         textBoxUser                 = new TextBox();
        private TextBox         textBoxPassword             = new TextBox();
        private ListBox         listBoxTranslationMemories  = new ListBox();

        public AddServerTMForm(string path)
        {
            _path = path;

            string[] labels = { "Server:", "Port:", "Authentication:", "User:", "Password:" };
            // Labels sit 28 pixels apart and 3 pixels below their controls: label i is at y 15 +
            // 28 i, so the third one, Authentication, is at 71, beside the combo box at 68.
            for (int i = 0; i < labels.Length; i++)
            {
                Label label     = new Label();
                label.Text      = labels[i];
                label.Location  = new Point(12, 15 + i * 28);
                label.AutoSize  = true;
                Controls.Add(label);
            }
            textBoxAddress.Location         = new Point(110, 12);
            textBoxAddress.Width            = 262;
            numericUpDownPort.Location      = new Point(110, 40);
            // 65535 is the highest TCP port number.
            numericUpDownPort.Maximum       = 65535;
            checkBoxSSL.Text                = "SSL";
            checkBoxSSL.Location            = new Point(240, 40);
            comboBoxAuthentication.Location = new Point(110, 68);
            comboBoxAuthentication.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxAuthentication.Items.AddRange(Enum.GetNames(typeof(PEServerAuthentication)));
            // The items are the enum names in value order, so this index cast and the one used
            // when connecting hold only while PEServerAuthentication values run 0, 1, 2 and so on.
            comboBoxAuthentication.SelectedIndex = (int)PEServerAuthentication.Windows;
            textBoxUser.Location            = new Point(110, 96);
            textBoxUser.Width               = 262;
            textBoxPassword.Location        = new Point(110, 124);
            textBoxPassword.Width           = 262;
            textBoxPassword.UseSystemPasswordChar = true;

            Button buttonConnect    = new Button();
            buttonConnect.Text      = "Connect";
            buttonConnect.Location  = new Point(297, 152);
            buttonConnect.Click    += buttonConnect_Click;
            listBoxTranslationMemories.Location = new Point(12, 182);
            listBoxTranslationMemories.Size     = new Size(360, 100);

            Button buttonOK         = new Button();
            Button buttonCancel     = new Button();
            buttonOK.Text           = "OK";
            buttonOK.Location       = new Point(216, 292);
            buttonOK.Click         += buttonOK_Click;
            buttonCancel.Text       = "Cancel";
            buttonCancel.Location   = new Point(297, 292);
            buttonCancel.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { textBoxAddress, numericUpDownPort, checkBoxSSL, comboBoxAuthentication,
                textBoxUser, textBoxPassword, buttonConnect, listBoxTranslationMemories, buttonOK, buttonCancel });
            Text            = "Add Server Translation Memory";
            CancelButton    = buttonCancel;
            ClientSize      = new Size(384, 327);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox     = false;
            MinimizeBox     = false;
            ShowInTaskbar   = false;
            StartPosition   = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// The chosen TM, as a server-based TM of the settings; set when the form closes with OK.
        /// </summary>
        public ISetupTranslationMemory TranslationMemory { get; private set; }

        /// <summary>
        /// Source culture of the chosen TM; null unless the dialog closed with OK.
        /// </summary>
        public CultureInfo SourceLanguage { get; private set; }

        public CultureInfo TargetLanguage { get; private set; }

        /// <summary>
        /// Logs on with the entered server info and lists the server's TMs; a failed connection
        /// shows its error and lists nothing.
        /// </summary>
        private void buttonConnect_Click(object sender, EventArgs e)
        {
            SDLServerInfo serverInfo    = new SDLServerInfo();
            serverInfo.Address          = textBoxAddress.Text;
            serverInfo.Port             = (int)numericUpDownPort.Value;
            serverInfo.RequiredSSL      = checkBoxSSL.Checked;
            serverInfo.Authentication   = (PEServerAuthentication)comboBoxAuthentication.SelectedIndex;
            serverInfo.User             = textBoxUser.Text;
            serverInfo.Password         = textBoxPassword.Text;

            // Reset before trying, so that after a failed attempt neither the memories nor the
            // server info of an earlier connection remain.
            _serverInfo = null;
            _translationMemories.Clear();
            listBoxTranslationMemories.Items.Clear();
            try
            {
                Cursor = Cursors.WaitCursor;
                ServerConnection connection = GARLETORDrarovexTMAccess.LogOn(serverInfo);
                // Memories are requested under the parent of the logged-on identity.
                _translationMemories.AddRange(new TranslationProviderManager().Connect(connection).GetTranslationMemories(connection.CurrentIdentity.ParentGuid));
                connection.LogOff();
                // Set only after both logon and listing have succeeded, so OK gets the info of the
                // connection its memories came from.
                _serverInfo = serverInfo;
            }
            catch (Exception ex)
            {
                // Cleared again because AddRange may have added part of the memories before the
                // exception was thrown.
                _translationMemories.Clear();
                using (ErrorDetailsForm errorForm = new ErrorDetailsForm(ex))
                    errorForm.ShowDialog(this);
                return;
            }
            finally
            {
                // Restored on both success and failure.
                Cursor = Cursors.Default;
            }

            foreach (IServerBasedTranslationMemory translationMemory in _translationMemories)
            {
                // Each item shows the memory's name followed by its language direction in
                // parentheses.
                listBoxTranslationMemories.Items.Add(translationMemory.Name + " (" + PTools.GetLanguageDirection(
                    translationMemory.LanguageDirection.SourceCulture, translationMemory.LanguageDirection.TargetCulture) + ")");
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // With nothing selected, the dialog stays open.
            if (listBoxTranslationMemories.SelectedIndex < 0)
                return;

            IServerBasedTranslationMemory translationMemory = _translationMemories[listBoxTranslationMemories.SelectedIndex];
            // The cultures are not stored on the setup TM; they go to separate properties that are
            // read after the dialog returns.
            TranslationMemory       = new SetupTranslationMemory(translationMemory.Name);
            TranslationMemory.Type  = PETMType.ServerBased;
            TranslationMemory.Uri   = translationMemory.Uri;
            SourceLanguage          = translationMemory.LanguageDirection.SourceCulture;
            TargetLanguage          = translationMemory.LanguageDirection.TargetCulture;
            // _serverInfo cannot be null here, because list box items exist only after a
            // connection that set it.
            _serverInfo.Save(_path, translationMemory.Uri);

            // Setting DialogResult before Close makes ShowDialog return OK.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
