/*
 * Holds a Windows Forms form, a control table, assembly paths and a string.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal class ManagedDialog
{
	// Fields
	public StringCollection AssemblyPathes;
	public Form DNForm;
	public Hashtable Controls;
	public string s;
}
