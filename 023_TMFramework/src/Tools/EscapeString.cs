using System;
using System.Text;

namespace TMFramework.Tools
{
	public static class EscapeString
	{

		/// <summary>
		/// Converts a string to its C/C++ character-escape-coded equivalent.
		/// </summary>
		/// <param name="str">The string containing possibly unsafe literals.</param>
		/// <returns>The escaped string.</returns>
		public static string ConvertToEscSeq(string str)
		{

			// Backslash is escaped too, so output can be reversed by ConvertFromEscSeq without
			// ambiguity.
			char[] escapeCharacters = new char[] { '\\', '\n', '\r', '\t' };

			// Scan the string once for a special character before allocating room
			// so we don't hit calls unless the string actually needs to be converted.
			if (str.IndexOfAny(escapeCharacters) == -1)
				return str;

			// 20 extra chars of slack for the two-char escapes before the builder must grow.
			StringBuilder buf = new StringBuilder(str.Length + 20);

			// scan from left to right.
			int pos = 0;
			for (;;)
			{

				// assume that most strings will not have the majority of its content requiring an excape sequence.
				int escape = str.IndexOfAny(escapeCharacters, pos);
				if (escape == -1)
				{
					buf.Append(str, pos, str.Length - pos);
					break;
				}

				// Append all the content until the character is met.
				buf.Append(str, pos, escape - pos);

				// determine which character is being substituted
				switch (str[escape])
				{
					case '\n': buf.Append("\\n"); break;
					case '\r': buf.Append("\\r"); break;
					case '\t': buf.Append("\\t"); break;
					case '\\': buf.Append("\\\\"); break;
				}

				// next itr
				pos = escape + 1;
			}

			return buf.ToString();
		} // endproc: ConvertToEscSeq

		/// <summary>
		/// Converts a character escaped string to a regular string.
		/// </summary>
		/// <param name="str">The string with chacter escape characters in it.</param>
		/// <returns>Parsed string</returns>
		public static string ConvertFromEscSeq(string str)
		{

			// Scan the string once for a special character before allocating room
			// so we don't hit calls unless the string actually needs to be converted.
			if (str.IndexOf('\\') == -1)
				return str;

			StringBuilder buf = new StringBuilder(str.Length + 20);

			// scan from left to right.
			int pos = 0;
			for (;;)
			{

				// assume that most strings will not have the majority of its content requiring an excape sequence.
				int escape = str.IndexOf('\\', pos);
				// A trailing lone backslash is copied literally, not treated as an escape.
				if (escape == -1 || escape == str.Length - 1)
				{
					buf.Append(str, pos, str.Length - pos);
					break;
				}

				// Append all the content until the escape sequence is met.
				buf.Append(str, pos, escape - pos);

				// determine which character is being substituted
				switch (str[escape + 1])
				{
					// Unknown escapes like \x produce nothing: both chars are dropped, since pos
					// still advances by 2.
					case 'n': buf.Append("\n"); break;
					case 'r': buf.Append("\r"); break;
					case 't': buf.Append("\t"); break;
					case '\\': buf.Append("\\"); break;
				}

				// next itr
				pos = escape + 2;
			}

			return buf.ToString();
		} // endproc: ConvertFromEscSeq

	} // endclass: EscapeString
} // endnamespace: TMFramework.Tools
