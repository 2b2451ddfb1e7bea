/*
 * Builds a fixed-size modal dialog that lists the language direction of every language pair in the
 * settings to import, and offers one check box for the global options. After OK, the caller reads
 * GetSaveOptions to learn which parts to import. The form keeps no reference to the setup it was
 * given.
 */
using System.Drawing;
using System.Windows.Forms;

using DrameLio.Contracts;
using DrameLio.Data;

namespace DrameLio.Forms
{
    /// <summary>
    /// Shows the language pairs of a settings file to import and asks whether its global options
    /// are taken too.
    /// </summary>
    public class ImportSettingsForm : Form
    {
        private ListBox     listBoxLanguagePairs    = new ListBox();
        private CheckBox    checkBoxOptions         = new CheckBox();

        public ImportSettingsForm(IAddinSetup importSetup)
        {
            Label label         = new Label();
            label.Text          = "Language pairs in the file:";
            label.Location      = new Point(12, 12);
            label.AutoSize      = true;
            listBoxLanguagePairs.Location   = new Point(12, 34);
            listBoxLanguagePairs.Size       = new Size(360, 100);
            // Each entry is the text GetLanguageDirection returns for the pair at that index. With
            // no pairs the list stays empty, and the dialog still works.
            for (int i = 0; i < importSetup.GetLanguagePairCount(); i++)
                listBoxLanguagePairs.Items.Add(importSetup.GetLanguagePair(i).GetLanguageDirection());
            checkBoxOptions.Text        = "Import the global options too";
            checkBoxOptions.Location    = new Point(12, 142);
            checkBoxOptions.Width       = 360;

            Button buttonOK         = new Button();
            Button buttonCancel     = new Button();
            buttonOK.Text           = "OK";
            buttonOK.Location       = new Point(216, 172);
            // DialogResult on the buttons closes the modal dialog with that result, with no click
            // handler. AcceptButton and CancelButton below also map Enter and Esc to them.
            buttonOK.DialogResult   = DialogResult.OK;
            buttonCancel.Text       = "Cancel";
            buttonCancel.Location   = new Point(297, 172);
            buttonCancel.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { label, listBoxLanguagePairs, checkBoxOptions, buttonOK, buttonCancel });
            Text            = "Import Settings";
            AcceptButton    = buttonOK;
            CancelButton    = buttonCancel;
            ClientSize      = new Size(384, 207);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox     = false;
            MinimizeBox     = false;
            ShowInTaskbar   = false;
            StartPosition   = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// The parts to import, as PESettingSaveType bits: the language pairs, and the options
        /// when chosen.
        /// </summary>
        public int GetSaveOptions()
        {
            // The language pairs bit is always set, and the options bit is ORed in only when the
            // box is checked. The result is either LanguagePairs alone or LanguagePairs | Options.
            int saveOptions = (int)PESettingSaveType.LanguagePairs;
            if (checkBoxOptions.Checked)
                saveOptions |= (int)PESettingSaveType.Options;
            return saveOptions;
        }
    }
}
