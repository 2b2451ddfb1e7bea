using System.Xml;
using DnHtmlParser.Util;

namespace DnHtmlParser.Help
{
    /// <summary>
    /// A language file in XML form: every element that holds text only is a text. Its token ID is
    /// the path of element names from the root, each with its name attribute where it has one,
    /// for example "LngFile/Section[Toolbar]/String[Contents]".
    /// </summary>
    internal class LNGXMLParser
    {
        public void Parse(HHPFileParser parser, string relpath)
        {
            HelpFileResource file = new HelpFileResource(parser, relpath);
            if (file.Declined)
            {
                return;
            }
            XmlDocument doc = file.ReadXml();
            foreach (XmlElement element in doc.SelectNodes("//*[not(*)]"))
            {
                if (element.InnerText.Trim().Length > 0)
                {
                    element.InnerText = file.HandleText(Id(element), element.InnerText.Trim());
                }
            }
            file.WriteXml(doc);
        }

        private static string Id(XmlElement element)
        {
            string id = element.HasAttribute("name") ? element.Name + "[" + element.GetAttribute("name") + "]" : element.Name;
            XmlElement parent = element.ParentNode as XmlElement;
            return (parent == null) ? id : Id(parent) + "/" + id;
        }
    }
}
