/*
 * Holds an attribute's text form and a 1/0 flag that marks an original string.
 */
using System.Runtime.CompilerServices;

internal class CControlPropertyValue
{
	public CControlPropertyValue(string s, int isnativestring)
	{
		this.TextData = s;
		this.IsNativeString = isnativestring;
	}


	// Fields
	public string TextData;
	public int IsNativeString;
}
