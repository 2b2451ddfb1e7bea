/*
 * Base for parsers that find object blocks and their param tags in HTML, with each subclass
 * supplying Parse.
 */
using DnHtmlParser.Admin;
using Pass.AddIn.Core;
using System.Text.RegularExpressions;
using DnHtmlParser.Util;

namespace DnHtmlParser.Help
{
    internal abstract class AbstractHHParser
    {
        /// <summary>
        /// Singleline lets the dot cross newlines, so group 1 lazily captures each object's inner
        /// text across lines.
        /// </summary>
        protected Regex MatchObjectPattern = new Regex("<object.+?>(.+?)</object>", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);
        /// <summary>
        /// Matches only name-then-value in double quotes; group 1 is name, group 2 value.
        /// </summary>
        protected Regex MatchParamPattern=new Regex("<param name=\"(.+?)\" value=\"(.+?)\">", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        abstract public long Parse(HHPPathHelper pathhelper, string relfilepath, enmParsingTypes action, CPAICustomFile customFile); 
        protected class Set
        {
            public int Position { get; set; }
            public int Length { get; set; }
        }
        protected enum HHParameterType { Unknown, Name, Local };
    }
}
