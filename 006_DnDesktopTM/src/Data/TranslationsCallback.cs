/*
 * Adapts the host's application tools to ITranslationsCallback, so TM code can report without
 * holding host objects. Each Send method puts the stored add-in first and passes the rest through
 * unchanged, cookie included.
 */
using Pass.AddIn.Core;

using DnDesktopTM.Interfaces;

namespace DnDesktopTM.Data
{
    /// <summary>
    /// Hands results and log entries to the host's application tools, as this add-in's.
    /// </summary>
    public class TranslationsCallback : ITranslationsCallback
    {
        private CPAIApplicationTools m_ApplicationTools;
        private CPAIAddIn m_AddIn;

        /// <summary>
        /// GlossaryTranslator.Initialize builds this object from its own ApplicationTools and
        /// PAIAddIn; both are kept for the object's lifetime.
        /// </summary>
        public TranslationsCallback(CPAIApplicationTools applicationTools, CPAIAddIn addin)
        {
            m_ApplicationTools = applicationTools;
            m_AddIn = addin;
        }

        public void WriteLog(string message, ATLogType type)
        {
            m_ApplicationTools.WriteLog(message, type);
        }

        public void SendTranslation(int cookie, string trnstr, string srcstr, int match, string origin)
        {
            // Here trnstr comes before srcstr, following the host call's order.
            m_ApplicationTools.SendTranslation(m_AddIn, cookie, trnstr, srcstr, match, origin);
        }

        public void SendConcordance(int cookie, string srcstr, int from, int len, string trnstr, int match, string origin)
        {
            // from and len mark the hit inside srcstr; GlossaryTM passes the searched text's
            // length as len.
            m_ApplicationTools.SendConcordance(m_AddIn, cookie, srcstr, from, len, trnstr, match, origin);
        }

        public void SendTerminology(int cookie, string srcstr, int from, int len, string trnstr, string origin)
        {
            m_ApplicationTools.SendTerminology(m_AddIn, cookie, srcstr, from, len, trnstr, origin);
        }
    }
}
