/*
 * Base for the source-file parsers: abstract members define the iteration contract, and protected
 * helpers detect file encodings and turn a header line of language IDs into CultureInfo objects.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.IO;
using TMFramework.Contracts;

namespace TMFramework.Parser
{
	public abstract class SourceFileParserBase:ISourceFileParser
	{
		/// <summary>
		/// Counts base-b digits: x=255, b=10 goes 255, 25, 2, 0 and gives 3; x of zero or less
		/// gives 1.
		/// </summary>
		protected int Digits(int x, int b)
		{
			int digits = 1;
			while (x > 0)
			{
				x -= x % b;
				x /= b;
				if (x == 0) break;
				digits++;
			}
			return digits;
		}
		
		protected bool IsUnicodeEncoding(Encoding encoding)
		{
			return (encoding==Encoding.Unicode||encoding==Encoding.UTF8||encoding==Encoding.UTF32);
		}

		/// <summary>
		/// Checks the first four bytes for a byte-order mark and rewinds; with no mark it reports
		/// ASCII, and a non-seekable stream returns null unread.
		/// </summary>
		protected Encoding GetFileEncoding(FileStream fs)
		{
			Encoding retr = null;
			if (fs.CanSeek)
			{
				byte[] b = new byte[4];
				fs.Read(b, 0, 4);

				if (b[0] == 0xef && b[1] == 0xbb && b[2] == 0xbf)
				{
					retr = Encoding.UTF8;
				}
				else if ((b[0] == 0xfe && b[1] == 0xff) || (b[0] == 0xFF && b[1] == 0xFE))
				{
					retr = Encoding.Unicode;
				}
				else if ((b[0] == 0 && b[1] == 0 && b[2] == 0xFE && b[3] == 0xff) || (b[0] == 0xFF && b[1] == 0xFE && b[2] == 0 && b[3] == 0))
				{
					retr = Encoding.UTF32;
				}
				else
				{
					retr = Encoding.ASCII;
				}
				fs.Seek(0, SeekOrigin.Begin);
			}
			return retr;
		}

		protected virtual List<CultureInfo> ParseLanguageDefinitions(string data, int start, char delimiter)
		{
			int confId;
			int pos = start;
			List<CultureInfo> retr = new List<CultureInfo>();
			StringBuilder sb = new StringBuilder();
			while (pos < data.Length)
			{
				char c = data[pos++];
				if (c != delimiter)
				{
					sb.Append(c);
				}
				if (c == delimiter || pos == data.Length)
				{
					// Each delimited field must be an integer culture ID, or int.Parse throws
					// FormatException.
					confId = int.Parse(sb.ToString());
					sb = new StringBuilder();
					retr.Add(new CultureInfo(confId));
				}
			}
			return retr;
		}

		public abstract List<CultureInfo> Languages
		{
			get;
		}

		public abstract bool MoveNext();
		public abstract void MoveFirst();
		public abstract TranslationItem Current
		{
			get;
		}
		public abstract int StringCount
		{
			get;
		}

		public abstract string FilePath {
			get;
		}
	}
}
