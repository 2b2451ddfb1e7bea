using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

namespace TMFramework.Compression
{
	/// <summary>
	/// Provides the compression functionality for byte pair encoding.
	/// </summary>
	/// <remarks>
	/// <exception cref="ArgumentException">seperator is null</exception>
	/// </remarks>
	public class BPECompression
	{
		/// <summary>
		/// 200 KiB caps the sample used to learn rules; larger inputs are sampled instead of read
		/// whole.
		/// </summary>
		private const int BlockSize = 200 * 1024;

		/// <summary>
		/// Mappings from one byte to a byte pair
		/// </summary>
		/// <remarks>
		/// the first index is the substitution byte, the second contains the pair
		/// </remarks>
		private int[,] _substitutionTable;

		/// <summary>
		/// Virtual collection of rules, two bytes are stored in an integer
		/// </summary>
		private int[] _substitutions;

		/// <summary>
		/// The count of rules stored
		/// </summary>
		private int _substitutionCount;

		/// <summary>
		/// The data marking the seperation of sets in the source to be compressed.
		/// </summary>
		/// <remarks>
		/// Such data will not be compressed.
		/// </remarks>
		private byte[] _seperator;

		/// <summary>
		/// The list of sets in the source that will appear compressed
		/// </summary>
		public List<BPECompressedSet> CompressedIndex
		{
			get { return this._compressedIndex; }
		}
		/// <summary>
		/// One entry per separator-delimited set, added in output order by Compress.
		/// </summary>
		private List<BPECompressedSet> _compressedIndex = new List<BPECompressedSet>();

        // If the data to be compressed equals the seperator, the result is illegal!
		public BPECompression(byte[] seperator)
		{
			if(seperator == null) throw new ArgumentException("seperator");
			// We set this up so we could potentially work with multiple (concatenated) files, where each file has its own seperator
			this._seperator = seperator;
		}

		/// <summary>
		/// Compress data within a stream
		/// </summary>
		/// <param name="input">The stream to read data from.</param>
		/// <param name="output">The stream to read compressed data to.</param>
		/// <remarks>
		/// creates an index based on the seperator defined in the constructor.
		/// <description>exception cref="IOException">thrown when an invalid stream is given</description>
		/// <description>exception cref="InvalidDataException">thrown when invalid data is contained in the input stream</description>
		/// </remarks>
		public void Compress(Stream input, Stream output)
		{
			// Steps run in this order: find unused byte values, learn rules from a sample, write
			// the header, then compress each set with the learned table.
			Stack<byte> unusedStack;
			BitArray unusedTable;
			BinaryWriter writer = new BinaryWriter(output);

			this.GetUnusedBytes(input, out unusedStack, out unusedTable);

			int headerOffset = 0;

			input.Position = 0;
			byte[] buffer = this.GetLearnDataFromStream(input);
			this.LearnRules(buffer, unusedStack);

			headerOffset += this.WriteRules(writer);

			// Now that we learned, we go again through the file, read the data in the given blocks and compress 'em
			byte[] t = new byte[input.Length];
			input.Read(t, 0, t.Length);
			ByteIterator it = new ByteIterator(t, this._seperator);

			byte[] data = null;

			// Separators are dropped from the output; the index alone records where each set
			// begins.
			while ((data = it.MoveNext()) != null)
			{
				this.CompressBlockByKnownRules(ref data);

				// Each set's position is taken before writing, so it points at the set's first
				// compressed byte.
				BPECompressedSet set = new BPECompressedSet((int)writer.BaseStream.Position, data.Length);
				this._compressedIndex.Add(set);

				writer.Write(data);
			}
		}

		private byte[] GetLearnDataFromStream(Stream input)
		{
			long position = input.Position;

			// Inputs up to BlockSize are read whole; larger ones use ten sampled chunks.
			int buffersize = (input.Length < BlockSize) ? (int)input.Length : BlockSize;
			byte[] buffer = new byte[buffersize];

			if(buffersize>=input.Length)
			{
				input.Read(buffer, 0, buffersize);
			}
			else
			{
				// take chunks of 20 Kib of which we take 10 over the whole file
				int chunksize = Convert.ToInt32(20 * 1024);
				// Chunks start at even steps through the file; for a 1,000,000 byte file step is
				// 100,000.
				int step = Convert.ToInt32(Math.Ceiling(input.Length / 10D));
				int offset = 0;

				for (int i = 1; i <= 10; i++)
				{
					offset += input.Read(buffer, offset, chunksize);
					if (step > 0) input.Seek(i * step, SeekOrigin.Begin);
				}
			}

			// Callers rely on the stream position being restored after sampling.
			input.Position = position;
			
			return buffer;
		}

