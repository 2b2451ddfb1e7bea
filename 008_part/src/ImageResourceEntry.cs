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
	/// Controls how the MyData header is rewritten: with a version, as the full assembly-qualified
	/// name, or as a plain byte array.
	/// </summary>
	private enum ResxFormat
	{
		Plain = 2,

		Versioned = 1,

		Unqualified = 0
	}

	private byte[] data;

	public readonly MemoryStream buffer;

	public uint kind;

	public int flags;

	/// <summary>
	/// Byte arrays and the Plain format always get the mscorlib Byte[] header, so the data reads
	/// back as raw bytes.
	/// </summary>
	private string BuildDataHeader(object h, ImageResourceEntry.ResxFormat j)
	{
		if (!h.GetType().ToString().EndsWith("System.Byte[]") && j != ImageResourceEntry.ResxFormat.Plain)
		{
			string text = "        <data name=\"MyData\" type=\"";
			string text2 = h.GetType().AssemblyQualifiedName;
			string assemblyQualifiedName = text2.GetType().AssemblyQualifiedName;
			if (j == ImageResourceEntry.ResxFormat.Versioned)
			{
				// Takes the version part after ", Version=" and places it after the type's own
				// name, keeping the rest of the type's name after its first comma.
				int num = assemblyQualifiedName.IndexOf(", Version=");
				assemblyQualifiedName = assemblyQualifiedName.Substring(num + 1);
				int num2 = assemblyQualifiedName.IndexOf(',');
				assemblyQualifiedName = assemblyQualifiedName.Substring(0, num2);
				num = text2.IndexOf(", Version=");
				if (num > 0)
				{
					text = string.Concat(new string[]
					{
						text,
						text2.Substring(0, num),
						", ",
						assemblyQualifiedName
					});
					text2 = text2.Substring(num + 1);
					int num3 = text2.IndexOf(',');
					text += text2.Substring(num3);
				}
			}
			else
			{
				assemblyQualifiedName = text2;
				text += assemblyQualifiedName;
			}
			return text + "\" mimetype=\"application/x-microsoft.net.object.bytearray.base64\">";
		}
		return "        <data name=\"MyData\" type=\"System.Byte[], mscorlib\">";
	}

	/// <summary>
	/// Copies the resx line by line and replaces only the MyData data line, which must be indented
	/// for the index test to be above zero.
	/// </summary>
	private void RewriteResx(StreamReader h, StreamWriter j, object k, ImageResourceEntry.ResxFormat l)
	{
		string text = h.ReadLine();
		if (text != null)
		{
			do
			{
				if (text.IndexOf("<data name=\"MyData\"") > 0)
				{
					text = this.BuildDataHeader(k, l);
				}
				j.WriteLine(text);
				text = h.ReadLine();
			}
			while (text != null);
		}
		j.Flush();
	}

	/// <summary>
	/// Rebuilds an object of the same type as h from the stored bytes by writing them as resx and
	/// reading the entry back.
	/// </summary>
	public object ConvertToResx(object h)
	{
		object value;
		string typeName = h.GetType().ToString();
		if (this.data == null)
		{
			value = null;
		}
		else if (typeName.EndsWith("System.Byte[]"))
		{
			value = this.data;
		}
		else
		{
			MemoryStream memoryStream = new MemoryStream();
			MemoryStream memoryStream2 = new MemoryStream();
			ResXResourceWriter resXResourceWriter = new ResXResourceWriter(memoryStream);
			resXResourceWriter.AddResource("MyData", this.data);
			resXResourceWriter.Generate();
			memoryStream.Seek(0L, SeekOrigin.Begin);
			StreamReader h2 = new StreamReader(memoryStream);
			StreamWriter j = new StreamWriter(memoryStream2);
			this.RewriteResx(h2, j, h, ImageResourceEntry.ResxFormat.Unqualified);
			memoryStream2.Flush();
			memoryStream2.Seek(0L, SeekOrigin.Begin);
			IDictionaryEnumerator enumerator = new ResXResourceReader(memoryStream2).GetEnumerator();
			enumerator.MoveNext();
			value = enumerator.Value;
		}
		return value;
	}

	/// <summary>
	/// Same round trip as ConvertToResx, but the header format is chosen by the caller; Plain
	/// forces the round trip even for byte arrays.
	/// </summary>
	private object ConvertData(object h, ImageResourceEntry.ResxFormat j)
	{
		string text = h.GetType().ToString();
		if (this.data == null)
		{
			return null;
		}
		if (text.EndsWith("System.Byte[]") && j != ImageResourceEntry.ResxFormat.Plain)
		{
			return this.data;
		}
		MemoryStream memoryStream = new MemoryStream();
		MemoryStream memoryStream2 = new MemoryStream();
		ResXResourceWriter resXResourceWriter = new ResXResourceWriter(memoryStream);
		resXResourceWriter.AddResource("MyData", this.data);
		resXResourceWriter.Generate();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		StreamReader h2 = new StreamReader(memoryStream);
		StreamWriter j2 = new StreamWriter(memoryStream2);
		this.RewriteResx(h2, j2, h, j);
		memoryStream2.Flush();
		memoryStream2.Seek(0L, SeekOrigin.Begin);
		IDictionaryEnumerator enumerator = new ResXResourceReader(memoryStream2).GetEnumerator();
		enumerator.MoveNext();
		return enumerator.Value;
	}

	/// <summary>
	/// Sets kind: 0 for bytes, 1 for an image list, 2 for an icon, 3 for a cursor, 4 for a bitmap,
	/// 10 for null or unknown; everything except bytes and image lists is stored as raw resx bytes.
	/// </summary>
	private void Assign(object h)
	{

		if (h == null)
		{
			this.kind = 10u;
			return;
		}
		string text = h.GetType().ToString();
		if (text.EndsWith("System.Byte[]"))
		{
			this.kind = 0u;
			this.data = (byte[])h;
			return;
		}
		if (text.EndsWith("System.Windows.Forms.ImageListStreamer"))
		{
			this.kind = 1u;
			MemoryStream memoryStream = new MemoryStream();
			new BinaryFormatter().Serialize(memoryStream, h);
			memoryStream.Close();
			// GetBuffer can return more bytes than were written, so the data may carry trailing
			// zero bytes.
			this.data = memoryStream.GetBuffer();
			return;
		}
		if (text.EndsWith(".Icon"))
		{
			this.kind = 2u;
		}
		else if (text.EndsWith(".Cursor"))
		{
			this.kind = 3u;
		}
		else if (text.EndsWith(".Bitmap"))
		{
			this.kind = 4u;
		}
		else
		{
			this.kind = 10u;
		}
		MemoryStream memoryStream2 = new MemoryStream();
		ResXResourceWriter resXResourceWriter = new ResXResourceWriter(memoryStream2);
		resXResourceWriter.AddResource("MyData", h);
		resXResourceWriter.Generate();
		MemoryStream memoryStream3 = new MemoryStream();
		memoryStream2.Seek(0L, SeekOrigin.Begin);
		StreamReader h2 = new StreamReader(memoryStream2);
		StreamWriter j = new StreamWriter(memoryStream3);
		this.RewriteResx(h2, j, h, ImageResourceEntry.ResxFormat.Plain);
		memoryStream3.Flush();
		memoryStream3.Seek(0L, SeekOrigin.Begin);
		IDictionaryEnumerator enumerator = new ResXResourceReader(memoryStream3).GetEnumerator();
		enumerator.MoveNext();
		this.data = (byte[])enumerator.Value;
		// For bitmaps, the object is rebuilt from the stored bytes and its RawFormat GUID is
		// checked to pick kind 4, 5, 7, 8 or 9, or 10 if none match.
		if (this.kind == 4u)
		{
			Image image = (Image)this.ConvertData(h, ImageResourceEntry.ResxFormat.Versioned);
			Guid t = new Guid(3110812843u, 1832, 4563, 157, 123, 0, 0, 248, 30, 243, 46);
			Guid g;
			if (image.RawFormat.Guid == t)
			{
				this.kind = 4u;
			}
			else
			{
				g = new Guid(3110812848u, 1832, 4563, 157, 123, 0, 0, 248, 30, 243, 46);
				if (image.RawFormat.Guid == g)
				{
					this.kind = 5u;
				}
				else
				{
					Guid t2 = new Guid(3110812846u, 1832, 4563, 157, 123, 0, 0, 248, 30, 243, 46);
					if (image.RawFormat.Guid == t2)
					{
						this.kind = 8u;
					}
					else
					{
						Guid t3 = new Guid(3110812847u, 1832, 4563, 157, 123, 0, 0, 248, 30, 243, 46);
						if (image.RawFormat.Guid == t3)
						{
							this.kind = 9u;
						}
						else
						{
							Guid g2 = new Guid(3110812845u, 1832, 4563, 157, 123, 0, 0, 248, 30, 243, 46);
							if (image.RawFormat.Guid == g2)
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
		int num;
		if (this.data == null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		return num;
	}

	public int IsIcon()
	{
		return ((int)this.kind == 2) ? 1 : 0;
	}

	public int IsCursor()
	{
		return ((int)this.kind == 3) ? 1 : 0;
	}

	/// <summary>
	/// True only for raw byte arrays and image list streamers.
	/// </summary>
	public int IsSerializedKind()
	{
		int num;
		switch (this.kind)
		{
		case 0u:
		case 1u:
			num = 1;
			break;
		default:
			num = 0;
			break;
		}
		return num;
	}

	/// <summary>
	/// True for every kind above 3, so the unknown kind 10 counts as an image too.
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
