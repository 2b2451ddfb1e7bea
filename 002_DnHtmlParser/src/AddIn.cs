using Pass.AddIn.Core;

namespace DnHtmlParser
{
    /// <summary>
    /// The add-in that parses HTML files and help projects; its parser component is HtmlFileParser.
    /// </summary>
    public class AddIn : Pass.AddIn.Framework.AddIn
    {
        public override int Initialize(CPAIInit init, CPAIApplicationTools apptools, CPAIAddIn addin)
        {
            init.Ident = "DnHtmlParser";
            init.Name = "HTML Parser";
            init.InfoText = "Parses HTML files and help projects (.hhp).";
            return 0;
        }
    }
}
