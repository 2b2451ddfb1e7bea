/*
 * Exception carrying a given code in HResult, otherwise zero.
 */
using System;

internal class ResourceException : Exception
{
	public ResourceException(uint d)
	{
		HResult = (int)d;
	}

	public ResourceException()
	{
		HResult = 0;
	}
}
