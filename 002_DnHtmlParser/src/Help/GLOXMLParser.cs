using System.Xml;
using DnHtmlParser.Util;

namespace DnHtmlParser.Help
{
    /// <summary>
    /// A glossary in XML form: &lt;glossary&gt;&lt;glossentry&gt;&lt;term&gt;...&lt;/term&gt;
    /// &lt;definition&gt;...&lt;/definition&gt;&lt;/glossentry&gt;... Term and definition are
    /// texts, with the token IDs "n.Term" and "n.Definition" for the n-th entry.
    /// </summary>
    internal class GLOXMLParser
    {
        public void Parse(HHPFileParser parser, string relpath)
        {
            HelpFileResource file = new HelpFileResource(parser, relpath);
            if (file.Declined)
            {
                return;
            }
            XmlDocument doc = file.ReadXml();
            int entry = 0;
            foreach (XmlNode glossentry in doc.SelectNodes("/glossary/glossentry"))
            {
                entry++;
                foreach (XmlNode node in glossentry.SelectNodes("term|definition"))
                {
                    string id = entry + (node.Name == "term" ? ".Term" : ".Definition");
                    node.InnerText = file.HandleText(id, node.InnerText.Trim());
                }
            }
            file.WriteXml(doc);
        }
    }
}
