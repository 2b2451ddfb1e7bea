using Pass.AddIn.Core;

namespace AddInComponent
{
    /// <summary>
    /// The host's application tools for code that has no component at hand. The parser sets them
    /// when the framework hands them over.
    /// </summary>
    internal static class StaticApplicationTools
    {
        public static CPAIApplicationTools ApplicationTools
        {
            get;
            set;
        }

        public static void WriteLog(string text, ATLogType type)
        {
            if (ApplicationTools != null)
            {
                ApplicationTools.WriteLog(text, type);
            }
        }
    }
}
