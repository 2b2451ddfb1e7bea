using System.IO;
using System.Collections;

namespace TMFramework.Compression
{
	/// <summary>
	/// Decompress a source denoted by a stream with byte pair encoding.
	/// </summary>
	public class BPEDecompression
	{
		/// <summary>
		/// This is the pushback depth; each replacement byte expands into two stacked bytes.
		/// </summary>
		private const byte StackSize = 255;

		/// <summary>
		/// A link to our source stream
		/// </summary>
		protected Stream _stream;

		/// <summary>
		/// A link to our wrapped source stream
		/// </summary>
		protected BinaryReader _reader;

		/// <summary>
		/// The length of the header we found in the compressed data
		/// </summary>
		protected int _headerLength;
		/// <summary>
		/// Length of the header we found
		/// </summary>
		public int HeaderLength
		{
			get { return this._headerLength; }
		}

		/// <summary>
		/// A virtual table that says if a byte is a replacement or not
		/// </summary>
		protected BitArray _replacements = new BitArray(256);

		/// <summary>
		/// The table that holds the relation of replacing bytes to the original bytes
		/// </summary>
		/// <remarks>
		/// First index is the replacing byte, the second points to 0 or 1, 0=first byte, 1=second byte.
		/// </remarks>
		protected byte[,] _pairTable = new byte[256, 2];

		/// <param name="stream"></param>
		/// <exception cref="IOException">when the stream is invalid or broken</exception>
		public BPEDecompression(Stream stream)
		{
			if (!stream.CanRead) throw new IOException("Cannot read from stream");
			this._stream = stream;

			long oldpos = this._stream.Position;
			this._stream.Seek(0, SeekOrigin.Begin);
			// The header always sits at offset 0; the constructor reads it and then restores the
			// caller's position.
			this._reader = new BinaryReader(stream);

			// Read all of our header data
			byte headerlength = this._reader.ReadByte();
			// Must match the layout WriteRules produces: a count byte, then a, b, substitute
			// triples.
			this._headerLength = headerlength * 3 + 1;
			for (int i = 0; i < headerlength; i++)
			{
				byte a = this._reader.ReadByte();
				byte b = this._reader.ReadByte();
				byte s = this._reader.ReadByte();

				// Entries are indexed by the substitute byte; _replacements marks which byte
				// values need expanding.
				this._pairTable[s, 0] = a; this._pairTable[s, 1] = b; this._replacements[s] = true;
			}

			this._stream.Seek(oldpos, SeekOrigin.Begin);
		}

		/// <summary>
		/// Decompress the previously compressed data and write it to a buffer
		/// </summary>
		/// <param name="buffer">The buffer to write the decompressed bytes to</param>
		/// <param name="offset">The offset in the output buffer at which to begin storing the data read from the stream</param>
		/// <param name="count">The maximum number of bytes to read</param>
		/// <returns>The total number of bytes copiied to the output buffer, which maybe less than the requested number if that many bytes are not available, or zero if the end of the stream is reached</returns>
		/// <remarks>
		/// Will read from the current position of the source stream. Therefore the user is aware that the header data positions
		/// are the same code as the current position of the source stream.
		/// </remarks>
		public int Decompress(byte[] buffer, int offset, int count)
		{
			// The stack counter is local, so a pair expansion cut off when count is reached is
			// lost; call with a count that ends on a set boundary.
			int po = 0;
			byte b = 0;
			byte nb = 0;
			byte[] s = new byte[StackSize];

			while (po < count)
			{
				if (b > 0)
				{
					nb = s[--b];
				}
				else
				{
					// ReadByte throws EndOfStreamException at the end of the base stream rather
					// than returning a short count.
					nb = this._reader.ReadByte();
				}

				if (this._replacements[nb])
				{
					// The second byte is pushed first so the first byte pops first, keeping the
					// original order.
					s[b++] = this._pairTable[nb, 1];
					s[b++] = this._pairTable[nb, 0];
				}
				else
				{
					buffer[offset+po++]=nb;
				}
			}

			return po;
		}

		public void Decompress(Stream outputStream)
		{
			long position = this._stream.Position;
			// Skips the header and decompresses the whole body; the stream position is restored
			// afterwards.
			this._stream.Seek(this._headerLength, SeekOrigin.Begin);

			int read, count;

			byte[] s = new byte[StackSize];
			byte[] frombuffer = new byte[1 * 1024 * 1024];
			byte[] tobuffer = new byte[512 * 1024];
			int tobufferindex = 0;
			byte b = 0;
			byte nb = 0;
			byte b3 = 0;
			read = b3;
			count = b3;
			// The pushback stack carries across reads, so an expansion straddling a 1 MiB chunk
			// boundary is still completed.
			while (this._stream.Position < this._stream.Length)
			{
				count = 0;
				read = this._reader.Read(frombuffer, 0, frombuffer.Length);

				while (b > 0 || count < read)
				{

					if (b > 0)
					{
						nb = s[--b];
					}
					else
					{
						nb = frombuffer[count++];
					}

					if (this._replacements[nb])
					{
						s[b++] = this._pairTable[nb, 1];
						s[b++] = this._pairTable[nb, 0];
					}
					else
					{
						if (tobufferindex == tobuffer.Length)
						{
							// Output is flushed in 512 KiB blocks, with the remainder written
							// after the loop.
							outputStream.Write(tobuffer, 0, tobuffer.Length);
							tobufferindex = 0;
						}
						tobuffer[tobufferindex++] = nb;
					}
				}
			}

			if (tobufferindex > 0)
			{
				outputStream.Write(tobuffer, 0, tobufferindex);
			}


			// Clean up
			frombuffer = null;
			tobuffer = null;
			this._stream.Seek(position, SeekOrigin.Begin);
		}
	}
}
