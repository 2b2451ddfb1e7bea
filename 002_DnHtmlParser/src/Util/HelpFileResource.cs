using System.IO;
using System.Text;
using System.Xml;

using DnHtmlParser.Help;
using PslCom = Pass.AddIn.Core;

namespace DnHtmlParser.Util
{
    /// <summary>
    /// A text or XML file of a help project (glossary, language file, word lists) as one
    /// resource: its texts go to the host as tokens and, when transforming, the file is written
    /// under the target folder with the translations. Text files are read in CodePage1 and
    /// written in CodePage2 of the list info, as HTML pages are; XML files keep their declared
    /// encoding.
    /// </summary>
    public class HelpFileResource
    {
        private readonly HHPFileParser _Parser;
        private readonly string _RelPath;
        private readonly PslCom.CPAIResource _Resource;
        private readonly PslCom.CPAIListInfo _ListInfo;

        public HelpFileResource(HHPFileParser parser, string relpath)
        {
            _Parser = parser;
            _RelPath = relpath;
            _Resource = parser.CustomFile.HandleResource("Data", relpath, 0, 0);
            bool autolistinfo = false;
            _ListInfo = parser.CustomFile.GetListInfo(ref autolistinfo);
        }

        /// <summary>
        /// The host declined the file: nothing is handed over or written.
        /// </summary>
        public bool Declined
        {
            get { return _Resource == null; }
        }

        private bool Transforming
        {
            get { return _Parser.Action == PslCom.enmParsingTypes.EnTransforming; }
        }

        /// <summary>
        /// Hands one text over. Returns the translation when transforming, else the text.
        /// </summary>
        public string HandleText(string id, string text)
        {
            PslCom.CPAIToken t = _Resource.GetToken(0, false);
            t.SetProperty(PslCom.enmTokenProperties.EnToken, id);
            t.SetProperty(PslCom.enmTokenProperties.EnReplacementText, text);
            _Resource.HandleToken();
            if (Transforming)
            {
                return (string)(t.GetProperty(PslCom.enmTokenProperties.EnReplacementText));
            }
            return text;
        }

        public string[] ReadLines()
        {
            return File.ReadAllLines(_Parser.PathHelper.GetSourceFilePath(_RelPath), Encoding.GetEncoding(_ListInfo.CodePage1));
        }

        public void WriteLines(string[] lines)
        {
            string dstpath = TargetPath();
            if (dstpath != null)
            {
                File.WriteAllLines(dstpath, lines, Encoding.GetEncoding(_ListInfo.CodePage2));
            }
        }

        public XmlDocument ReadXml()
        {
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.Load(_Parser.PathHelper.GetSourceFilePath(_RelPath));
            return doc;
        }

        public void WriteXml(XmlDocument doc)
        {
            string dstpath = TargetPath();
            if (dstpath != null)
            {
                doc.Save(dstpath);
            }
        }

        /// <summary>
        /// The target file with its folder made, or null when not transforming.
        /// </summary>
        private string TargetPath()
        {
            if (!Transforming)
            {
                return null;
            }
            string dstpath = _Parser.PathHelper.GetTargetFilePath(_RelPath);
            Directory.CreateDirectory(Path.GetDirectoryName(dstpath));
            return dstpath;
        }
    }
}
