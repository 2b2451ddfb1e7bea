// Stand-in for the host's HTML library (Pass.HtmlEditor): the options, the parser and the
// resource handler that hand the texts of an HTML page to the host and write the page back
// translated. The HTML itself is read and written by HtmlAgilityPack.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using Pass.AddIn.Core;

namespace Pass.HtmlEditor
{
    public class ParsingOptions
    {
        /// <summary>Comments (&lt;!-- --&gt;) are left out of the written page.</summary>
        public bool DeleteComments { get; set; }

        /// <summary>The description and keywords of the page's meta tags are texts too.</summary>
        public bool ExtractMetaData { get; set; }
    }

    /// <summary>
    /// Reads a page from the stream and lists the files it references (href and src, without
    /// anchor or query).
    /// </summary>
    public class HtmlParser : IDisposable
    {
        public HtmlDocument Document { get; private set; }
        public ParsingOptions Options { get; private set; }
        public List<string> RefFiles { get; private set; }

        public HtmlParser(Stream stream, Encoding encoding, ParsingOptions options)
        {
            Options = options;
            Document = new HtmlDocument();
            Document.OptionOutputOriginalCase = true;
            Document.Load(stream, encoding);
            RefFiles = new List<string>();
            foreach (HtmlNode node in Document.DocumentNode.Descendants())
            {
                foreach (HtmlAttribute attribute in node.Attributes)
                {
                    if (attribute.Name != "href" && attribute.Name != "src")
                    {
                        continue;
                    }
                    string file = HtmlEntity.DeEntitize(attribute.Value).Split('#', '?')[0];
                    if (file.Length > 0 && !RefFiles.Contains(file))
                    {
                        RefFiles.Add(file);
                    }
                }
            }
        }

        public void Dispose()
        {
            Document = null;
        }
    }

    /// <summary>
    /// Hands the texts of a parsed page to a resource as tokens: the text between tags (not in
    /// script or style), the alt and title attributes and, with ExtractMetaData, the content of
    /// the description and keywords meta tags. The tokens are numbered in document order.
    /// </summary>
    public class ResourceHandler
    {
        private readonly HtmlParser _Parser;

        public ResourceHandler(HtmlParser parser)
        {
            _Parser = parser;
        }

        /// <summary>
        /// When transforming, each text takes the token's replacement text and the page is
        /// written to dstpath in code page cp. Options other than the parser's may be given.
        /// </summary>
        public void HandleData(CPAIResource resource, enmParsingTypes action, int cp, string dstpath, ParsingOptions options)
        {
            options = options ?? _Parser.Options;
            int id = 0;
            foreach (HtmlNode node in _Parser.Document.DocumentNode.Descendants().ToList())
            {
                if (node.NodeType == HtmlNodeType.Comment)
                {
                    if (options.DeleteComments && ((HtmlCommentNode)node).Comment.StartsWith("<!--"))
                    {
                        node.Remove();
                    }
                }
                else if (node.NodeType == HtmlNodeType.Text)
                {
                    if (node.ParentNode.Name == "script" || node.ParentNode.Name == "style")
                    {
                        continue;
                    }
                    string raw = ((HtmlTextNode)node).Text;
                    string text = HtmlEntity.DeEntitize(raw).Trim();
                    if (text.Length == 0)
                    {
                        continue;
                    }
                    string translation = HandleText(resource, action, ++id, text);
                    if (translation != null)
                    {
                        ((HtmlTextNode)node).Text = raw.Substring(0, raw.Length - raw.TrimStart().Length) + Encode(translation) + raw.Substring(raw.TrimEnd().Length);
                    }
                }
                else
                {
                    foreach (HtmlAttribute attribute in node.Attributes.ToList())
                    {
                        bool meta = options.ExtractMetaData && node.Name == "meta" && attribute.Name == "content"
                            && (node.GetAttributeValue("name", "").ToLower() == "description" || node.GetAttributeValue("name", "").ToLower() == "keywords");
                        string text = HtmlEntity.DeEntitize(attribute.Value).Trim();
                        if ((meta || attribute.Name == "alt" || attribute.Name == "title") && text.Length > 0)
                        {
                            string translation = HandleText(resource, action, ++id, text);
                            if (translation != null)
                            {
                                attribute.Value = Encode(translation);
                            }
                        }
                    }
                }
            }

            if (action == enmParsingTypes.EnTransforming && dstpath != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(dstpath));
                _Parser.Document.Save(dstpath, Encoding.GetEncoding(cp));
            }
        }

        /// <summary>The translation when transforming, else null.</summary>
        private static string HandleText(CPAIResource resource, enmParsingTypes action, int id, string text)
        {
            CPAIToken token = resource.GetToken(0, false);
            token.SetProperty(enmTokenProperties.EnToken, id.ToString());
            token.SetProperty(enmTokenProperties.EnReplacementText, text);
            resource.HandleToken();
            return (action == enmParsingTypes.EnTransforming) ? (string)token.GetProperty(enmTokenProperties.EnReplacementText) : null;
        }

        private static string Encode(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }
    }
}
