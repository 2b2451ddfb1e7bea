namespace TMFramework.Compression
{
	/// <summary>
	/// Represents a set of data which has been compressed with BPECompression.
	/// </summary>
	public sealed class BPECompressedSet
	{
		/// <summary>
		/// The number of bytes in the set
		/// </summary>
		public int Count
		{
			get { return this._count; }
		}

		/// <summary>
		/// The seek position of the set in the source stream
		/// </summary>
		public int Position
		{
			get { return this._position; }
		}

		private int _position;
		private int _count;

        /// <summary>
        /// Position is an offset in the compressed output stream, header included, and Count is the
        /// compressed length of the set, not its decoded length.
        /// </summary>
        public BPECompressedSet(int position, int count)
		{
			this._count = count;
			this._position = position;
		}
	}
}
