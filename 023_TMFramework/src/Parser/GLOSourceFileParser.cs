using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Text;
using AppInterface = TMFramework.Contracts;

namespace TMFramework.Parser
{
	public sealed class GLOSourceFileParser : SourceFileParserBase
	{
		#region Member fields

		private int _currentLine;
		/// <summary>
		/// -1 means no category column; ParseLanguageDefinitions sets it when it sees a CATEGORY
		/// header.
		/// </summary>
		private int _categorycolumn = -1;
		private List<CultureInfo> _languages;
		private TranslationItem _current;
		private List<string> _lines = new List<string>();

		#endregion

		public GLOSourceFileParser(string path)
		{
			if (!File.Exists(path))
			{
				throw new FileNotFoundException(path);
			}

			m_FilePath = path;
			// Read the file
			string line0 = null;
			using (FileStream fsl = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				// The byte order mark decides the path: Unicode files use StreamReader, others are
				// decoded per column with that language's code page.
				bool bUnicode = IsUnicodeEncoding(GetFileEncoding(fsl));
				StreamReader sr = new StreamReader(fsl,true);
				line0 = sr.ReadLine();
				// Runs before ReadASCIILine, which depends on _languages and _categorycolumn being
				// set.
				_languages = this.ParseLanguageDefinitions(line0, 0, '\t');
				if (bUnicode)
				{
					while (!sr.EndOfStream)
					{
						_lines.Add(sr.ReadLine());
					}
				}
				else
				{
					fsl.Seek(0, SeekOrigin.Begin);
					string temp;
					// Rewinds and discards the header line, since StreamReader may already have
					// buffered past it.
					ReadASCIILine(fsl,out temp);
					while (ReadASCIILine(fsl, out temp))
					{
						_lines.Add(temp);
					}
				}
			}
		}

		private bool ReadASCIILine(FileStream fs, out string retline)
		{
			int langindex = 0;
			StringBuilder sbline = new StringBuilder();
			byte[] linebuf = new byte[2000];
			int bufpos = 0;

			while (true)
			{
				// A line ends at LF or end of file; CR is dropped, and each tab-delimited field is
				// decoded separately.
				int nc = fs.ReadByte();
				// End of file with nothing buffered ends reading; a final line with no LF is still
				// returned.
				if (nc == -1 && bufpos == 0 && sbline.Length == 0)  //EOF
				{
					retline = "";
					return false;
				}
				switch (nc)
				{
					case 13:      // Discard CR because TMX are stored only with linefeed in XML
						continue;
					case 9:       // tab: element end, copy to output
					case 10:      // linefeed: element end, copy to output and return
					case -1:      // EOF : element end, copy to output and return
						if (langindex == _categorycolumn)
						{
							// Category is always Ascii
							sbline.Append(Encoding.GetEncoding(1252).GetChars(linebuf, 0, bufpos));
						}
						else
						{
							// langindex in category columns should not affect the column index of languages
							int realidx = langindex;
							if (_categorycolumn >= 0)
							{
								if (realidx > _categorycolumn)
								{
									// The category column takes no slot in _languages, so later
									// columns shift down by one.
									realidx--; 
								}
							}
							CultureInfo ci = _languages[realidx];
							sbline.Append(Encoding.GetEncoding(ci.TextInfo.ANSICodePage).GetChars(linebuf, 0, bufpos));
						}
						bufpos = 0;
						if (nc == 9)
						{
							sbline.Append('\t');
							langindex++;
							continue;
						}
						else if (nc == 10 || nc == -1)
						{
							retline  = sbline.ToString();
							return true;
						}
						break;
				}
				// Fields over 2000 bytes are cut off silently.
				if (bufpos < 2000)
				{
					linebuf[bufpos++] = (byte)nc;
				}
			} 
		}

		#region ISourceFileParser Member

		public override List<CultureInfo> Languages
		{
			get { return _languages; }
		}

