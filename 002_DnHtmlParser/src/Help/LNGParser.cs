/*
 * Reads a language file line by line, keeping the current [section] name. Each key=value line with
 * a non-blank value is handed to the host, and the line is written back with its key part as found
 * plus the returned text.
 */
using DnHtmlParser.Util;

namespace DnHtmlParser.Help
{
    /// <summary>
    /// A language file in text form: [section] lines and key=value lines, ';' starting a comment.
    /// The value is the text and "section.key" the token ID.
    /// </summary>
    internal class LNGParser
    {
        private readonly HHPFileParser _Parser;

        public LNGParser(HHPFileParser parser)
        {
            _Parser = parser;
        }

        public void Parse(string relpath)
        {
            HelpFileResource file = new HelpFileResource(_Parser, relpath);
            if (file.Declined)
            {
                return;
            }
            string[] lines = file.ReadLines();
            string section = "";
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                // The '=' index is taken on the untrimmed line because key and value are cut from
                // it: "  Open = Open file" under [File] gives ID "File.Open" and keeps "  Open ="
                // before the text.
                int equals = lines[i].IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                }
                else if (!line.StartsWith(";") && equals > 0 && lines[i].Substring(equals + 1).Trim().Length > 0)
                {
                    string id = section + "." + lines[i].Substring(0, equals).Trim();
                    lines[i] = lines[i].Substring(0, equals + 1) + file.HandleText(id, lines[i].Substring(equals + 1).Trim());
                }
            }
            file.WriteLines(lines);
        }
    }
}
