// Stand-in for the host's help-project library (HtmlHelpProject): a help project file (.hhp)
// with the sections the parser reads, written back with its texts translated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace HtmlHelpProject
{
    /// <summary>
    /// The title of [OPTIONS], the entries of [WINDOWS] and the list of [FILES]. Every other line
    /// is written back as it is.
    /// </summary>
    public class ProjectFile
    {
        public string FileName { get; private set; }
        public string Title { get; set; }
        public List<WindowEntry> _WindowEntries = new List<WindowEntry>();
        public List<string> Files = new List<string>();

        public ProjectFile(string filename)
        {
            FileName = filename;
            Process(filename, false);
        }

        /// <summary>Writes the project file with the title and the window entries as they are now.</summary>
        public void TranslateProjectFile(string srcfile, string dstfile, Encoding encoding)
        {
            List<string> lines = Process(srcfile, true);
            Directory.CreateDirectory(Path.GetDirectoryName(dstfile));
            File.WriteAllLines(dstfile, lines.ToArray(), encoding);
        }

        /// <summary>Reads the sections, or with write the lines with the current texts.</summary>
        private List<string> Process(string filename, bool write)
        {
            List<string> lines = new List<string>();
            string section = "";
            int window = 0;
            foreach (string line in File.ReadAllLines(filename, Encoding.Default))
            {
                string text = line.Trim();
                string output = line;
                if (text.StartsWith("["))
                {
                    section = text.ToUpper();
                }
                else if (text.Length == 0 || text.StartsWith(";"))
                {
                }
                else if (section == "[OPTIONS]" && text.StartsWith("Title=", StringComparison.OrdinalIgnoreCase))
                {
                    if (write)
                    {
                        output = "Title=" + Title;
                    }
                    else
                    {
                        Title = text.Substring(6);
                    }
                }
                else if (section == "[WINDOWS]" && text.Contains("="))
                {
                    if (write)
                    {
                        output = _WindowEntries[window++].ToString();
                    }
                    else
                    {
                        _WindowEntries.Add(new WindowEntry(text));
                    }
                }
                else if (section == "[FILES]" && !write)
                {
                    Files.Add(text);
                }
                lines.Add(output);
            }
            return lines;
        }
    }

    /// <summary>
    /// A window definition: type="caption","contents","index","default","home","jump 1 file",
    /// "jump 1 caption","jump 2 file","jump 2 caption",flags...,[left,top,right,bottom],...
    /// </summary>
    public class WindowEntry
    {
        private readonly List<string> _Fields = new List<string>();

        public string WindowType { get; private set; }

        public string Caption
        {
            get { return Text(0); }
            set { _Fields[0] = "\"" + value + "\""; }
        }

        public string Jump1Caption
        {
            get { return Text(6); }
            set { _Fields[6] = "\"" + value + "\""; }
        }

        public string Jump2Caption
        {
            get { return Text(8); }
            set { _Fields[8] = "\"" + value + "\""; }
        }

        public WindowEntry(string line)
        {
            int equals = line.IndexOf('=');
            WindowType = line.Substring(0, equals).Trim();
            // Commas in quotes and in the bracketed position separate nothing.
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            bool bracket = false;
            foreach (char c in line.Substring(equals + 1))
            {
                if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (!quoted && (c == '[' || c == ']'))
                {
                    bracket = (c == '[');
                }
                if (c == ',' && !quoted && !bracket)
                {
                    _Fields.Add(field.ToString());
                    field.Length = 0;
                }
                else
                {
                    field.Append(c);
                }
            }
            _Fields.Add(field.ToString());
        }

        private string Text(int index)
        {
            return (index < _Fields.Count) ? _Fields[index].Trim('"') : "";
        }

        public override string ToString()
        {
            return WindowType + "=" + String.Join(",", _Fields.ToArray());
        }
    }
}
