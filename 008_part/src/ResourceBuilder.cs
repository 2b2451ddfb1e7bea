/*
 * Owns a name-keyed table of ResourceBundle objects and a ResourceEncoder created with this
 * builder, and forwards string, name and bundle calls to that encoder. EncodeResource hands the
 * bundle to the encoder, returns its c result and keeps its h result for GetResultCode.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using System.Runtime.InteropServices;

internal class ResourceBuilder : IDisposable
{
	private int resultCode;

	public Hashtable resourceTable;

	public ResourceEncoder encoder;

	public ResourceBuilder()
	{
		resourceTable = new Hashtable();
		encoder = new ResourceEncoder(this);
	}

	private void Cleanup()
	{
		this.CloseEncoder();
	}

	public void CloseEncoder()
	{
		ResourceEncoder current = encoder;
		if (current != null)
		{
			current.j();
		}
		// Once the reference is cleared, every encoder-backed method fails, so this must come
		// last.
		encoder = null;
	}

	/// <summary>
	/// A name already present has its bundle replaced.
	/// </summary>
	public void AddResource(string m, ResourceBundle n)
	{
		resourceTable[m] = n;
	}

	public uint GetNameIndex(string x)
	{
		return encoder.b(x, 1);
	}

	public uint EncodeStrings(StringCollection s)
	{
		return encoder.a(s);
	}

	public uint EncodeNamedStrings(string x, StringCollection ab)
	{
		return 0;
	}

	public unsafe uint EncodeNamedStringsUnsafe(string x, StringCollection ab, byte** ac)
	{
		return 0;
	}

	public uint EncodeResource(ResourceBundle bundle)
	{
		encoder.u = bundle;
		uint num = encoder.c();
		resultCode = encoder.h();
		return num;
	}

	public Exception GetNameError(string x)
	{
		return encoder.a(x, 0);
	}

	public Exception GetLastError()
	{
		return encoder.e();
	}

	public int GetResultCode()
	{
		return resultCode;
	}

	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool x)
	{
		if (x)
		{
			this.Cleanup();
		}
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
