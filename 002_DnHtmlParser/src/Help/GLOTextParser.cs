using DnHtmlParser.Util;

namespace DnHtmlParser.Help
{
    /// <summary>
    /// A glossary in text form: one "term=definition" line an entry. Term and definition are
    /// texts, with the token IDs "n.Term" and "n.Definition" for the n-th entry.
    /// </summary>
    internal class GLOTextParser
    {
        private readonly HHPFileParser _Parser;

        public GLOTextParser(HHPFileParser parser)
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
            int entry = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                int equals = lines[i].IndexOf('=');
                if (equals > 0)
                {
                    entry++;
                    lines[i] = file.HandleText(entry + ".Term", lines[i].Substring(0, equals).Trim()) + "="
                        + file.HandleText(entry + ".Definition", lines[i].Substring(equals + 1).Trim());
                }
            }
            file.WriteLines(lines);
        }
    }
}
