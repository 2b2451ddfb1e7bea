/*
 * Wraps the text of a single string-table entry.
 */
using System.Runtime.CompilerServices;

internal class CStringTableEntry
{
	public CStringTableEntry(string text)
	{
		this.Text = text;
	}


	// Fields
	public string Text;
}
