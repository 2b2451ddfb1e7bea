/*
 * Associates a Windows Forms control with an integer protection type and an integer parent
 * reference.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal class PslControl
{
	// Methods
	public PslControl(Control control, int ptype, int parent)
	{
		this.Protect = ptype;
		this.ControlData = control;
		this.Parent = parent;
	}


	// Fields
	public int Protect;
	public int Parent;
	public Control ControlData;
}