		/// <summary>
		/// Compress a given byte pair encoding with the currently known rules
		/// </summary>
		/// <param name="data">The data to compress. The array will be reduced in size by the number of compressed bytes</param>
		private void CompressBlockByKnownRules(ref byte[] data)
		{
			// A memory for pushing back the bytes.
			byte[] buffer = new byte[255]; // Every possbile Rule has a substitution, so this amount should be safe and not continue after EOF
			int dataCount = 0;
			byte bcount = 0;
			int pos = 0;

			dataCount = 0;

			// Assuming we read our data over a long way, there are two criterias:
			//	First, if our buffer still holds push backed bytes
			//	Second, if there is still data left to read
			while (bcount > 0 || pos < data.Length)
			{
				byte a = 0; byte b = 0;

				if (bcount > 0)
				{
					a = buffer[--bcount];
				}
				else
				{
                    // Each pass takes two bytes, from the pushback buffer first, then from the
                    // data.
                    a = data[pos++];
				}

				if (bcount > 0)
				{
					b = buffer[--bcount];
				}
				else
				{
				
					if(pos >= data.Length)
					{
						// A lone trailing byte has no partner and is emitted as is.
						data[dataCount++] = a;
						break;
					}

					b = data[pos++];
				}

				// -1 means no rule for this pair; the second byte is pushed back so it can pair
				// with whatever follows.
				int c = this._substitutionTable[a, b];
				if (c == -1)
				{
					data[dataCount++] = a;
					buffer[bcount++] = b;
				}
				else
				{
					// On a match the substitution byte is pushed back so it can join a later rule.
					buffer[bcount++] = (byte)c;
				}
			}

			// Output is written in place over data, which is safe because dataCount never passes
			// pos.
			Array.Resize<byte>(ref data, dataCount);
		}

		/// <summary>
		/// Write the BPE Rules to a file
		/// </summary>
		/// <remarks>
		/// THIS IS ONLY FOR DEBUGING AND PERFORMANCE PURPOSES
		/// </remarks>
		/// <param name="file">The file to write to</param>
		private void WriteRulesToFile(string file)
		{
			FileStream f = new FileStream(file, FileMode.Create, FileAccess.ReadWrite);

			StreamWriter sw = new StreamWriter(f);

			sw.WriteLine("Rule Count: " + this._substitutionCount);

			for (int i = 0; i < this._substitutionCount; i++)
			{
				byte a = (byte)((this._substitutions[i] & 0xFF00) >> 8);
				byte b = (byte)(this._substitutions[i] & 0xFF);
				byte c = (byte)this._substitutionTable[a, b];
				sw.WriteLine(string.Format("{0} {1} -> {2}", a.ToString("X2"), b.ToString("X2"), c.ToString("X2")));
			}

			sw.Close();
		}

