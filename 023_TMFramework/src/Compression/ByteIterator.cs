using System.Collections.Generic;

namespace TMFramework.Compression
{
	/// <summary>
	/// Iterates over a given byte array.
	/// </summary>
	internal class ByteIterator
	{
		private byte[] _data;
		private byte[] _search;
		private int i = 0;

		/// <summary>
		/// Instanciates a new iterator with a given data and seperator array.
		/// </summary>
		/// <param name="data">The data to iterate. This is not a reference so it's not dynamicly bound</param>
		/// <param name="search">The data to search when iterating and to exclude from the resulting enumeration</param>
		public ByteIterator(byte[] data, byte[] search)
		{
			this._data = data;
			this._search = search;
		}

		/// <summary>
		/// Get the next portion or data.
		/// </summary>
		/// <returns>An array of data beginning from the last search data to the next search data or the end of the array</returns>
		public byte[] MoveNext()
		{
			List<byte> retr = new List<byte>();

			// IsMatch is only called where a whole separator fits, which keeps it in bounds; the
			// last bytes are still added to the chunk.
			while (this.i < this._data.Length)
			{
				if (this.i <= this._data.Length - this._search.Length && this.IsMatch(this.i))
				{
					this.i += this._search.Length;
					// Two adjacent separators return an empty array, not null, so empty sets still
					// get index entries.
					return retr.ToArray();
				}
				else
				{
					retr.Add(this._data[this.i]);
					this.i++;
				}
			}

			if (retr.Count > 0)
			{
				return retr.ToArray();
			}

			// Null ends iteration; it is returned once no bytes remain before the end.
			return null;
		}

		private bool IsMatch(int index)
		{
			for (int i = 0; i < this._search.Length; i++)
			{
				if (this._data[index + i] != this._search[i]) return false;
			}

			return true;
		}
	}
}
