using System.Xml;
using DnHtmlParser.Util;

namespace DnHtmlParser.Help
{
    /// <summary>
    /// A phrase or word list in XML form: the texts of the item elements below the root element,
    /// for example &lt;stopwordlist&gt;&lt;word&gt;a&lt;/word&gt;... The token ID is the item's
    /// number.
    /// </summary>
    internal class SimpleXMLParser
    {
        private readonly HHPFileParser _Parser;
        private readonly string _Root;
        private readonly string _Item;

        public SimpleXMLParser(HHPFileParser parser, string root, string item)
        {
            _Parser = parser;
            _Root = root;
            _Item = item;
        }

        public void Parse(string relpath)
        {
            HelpFileResource file = new HelpFileResource(_Parser, relpath);
            if (file.Declined)
            {
                return;
            }
            XmlDocument doc = file.ReadXml();
            int i = 0;
            foreach (XmlNode node in doc.SelectNodes("/" + _Root + "//" + _Item))
            {
                node.InnerText = file.HandleText((++i).ToString(), node.InnerText.Trim());
            }
            file.WriteXml(doc);
        }
    }
}
