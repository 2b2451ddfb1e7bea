using System.Windows.Forms;

namespace DrameLio.Forms
{
    /// <summary>
    /// Shown when no node of the setup tree is selected, or one without its own sub form.
    /// </summary>
    public class DefaultSubForm : BaseSubForm
    {
        public DefaultSubForm()
        {
            Label label     = new Label();
            label.Text      = "Add a translation memory with the Add TM button; its language pair is taken from it.";
            label.Width     = 400;
            label.Height    = 40;
            AddRow(null, label);
        }
    }
}
