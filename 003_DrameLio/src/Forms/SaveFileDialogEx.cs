/*
 * Builds a small modal dialog that asks for an export file name and for one of three export
 * choices. The name can be typed or picked with a save file browser. The caller sets Filter before
 * showing the dialog and reads FileName and ExportOptions after OK; the dialog itself neither
 * checks nor creates the file. OK stays disabled until the file name box holds at least one
 * character.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DrameLio.Data;
using DrameLio.Resources;

namespace DrameLio.Forms
{
    /// <summary>
    /// Asks for the file to export the settings to and for what to export.
    /// </summary>
    public class SaveFileDialogEx : Form
    {
        private TextBox     textBoxFileName     = new TextBox();
        private ComboBox    comboBoxExport      = new ComboBox();
        private Button      buttonOK            = new Button();

        public SaveFileDialogEx()
        {
            Label labelFile             = new Label();
            labelFile.Text              = "File:";
            labelFile.Location          = new Point(12, 15);
            labelFile.Width             = 60;
            textBoxFileName.Location    = new Point(75, 12);
            textBoxFileName.Width       = 260;
            // Runs on every text change, including the one the browse button causes, so OK tracks
            // whether the box is empty. OK starts disabled below because no change has happened
            // yet.
            textBoxFileName.TextChanged += delegate { buttonOK.Enabled = textBoxFileName.Text.Length > 0; };
            Button buttonBrowse         = new Button();
            buttonBrowse.Text           = "...";
            buttonBrowse.Location       = new Point(340, 11);
            buttonBrowse.Width          = 32;
            buttonBrowse.Click         += buttonBrowse_Click;

            Label labelExport           = new Label();
            labelExport.Text            = "Export:";
            labelExport.Location        = new Point(12, 45);
            labelExport.Width           = 60;
            comboBoxExport.Location     = new Point(75, 42);
            comboBoxExport.Width        = 297;
            comboBoxExport.DropDownStyle = ComboBoxStyle.DropDownList;
            // In the order of PEExportSaveOptions.
            comboBoxExport.Items.AddRange(new object[] { TSStringTable.STR_WRITE_ALL_LANG_PAIRS, TSStringTable.STR_WRITE_ACTIVE_LANG_PAIRS, TSStringTable.STR_WRITE_TOTAL_SETTINGS });
            // Selects the first choice so ExportOptions does not start at index -1. The drop-down
            // list style stops the user from typing a value of their own.
            comboBoxExport.SelectedIndex = 0;

            Button buttonCancel         = new Button();
            buttonOK.Text               = "OK";
            buttonOK.Location           = new Point(216, 80);
            buttonOK.DialogResult       = DialogResult.OK;
            buttonOK.Enabled            = false;
            buttonCancel.Text           = "Cancel";
            buttonCancel.Location       = new Point(297, 80);
            buttonCancel.DialogResult   = DialogResult.Cancel;

            Controls.AddRange(new Control[] { labelFile, textBoxFileName, buttonBrowse, labelExport, comboBoxExport, buttonOK, buttonCancel });
            Text            = TSStringTable.STR_EXPORT_SETTINGS;
            AcceptButton    = buttonOK;
            CancelButton    = buttonCancel;
            ClientSize      = new Size(384, 115);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox     = false;
            MinimizeBox     = false;
            ShowInTaskbar   = false;
            StartPosition   = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// The filter of the file browser, as for a SaveFileDialog.
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Returns the box text as it stands, typed or browsed.
        /// </summary>
        public string FileName
        {
            get { return textBoxFileName.Text; }
        }

        /// <summary>
        /// Casts the selected index straight to the enum, so it depends on the items being in the
        /// enum's order. Index 1, for example, yields the member whose value is 1.
        /// </summary>
        public PEExportSaveOptions ExportOptions
        {
            get { return (PEExportSaveOptions)comboBoxExport.SelectedIndex; }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg      = new SaveFileDialog();
            dlg.Title               = TSStringTable.STR_EXPORT_SETTINGS;
            dlg.Filter              = Filter;
            // Makes the file dialog restore the current directory when it closes. A cancelled
            // browse leaves the box unchanged.
            dlg.RestoreDirectory    = true;
            if (dlg.ShowDialog(this) == DialogResult.OK)
                textBoxFileName.Text = dlg.FileName;
        }
    }
}
