using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace TMFramework.Compression
{
	/// <summary>
	/// Provides the input and output functionality of a MultiLingual Builder Compressed File.
	/// </summary>
	/// <remarks>
	/// <exception cref="IOException">occurs when data is invalid</exception>
	/// </remarks>
	public class BPEIndexableDecompression : BPEDecompression
	{
		/// <summary>
		/// Stored but not used by the methods here, since sets are located through
		/// BPECompressedSet.
		/// </summary>
		private byte[] _seperator;

		/// <param name="stream">A source stream to base this stream upon</param>
		/// <param name="seperator">The data marking the seperation of sets in the source.</param>
		/// <exception cref="IOException">when using an invalid source stream</exception>
		/// <seealso cref="Stream"/>
		public BPEIndexableDecompression(Stream stream, byte[] seperator)
			: base(stream)
		{
			this._seperator = seperator;
		}

		/// <summary>
		/// Decompress a compressed set (identified by the index) and represent it as string.
		/// </summary>
		/// <param name="set">A previously created, identifying set</param>
		/// <param name="encoding">The encoding of the compressed data</param>
		/// <returns>A string, that contains the decompressed data.</returns>
		public string Decompress(BPECompressedSet set, Encoding encoding)
		{
			// set.Position is an absolute offset in the compressed stream, header included, as
			// Compress recorded it.
			this._stream.Seek(set.Position, SeekOrigin.Begin);
			List<byte> data = new List<byte>();
			byte b = 0;
			byte nb = 0;

			byte[] s = new byte[255];
			int read = 0;

			// Reads exactly set.Count compressed bytes, then drains the stack so the last
			// expansion finishes.
			while (b > 0 || read < set.Count )
			{
				if (b > 0)
				{
					nb = s[--b];
				}
				else
				{
					nb = this._reader.ReadByte();
					read++;
				}

				if (this._replacements[nb] == true)
				{
					s[b++] = this._pairTable[nb, 1];
					s[b++] = this._pairTable[nb, 0];
				}
				else
				{
					data.Add(nb);
				}
			}


			if (data.Count > 0)
			{
				return this.GetDecompressedStringFromBuffer(data.ToArray(), encoding);
			}

			// A set that decodes to nothing returns null, not an empty string.
			return null;
		}

		/// <summary>
		/// Get decompressed string
		/// </summary>
		/// <param name="buffer">The buffer containing data</param>
		/// <param name="encoding">Encoding to decode the data</param>
		/// <returns>A string representation of data based on the given encoding</returns>
		private string GetDecompressedStringFromBuffer(byte[] buffer, Encoding encoding)
		{
			if (buffer.Length == 0) return string.Empty;

			// Check if the preamble is correct
			bool preambleFound = true;
			byte[] preamble = encoding.GetPreamble();
			int preambleLength = 0;
			for (int i = 0; i < preamble.Length; i++)
			{
				if (i >= buffer.Length)
				{
					preambleFound = false;
					break;
				}

				if (preamble[i] != buffer[i])
				{
					preambleFound = false;
					break;
				}
			}

			if (preambleFound)
			{
				preambleLength = preamble.Length;
			}

			// the converted to text string
			return encoding.GetString(buffer, preambleLength, buffer.Length - preambleLength);
		}
	}
}
