/*
 * Exception whose error code is its HResult, zero by default.
 */
using System.Runtime;

internal class ResourceCodeException : ResourceException
{
	public int GetErrorCode()
	{
		return HResult;
	}
	public ResourceCodeException()
	{
	}
}
