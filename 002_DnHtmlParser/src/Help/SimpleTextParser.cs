using DnHtmlParser.Util;

namespace DnHtmlParser.Help
{
    /// <summary>
    /// A phrase or word list in text form (.phr, .ign, .stp): one entry a line. The token ID is
    /// the line number; blank lines stay as they are.
    /// </summary>
    internal class SimpleTextParser
    {
        private readonly HHPFileParser _Parser;

        public SimpleTextParser(HHPFileParser parser)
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
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length > 0)
                {
                    lines[i] = file.HandleText((i + 1).ToString(), lines[i].Trim());
                }
            }
            file.WriteLines(lines);
        }
    }
}
