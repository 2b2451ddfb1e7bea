/*
 * Wraps one string in a reference object whose Value field callers can change.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;

internal class NameHolder
{
    public string Value;
    public NameHolder(string value) {
        this.Value = value;
    }
}
