/*
 * Collects a parsed resource's error text, dialog, string table, images, menus and root control.
 */
using System.Collections;
using System.Runtime.CompilerServices;

internal class CResContainer
{
	// Fields
	public string Error;
	public string DialogName;
	public Hashtable Dialog;
	public Hashtable StringTable;
	public Hashtable Images;
	public Hashtable Menus;
	public CControl DialogRoot;
}
