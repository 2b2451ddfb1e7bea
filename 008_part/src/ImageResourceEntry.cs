/*
 * Turns byte arrays, image-list streamers and objects whose type names end in .Icon, .Cursor or
 * .Bitmap into stored bytes plus a kind code, and rebuilds objects of a given type from those
 * bytes. Both directions use an in-memory .resx round trip. ResXResourceWriter writes a single
 * MyData entry, RewriteResx replaces its opening data tag with BuildDataHeader's output, and
 * ResXResourceReader reads the entry back. The relabelled tag decides whether the reader returns
 * raw bytes or an object of the named type.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;

internal class ImageResourceEntry : IDisposable
{
	/// <summary>
	/// Plain forces the byte-array tag, Versioned keeps the type's qualified name but swaps in
	/// another Version field, and Unqualified writes the full assembly-qualified name.
	/// </summary>
	private enum ResxFormat
	{
		Plain = 2,

		Versioned = 1,

		Unqualified = 0
	}

	private byte[] data;

	public readonly MemoryStream buffer;

	/// <summary>
	/// Set by Assign as follows: 0 for a byte array, 1 for an image-list streamer, 2 and 3 for type
	/// names ending .Icon and .Cursor, 4, 5, 7, 8 or 9 after the bitmap format check, and 10
	/// otherwise, including null.
	/// </summary>
	public uint kind;

	public int flags;

	/// <summary>
	/// A byte-array object or the Plain format gets the fixed byte-array tag. Otherwise the tag
	/// names h's type and declares base64 byte-array content, which makes the reader rebuild that
	/// type from the bytes.
	/// </summary>
	private string BuildDataHeader(object h, ImageResourceEntry.ResxFormat j)
	{
		if (!h.GetType().ToString().EndsWith("System.Byte[]") && j != ImageResourceEntry.ResxFormat.Plain)
		{
			string header = "        <data name=\"MyData\" type=\"";
			string qualifiedTypeName = h.GetType().AssemblyQualifiedName;
			string versionPart = qualifiedTypeName.GetType().AssemblyQualifiedName;
			if (j == ImageResourceEntry.ResxFormat.Versioned)
			{
				// Example: for 'T, A, Version=X, Culture=C, PublicKeyToken=K' the tag gets 'T, A',
				// then a comma and the Version field cut from versionPart, which is the string
				// type's own qualified name, then ', Culture=C, PublicKeyToken=K'. A name without
				// a Version field leaves the type attribute empty.
				int versionIndex = versionPart.IndexOf(", Version=");
				versionPart = versionPart.Substring(versionIndex + 1);
				int versionEnd = versionPart.IndexOf(',');
				versionPart = versionPart.Substring(0, versionEnd);
				versionIndex = qualifiedTypeName.IndexOf(", Version=");
				if (versionIndex > 0)
				{
					header = string.Concat(new string[]
					{
						header,
						qualifiedTypeName.Substring(0, versionIndex),
						", ",
						versionPart
					});
					qualifiedTypeName = qualifiedTypeName.Substring(versionIndex + 1);
					int restStart = qualifiedTypeName.IndexOf(',');
					header += qualifiedTypeName.Substring(restStart);
				}
			}
			else
			{
				header += qualifiedTypeName;
			}
			return header + "\" mimetype=\"application/x-microsoft.net.object.bytearray.base64\">";
		}
		return "        <data name=\"MyData\" type=\"System.Byte[], mscorlib\">";
	}

	/// <summary>
	/// Copies every line unchanged except a line that contains the MyData tag after at least one
	/// leading character, which is replaced. The writer is flushed but not closed, so the caller
	/// can rewind and read its stream.
	/// </summary>
	private void RewriteResx(StreamReader h, StreamWriter j, object k, ImageResourceEntry.ResxFormat l)
	{
		string line = h.ReadLine();
		if (line != null)
		{
			do
			{
				if (line.IndexOf("<data name=\"MyData\"") > 0)
				{
					line = this.BuildDataHeader(k, l);
				}
				j.WriteLine(line);
				line = h.ReadLine();
			}
			while (line != null);
		}
		j.Flush();
	}

	/// <summary>
	/// h only supplies the target type. Null data gives null, and a byte-array h gets the data
	/// array itself. Any other type goes through the round trip with the Unqualified tag.
	/// </summary>
	public object ConvertToResx(object h)
	{
		object result;
		string typeName = h.GetType().ToString();
		if (this.data == null)
		{
			result = null;
		}
		else if (typeName.EndsWith("System.Byte[]"))
		{
			result = this.data;
		}
		else
		{
			MemoryStream resxStream = new MemoryStream();
			MemoryStream rewrittenStream = new MemoryStream();
			ResXResourceWriter resXResourceWriter = new ResXResourceWriter(resxStream);
			resXResourceWriter.AddResource("MyData", this.data);
			resXResourceWriter.Generate();
			resxStream.Seek(0L, SeekOrigin.Begin);
			StreamReader reader = new StreamReader(resxStream);
			StreamWriter writer = new StreamWriter(rewrittenStream);
			this.RewriteResx(reader, writer, h, ImageResourceEntry.ResxFormat.Unqualified);
			rewrittenStream.Flush();
			rewrittenStream.Seek(0L, SeekOrigin.Begin);
			IDictionaryEnumerator enumerator = new ResXResourceReader(rewrittenStream).GetEnumerator();
			enumerator.MoveNext();
			result = enumerator.Value;
		}
		return result;
	}

	/// <summary>
	/// Works like ConvertToResx but with a caller-chosen format; under Plain even a byte-array h
	/// takes the round trip.
	/// </summary>
	private object ConvertData(object h, ImageResourceEntry.ResxFormat j)
	{
		string typeName = h.GetType().ToString();
		if (this.data == null)
		{
			return null;
		}
		if (typeName.EndsWith("System.Byte[]") && j != ImageResourceEntry.ResxFormat.Plain)
		{
			return this.data;
		}
		MemoryStream resxStream = new MemoryStream();
		MemoryStream rewrittenStream = new MemoryStream();
		ResXResourceWriter resXResourceWriter = new ResXResourceWriter(resxStream);
		resXResourceWriter.AddResource("MyData", this.data);
		resXResourceWriter.Generate();
		resxStream.Seek(0L, SeekOrigin.Begin);
		StreamReader reader = new StreamReader(resxStream);
		StreamWriter writer = new StreamWriter(rewrittenStream);
		this.RewriteResx(reader, writer, h, j);
		rewrittenStream.Flush();
		rewrittenStream.Seek(0L, SeekOrigin.Begin);
		IDictionaryEnumerator enumerator = new ResXResourceReader(rewrittenStream).GetEnumerator();
		enumerator.MoveNext();
		return enumerator.Value;
	}

	private void Assign(object h)
	{

		if (h == null)
		{
			this.kind = 10u;
			return;
		}
		string typeName = h.GetType().ToString();
		if (typeName.EndsWith("System.Byte[]"))
		{
			this.kind = 0u;
			this.data = (byte[])h;
			return;
		}
		if (typeName.EndsWith("System.Windows.Forms.ImageListStreamer"))
		{
			this.kind = 1u;
			MemoryStream serializedStream = new MemoryStream();
			// GetBuffer works after Close and returns the whole internal array, so data can be
			// longer than the serialized bytes.
			new BinaryFormatter().Serialize(serializedStream, h);
			serializedStream.Close();
			this.data = serializedStream.GetBuffer();
			return;
		}
		if (typeName.EndsWith(".Icon"))
		{
			this.kind = 2u;
		}
		else if (typeName.EndsWith(".Cursor"))
		{
			this.kind = 3u;
		}
		else if (typeName.EndsWith(".Bitmap"))
		{
			this.kind = 4u;
		}
		else
		{
			this.kind = 10u;
		}
		// Relabelling the entry as a byte array under Plain makes the reader hand back the stored
		// bytes rather than rebuild h, which the byte[] cast below relies on.
		MemoryStream resxStream = new MemoryStream();
		ResXResourceWriter resXResourceWriter = new ResXResourceWriter(resxStream);
		resXResourceWriter.AddResource("MyData", h);
		resXResourceWriter.Generate();
		MemoryStream rewrittenStream = new MemoryStream();
		resxStream.Seek(0L, SeekOrigin.Begin);
		StreamReader reader = new StreamReader(resxStream);
		StreamWriter writer = new StreamWriter(rewrittenStream);
		this.RewriteResx(reader, writer, h, ImageResourceEntry.ResxFormat.Plain);
		rewrittenStream.Flush();
		rewrittenStream.Seek(0L, SeekOrigin.Begin);
		IDictionaryEnumerator enumerator = new ResXResourceReader(rewrittenStream).GetEnumerator();
		enumerator.MoveNext();
		this.data = (byte[])enumerator.Value;
		// A bitmap is rebuilt as an Image to read RawFormat. The chain of fixed GUID comparisons
		// sets kind 4, 5, 8, 9 or 7 at the first match, and 10 when none matches.
		if (this.kind == 4u)
		{
			Image image = (Image)this.ConvertData(h, ImageResourceEntry.ResxFormat.Versioned);
			Guid bmpGuid = new Guid(3110812843u, 1832, 4563, 157, 123, 0, 0, 248, 30, 243, 46);
			Guid gifGuid;
			if (image.RawFormat.Guid == bmpGuid)
			{
				this.kind = 4u;
			}
			else
			{
				gifGuid = new Guid(3110812848u, 1832, 4563, 157, 123, 0, 0, 248, 30, 243, 46);
				if (image.RawFormat.Guid == gifGuid)
				{
					this.kind = 5u;
				}
				else
				{
					Guid jpegGuid = new Guid(3110812846u, 1832, 4563, 157, 123, 0, 0, 248, 30, 243, 46);
					if (image.RawFormat.Guid == jpegGuid)
					{
						this.kind = 8u;
					}
					else
					{
						Guid pngGuid = new Guid(3110812847u, 1832, 4563, 157, 123, 0, 0, 248, 30, 243, 46);
						if (image.RawFormat.Guid == pngGuid)
						{
							this.kind = 9u;
						}
						else
						{
							Guid wmfGuid = new Guid(3110812845u, 1832, 4563, 157, 123, 0, 0, 248, 30, 243, 46);
							if (image.RawFormat.Guid == wmfGuid)
							{
								this.kind = 7u;
							}
							else
							{
								this.kind = 10u;
							}
						}
					}
				}
			}
		}
	}

	public int HasData()
	{
		int hasData;
		if (this.data == null)
		{
			hasData = 0;
		}
		else
		{
			hasData = 1;
		}
		return hasData;
	}

	public int IsIcon()
	{
		return ((int)this.kind == 2) ? 1 : 0;
	}

	public int IsCursor()
	{
		return ((int)this.kind == 3) ? 1 : 0;
	}

	public int IsSerializedKind()
	{
		int isSerialized;
		switch (this.kind)
		{
		case 0u:
		case 1u:
			isSerialized = 1;
			break;
		default:
			isSerialized = 0;
			break;
		}
		return isSerialized;
	}

	/// <summary>
	/// Kind 10 counts too, so null or unrecognized objects report 1 here.
	/// </summary>
	public int IsImageKind()
	{
		return (this.kind > 3u) ? 1 : 0;
	}

	public byte[] GetData()
	{
		return this.data;
	}

	public void Reset()
	{
	}

	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool h)
	{
		if (h)
		{
			((IDisposable)this.buffer).Dispose();
		}
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
