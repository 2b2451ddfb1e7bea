using System;
using System.IO;

namespace TMFramework.Compression
{
	/// <summary>
	/// Provides the input and output functionality of a MultiLingual Builder Compressed File.
	/// </summary>
	/// <remarks>
	/// <exception cref="IOException">occurs when data is invalid</exception>
	/// <exception cref="NotSupportedException">
	///		<description>SetLength()</description>
	///		<description>Write()</description>
	/// </exception>
	/// </remarks>
	public class BPECompressedStream : Stream
	{
		/// <summary>
		/// Holds the rule table read from the header of the base stream; both fields share that one
		/// stream's position.
		/// </summary>
		private BPEDecompression _decompression;
		private Stream _baseStream;

		/// <param name="stream">A source stream to base this stream upon</param>
		/// <exception cref="IOException">when using an invalid source stream</exception>
		/// <seealso cref="Stream"/>
		/// <seealso cref="BPECompressedSet"/>
		public BPECompressedStream(Stream stream)
		{
			// Set up our variables, links, objects, etc.
			this._baseStream = stream;
			this._decompression = new BPEDecompression(this._baseStream);
		}

		/// <inheritdoc />
		public override bool CanRead
		{
			get { return this._baseStream.CanRead; }
		}

		/// <inheritdoc />
		public override bool CanSeek
		{
			get { return this._baseStream.CanSeek; }
		}

		/// <inheritdoc />
		public override bool CanWrite
		{
			get { return false; }
		}

		/// <inheritdoc />
		public override void Flush()
		{
			this._baseStream.Flush();
		}

		/// <inheritdoc />
		public override long Length
		{
			get { return this._baseStream.Length; }
		}

		/// <inheritdoc />
		public override long Position
		{
			// The header is hidden from callers: a base position of headerLength maps to 0 here,
			// and the setter adds it back.
			get { return this._baseStream.Position - this._decompression.HeaderLength; }
			set { this._baseStream.Position = value + this._decompression.HeaderLength; }
		}

		/// <inheritdoc />
		/// <remarks>
		/// the reading is based upon a position in the source stream, so the user will be unaware of this fact.
		/// </remarks>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// Decompresses from the base stream's current position, so Position must first be set
			// to the start of a compressed set.
			return this._decompression.Decompress(buffer, offset, count);
		}

		/// <inheritdoc />
		/// <remarks>
		/// the seeking is based upon a position in the source stream, so the user will be unaware of this fact.
		/// </remarks>
		public override long Seek(long offset, SeekOrigin origin)
		{
			// The header length is added only for SeekOrigin.Begin, so offsets from the start are
			// relative to the data after the header; the result is header-relative like Position.
			long headerLength = origin == SeekOrigin.Begin ? this._decompression.HeaderLength : 0;
			return this._baseStream.Seek(offset + headerLength, origin) - this._decompression.HeaderLength;
		}

		/// <summary>
		/// <description>NOT SUPPORTED</description>
		/// </summary>
		/// <param name="value"></param>
		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// <description>NOT SUPPORTED</description>
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="offset"></param>
		/// <param name="count"></param>
		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}
	}
}
