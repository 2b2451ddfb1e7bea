using Pass.AddIn.Core;

namespace DnExcelParser
{
    /// <summary>
    /// The add-in that parses Excel sheets; its parser component is ExcelParser.
    /// </summary>
    public class AddIn : Pass.AddIn.Framework.AddIn
    {
        public override int Initialize(CPAIInit init, CPAIApplicationTools apptools, CPAIAddIn addin)
        {
            init.Ident = "DnExcelParser";
            init.Name = "Excel Parser";
            init.InfoText = "Parses string lists in Excel sheets.";
            return 0;
        }
    }
}
