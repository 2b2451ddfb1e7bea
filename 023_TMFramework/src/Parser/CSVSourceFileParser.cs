/*
 * Parses a tab-separated translation file into TranslationItem records. The constructor throws
 * unless the reader reports UTF-8, UTF-16 or UTF-32, reads language IDs from the header line
 * starting at character 3, and buffers every other line. Each MoveNext call turns the next
 * buffered line into Current.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using TMFramework.Contracts;

namespace TMFramework.Parser
{
	public sealed class CSVSourceFileParser : SourceFileParserBase
	{
		#region Member fields

		private int _currentLine;
		private List<CultureInfo> _languages;
		private TranslationItem _current;
		private List<string> _lines = new List<string>();
        
		#endregion

		public CSVSourceFileParser(string path)
		{
			if (!File.Exists(path))
			{
				throw new FileNotFoundException(path);
			}

			m_FilePath = path;

			// Read the file
			string line0 = null;
			using (FileStream fsl = new FileStream(path, FileMode.Open, FileAccess.Read))
			using (StreamReader sr = new StreamReader(fsl))
			{
				// Only Unicode is allowed
				if (!IsUnicodeEncoding(sr.CurrentEncoding))
				{
					throw new Exception("Requires Unicode encoding");
				}

				line0 = sr.ReadLine();
				_languages = this.ParseLanguageDefinitions(line0, 3, '\t');
				while (!sr.EndOfStream)
				{
					_lines.Add(sr.ReadLine());
				}
			}
		}

		#region ISourceFileParser Member

		public override List<CultureInfo> Languages
		{
			get { return _languages; }
		}

		public override bool MoveNext()
		{
			if (_currentLine >= _lines.Count)
			{
				return false;
			}
			string line = _lines[_currentLine];
			int pos = 0;
			StringBuilder sb = new StringBuilder();
			// The first field is the item key and runs up to the first tab or the end of the line.
			while (pos < line.Length && line[pos] != '\t')
			{
				sb.Append(line[pos++]);
			}
			_current = new TranslationItem(sb.ToString());
			pos++;
			sb = new StringBuilder();
			int count = 0;
			while (pos < line.Length)
			{
				char c = line[pos];

				// A field ends at a tab or at the last character; for "k\ta\tb" the key is "k",
				// "a" is added at the second tab and "b" at the last character.
				if (c == '\t' || pos == line.Length - 1)
				{
					if (c != '\t')
					{
						sb.Append(c);
					}
					_current.AddString(sb.ToString());
					sb = new StringBuilder();
					pos++;
					count++;
				}
				else
				{
					// Decodes \t, \n, \r and \\; any other escaped character keeps both the
					// backslash and that character.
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
					}
					else
					{
						sb.Append(c);
					}
					pos++;
				}
			}
			// Adds the final field when an escape sequence consumed the last character, because
			// that path skips the end-of-line check above.
			if (sb.Length > 0)
			{
				_current.AddString(sb.ToString());
				count++;
			}
			// Pads with empty strings up to the language count; two languages with one field get
			// one empty string added.
			while (count++ < _languages.Count)
			{
				_current.AddString(string.Empty);
			}
			_currentLine++;
			return true;
		}

		/// <summary>
		/// Rewinds and loads the first line into Current, discarding MoveNext's result.
		/// </summary>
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

		private string m_FilePath;
		public override string FilePath
		{
			get { return m_FilePath; }
		}
		#endregion
	}
}
