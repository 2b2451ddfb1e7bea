using System.Drawing;
using System.Windows.Forms;

namespace DrameLio.Forms
{
    /// <summary>
    /// A sub form of the setup dialog, docked on the right for the selected tree node. SetData
    /// shows the settings object the node holds; GetData writes the edits back into it.
    /// </summary>
    public class BaseSubForm : UserControl
    {
        private int _NextTop = 12;

        /// <returns>false when the object is not the kind the sub form edits</returns>
        public virtual bool SetData(object obj)
        {
            return false;
        }

        /// <returns>false when nothing was written back</returns>
        public virtual bool GetData()
        {
            return false;
        }

        /// <summary>
        /// Places a control below the ones added before, with its label on the left; without a
        /// label the control starts at the left margin.
        /// </summary>
        protected T AddRow<T>(string text, T control) where T : Control
        {
            int left = 12;
            if (text != null)
            {
                Label label     = new Label();
                label.Text      = text;
                label.AutoSize  = true;
                label.Location  = new Point(left, _NextTop + 3);
                Controls.Add(label);
                left            = 220;
            }
            control.Location = new Point(left, _NextTop);
            Controls.Add(control);
            _NextTop += control.Height + 6;
            return control;
        }

        protected static NumericUpDown NewNumber(int maximum)
        {
            NumericUpDown number = new NumericUpDown();
            number.Maximum  = maximum;
            number.Width    = 70;
            return number;
        }

        protected static CheckBox NewCheckBox(string text)
        {
            CheckBox checkBox   = new CheckBox();
            checkBox.Text       = text;
            checkBox.Width      = 300;
            return checkBox;
        }
    }
}
