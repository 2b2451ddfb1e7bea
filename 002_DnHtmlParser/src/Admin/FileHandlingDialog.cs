/*
 * Wraps a FileHandlingControl in a fixed-size modal dialog with an OK and Cancel strip at the
 * bottom. Clicking OK has the control write its list back through GetData before ShowDialog
 * returns OK, while Cancel returns without that call.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DnHtmlParser.Admin
{
    /// <summary>
    /// Shows the FileHandlingControl for the options of a help project; the options take the
    /// control's list only with OK.
    /// </summary>
    public class FileHandlingDialog : Form
    {
        public FileHandlingDialog(FileHandlingOptions options)
        {
            FileHandlingControl control = new FileHandlingControl(options);
            Text = "File Handling Options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            // The extra 35 pixels are the height of the button strip docked below the control.
            ClientSize = new Size(control.Width, control.Height + 35);

            Button ok = new Button { Name = "IDOK", Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Name = "IDCANCEL", Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += delegate { control.GetData(); };
            // With right-to-left flow the first button added sits rightmost, so Cancel ends up to
            // the right of OK.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            // The Fill control is added before the bottom strip, so docking gives the strip its 35
            // pixels first and the control fills what remains.
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
