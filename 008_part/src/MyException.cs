/*
 * Exception subclass whose GetHResult exposes the protected HResult publicly.
 */
using System;
using System.Runtime.CompilerServices;

internal class MyException : Exception
{
	// Methods
	public int GetHResult()
	{
		return base.HResult;
	}
}
