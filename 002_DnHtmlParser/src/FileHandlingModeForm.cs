/*
 * Lays out three labelled rows and two buttons at fixed coordinates, fills them from a
 * FileHandlingItem, and on OK writes them back through SetFileSpecs and the handling's
 * storage-string reader. Cancel closes through its own DialogResult, while OK has none, so
 * IDOK_Click sets the result after writing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DnHtmlParser
{
    /// <summary>
    /// Edits one entry of the file handling: its file specs (wildcards separated by ';'), its mode
    /// and, for Embed, the resource type ("#233" for a numbered type). The entry changes only
    /// with OK.
    /// </summary>
    public class FileHandlingModeForm : Form
    {
        private readonly FileHandlingItem _Item;
        private readonly TextBox FileSpecs = new TextBox { Name = "FileSpecs" };
        private readonly ComboBox Mode = new ComboBox { Name = "Mode" };
        private readonly TextBox ResType = new TextBox { Name = "ResType" };

        public FileHandlingModeForm(FileHandlingItem item)
        {
            _Item = item;
            Text = "File Handling";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(330, 135);

            // The list's order is the order of FileHandlingMode.
            Mode.DropDownStyle = ComboBoxStyle.DropDownList;
            Mode.Items.AddRange(new object[] { "Embed", "Copy", "Copy new", "Skip" });
            // The handler is attached before SelectedIndex is set at the end of the constructor,
            // so that assignment also sets the initial enabled state of the resource type box.
            Mode.SelectedIndexChanged += delegate { ResType.Enabled = Mode.SelectedIndex == (int)FileHandlingMode.Embed; };
            AddRow(0, "&Files:", FileSpecs);
            AddRow(1, "&Handling:", Mode);
            AddRow(2, "&Resource type:", ResType);

            Button ok = new Button { Name = "IDOK", Text = "OK", Location = new Point(164, 100), Size = new Size(75, 23) };
            Button cancel = new Button { Name = "IDCANCEL", Text = "Cancel", Location = new Point(245, 100), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            ok.Click += IDOK_Click;
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;

            FileSpecs.Text = item.FilesSpecsAsString();
            // An int name gets a leading '#' so that it reads back as a numbered type; any other
            // name is shown as its string.
            ResType.Text = (item.Handling.ResType.Name is int) ? "#" + item.Handling.ResType.Name : item.Handling.ResType.Name.ToString();
            Mode.SelectedIndex = (int)item.Handling.Mode;
        }

        private void AddRow(int row, string label, Control control)
        {
            // Rows are 28 pixels apart and each label sits 3 pixels below its control's top, so
            // row 2 has its label at y=71 and its control at y=68.
            Controls.Add(new Label { Text = label, AutoSize = true, Location = new Point(12, 15 + row * 28) });
            control.Location = new Point(110, 12 + row * 28);
            control.Width = 210;
            Controls.Add(control);
        }

        private void IDOK_Click(object sender, EventArgs e)
        {
            // The mode index and resource text are joined as "index:type", for example "0:#233"
            // for Embed with type 233.
            _Item.SetFileSpecs(FileSpecs.Text);
            // Read as stored, so that "#233" becomes the numbered type.
            _Item.Handling.ReadStorageString(Mode.SelectedIndex + ":" + ResType.Text);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