		private string m_FilePath;
		public override string FilePath
		{
			get { return m_FilePath; }
		}
		public override bool MoveNext()
		{
			if (_currentLine >= _lines.Count)
			{
				return false;
			}

			string line = _lines[_currentLine];
			_current = new TranslationItem();
			// An empty line gives a single empty string, not padding for every language.
			if (string.IsNullOrEmpty(line))
			{
				// Insert empty strings for the translation
				_current.AddString(string.Empty);
				_currentLine++;
				return true;
			}
			StringBuilder sb = new StringBuilder();
			int pos = 0;
			int count = 0;
			while (pos < line.Length)
			{
				char c = line[pos];

				if (c == '\t' || pos == line.Length - 1)
				{
					if (c != '\t')
					{
						sb.Append(c);
					}
					if (count == _categorycolumn)
					{
						_current.Category = sb.ToString();
					}
					else
					{
						_current.AddString(sb.ToString());
					}
					sb = new StringBuilder();
					count++;
					pos++;
				}
				else
				{
					if (c == '\\' && pos + 1 < line.Length)
					{
						char n = line[++pos];
						switch (n)
						{
							case 't':
								sb.Append('\t');
								break;
							case 'n':
								sb.Append('\n');
								break;
							case 'r':
								sb.Append('\r');
								break;
							case '\\':
								sb.Append('\\');
								break;
							default:
								sb.Append(c);
								sb.Append(n);
								break;
						}
						// The last char was used as an escape partner, so the field is stored here
						// without counting, or it would be lost.
						if (pos == line.Length-1)
						{
							// Edge-Case:
							// If we've reached now the end of the line, but the last character (we thought it was an escapecharater) should
							// be a value in the last line, we have to append the string in the list directly again. We must not increase
							// the count variable otherwise we would lose one value at last.
							if (count == _categorycolumn)
							{
								_current.Category = sb.ToString();
							}
							else
							{
								_current.AddString(sb.ToString());
							}
						}
					}
					else
					{
						sb.Append(c);
					}
					pos++;
				}
			}
			while (_current.Strings.Count < _languages.Count) _current.AddString(string.Empty);
			_currentLine++;
			return true;
		}

		public override void MoveFirst()
		{
			_currentLine = 0;
			this.MoveNext();
		}

		public override TranslationItem Current
		{
			get { return _current; }
		}

		public override int StringCount
		{
			get { return _lines.Count; }
		}

		/// <summary>
		/// Simulates the MAKELANGID macro
		/// </summary>
		/// <param name="p">The primary language id</param>
		/// <param name="s">The sublanguage id</param>
		/// <returns>The combined language id</returns>
		private static int MAKELANGID(int p, int s)
		{
			// Primary id in the low 10 bits, sublanguage above; MAKELANGID(7, 1) is 0x407.
			return ((ushort)s) << 10 | (ushort)p;
		}
		#endregion

		protected override List<CultureInfo> ParseLanguageDefinitions(string data, int start, char delimiter)
		{
			int pos = start;
			List<CultureInfo> retr = new List<CultureInfo>();
			StringBuilder sb = new StringBuilder();
			try
			{
				while (pos < data.Length)
				{
					char c = data[pos++];
					if (c != delimiter)
					{
						sb.Append(c);
					}
					if (c == delimiter || pos == data.Length)
					{
						string[] idparts = sb.ToString().Split(' ');
						int confId;

						// Header fields are a culture id or "primary sub"; a non-number other than
						// the first CATEGORY is skipped.
						if (int.TryParse(idparts[0], out confId))
						{
							// If there are two values, pass them to the MAKELANGID macro. Otherwise directly pass it to CultureInfo
							if (idparts.Length == 2)
							{
								confId = MAKELANGID(confId, int.Parse(idparts[1]));
							}
							retr.Add(new CultureInfo(confId));
						}
						else if (string.Compare(idparts[0], "CATEGORY", true) == 0 && _categorycolumn == -1)
						{
							// If the language id is not a number, it could be the category. Search for this case currently don't think
							// about other special strings.
							_categorycolumn = retr.Count;
						}
						sb = new StringBuilder();
					}
				}
			}
			catch (FormatException)
			{
				throw new Exception("Wrong language definition in Glossary file");
			}
			catch (NullReferenceException)
			{
				throw new Exception("Empty file Glossary file");
			}
			return retr;
		}
	}
}