		/// <summary>
		/// Learn BPE rules
		/// </summary>
		/// <remarks>This finds the most frequent pair of bytes and replaces that occurence with a free other to substitute it (with the next free lower byte)</remarks>
		/// <param name="data">The data to decompose</param>
		/// <param name="unusedStack">A stack containing unused bytes in the data</param>
		private List<BPERule> LearnRules(byte[] data, Stack<byte> unusedStack)
		{
			int length = data.Length;
			int i = 0;
			// Substitutes come only from byte values absent from the input, so decoding can never
			// confuse a substitute with a literal.
			byte substitution = 0;

			int[,] countTable = new int[256, 256];
			this._substitutionTable = new int[256, 256];
			this._substitutions = new int[256];
			this._substitutionCount = 0;

			List<BPERule> rules = new List<BPERule>();

			// Set up the table with 'no information'
			for (i = 0; i < 256; i++)
			{
				for (int j = 0; j < 256; j++)
				{
					this._substitutionTable[i, j] = -1;
				}
			}

			// Go through the unused bytes reverse and learn when we don't have unused bytes anymore
			while (unusedStack.Count > 0)
			{
				substitution = unusedStack.Pop();

				byte a = 0; byte b = 0;

				// Set up the count table to zero frequency
				for (i = 0; i < 256; i++)
				{
					for (int j = 0; j < 256; j++)
					{
						countTable[i, j] = 0;
					}
				}

				// remember the index of where the most common pair begins
				int maxat = 0;
				// remember the maximum frequency of the most common pair
				int maxcnt = 3;

				// Go through the data completly and count
				for (i = 0; i < length - 1; i++)
				{
					a = data[i];
					b = data[i + 1];
					var newcnt = (++countTable[a, b]);

					if( newcnt > maxcnt )
					{
						maxcnt = newcnt;
						// Only the first index to reach the new maximum is kept; the pair is read
						// back from data at that index.
						maxat = i;
					}
				}

				// If there is no apperance frequent enough, we break out of this
				// loop so we don't perform to much useless computing.
				if (maxcnt < 4)
				{
					break;
				}

				a = data[maxat];
				b = data[maxat + 1];

				// Here we go, we learned the rule now, set up the table to hold the answer and store it
				this._substitutionTable[a, b] = substitution;
				// Rules are packed as (a << 8) | b in learning order, which is the order
				// WriteRules writes them.
				this._substitutions[this._substitutionCount++] = (a << 8) | b;
				rules.Add(new BPERule(substitution, a, b));

				// Now we have to edit our data array so we can go through it for learning our next rule
				// We have to eliminate incomplete pairs by a-> sub b and sub b -> b; sub b->sub b
				int offset = 0;

				// Each matched pair collapses to one substitution byte in place; offset counts how
				// far later bytes shift left.
				for (i = 0; i < length - 1; i++)
				{
					if (data[i] == a && data[i + 1] == b)
					{
						data[i] = substitution;
						// Writing sub into data[i + 1] makes the next index see (sub, x), not the
						// old b, so overlapping pairs such as a a a are not counted twice.
						data[i + 1] = substitution; // Eliminate byte pair (sub, sub)
						offset++;
					}
					else
					{
						if (offset > 0)
						{
							data[i - offset] = data[i]; // copy byte if no error occured and if there was an error above
						}
					}
				}

				// The last byte is never reached by the loop, so it is moved separately, and
				// length shrinks by the number of pairs replaced.
				data[length - 1 - offset] = data[length - 1];
				length -= offset;
			}

			return rules;
		}

		/// <summary>
		/// Write current rules to a stream
		/// </summary>
		/// <param name="writer">The stream to write the rules to</param>
		/// <returns>The number of bytes written to the stream</returns>
		/// <remarks>
		/// <exception cref="ObjectDisposedException">the stream is closed</exception></remarks>
		private int WriteRules(BinaryWriter writer)
		{
			// The count is stored as one byte, and the header is 1 + 3 × count bytes; 5 rules give
			// 16 bytes.
			writer.Write((byte)this._substitutionCount);

			for (int i = 0; i < this._substitutionCount; i++)
			{
				byte a = (byte)((this._substitutions[i] & 0xFF00) >> 8);
				byte b = (byte)(this._substitutions[i] & 0xFF);

				writer.Write(a);
				writer.Write(b);
				// Each rule is written as a, b, then the substitution byte, which is the order the
				// decompressor reads.
				writer.Write((byte)this._substitutionTable[a, b]);
			}

			return (this._substitutionCount * 3) + 1;
		}

		/// <summary>
		/// Determine the usage of a byte in a given stream
		/// </summary>
		/// <param name="stream">The stream to scan the bytes in (starting their current position)</param>
		/// <param name="unusedStack">A stack containing bytes that are not used in the stream</param>
		/// <param name="unusedTable">A table containing information about usage (where index equals the byte value) 'false' meaning 'not present', 'true' meaning 'is present'</param>
		/// <remarks><exception cref="ObjectDisposedException">the stream is closed</exception></remarks>
		private void GetUnusedBytes(Stream stream, out Stack<byte> unusedStack, out BitArray unusedTable)
		{
			unusedTable = new BitArray(256);
			unusedStack = new Stack<byte>();

			long origpos = stream.Position;
			stream.Position = 0;
			// Scans from the start regardless of the current position, then restores that
			// position.
			for (int i = 0; i < stream.Length; i++)
			{
				unusedTable[stream.ReadByte()] = true;
			}
			stream.Position = origpos;

			for (int i = 0; i < 256; i++)
			{
				if (!unusedTable[i])
				{
					// Values go in ascending order, so the stack pops the highest unused value
					// first.
					unusedStack.Push((byte)i);
				}
			}
		}
	}
}
