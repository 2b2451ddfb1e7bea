/*
 * Forwards each translation callback to the application tools object. The translation and
 * concordance calls also pass the add-in given at construction, so their results are tied to it.
 */
using System.Linq;
using Pass.AddIn.Core;

namespace DrameLio.Data
{
    class TranslationsCallback : DrameLio.Contracts.ITranslationsCallback
    {

        CPAIAddIn _addin;
        CPAIApplicationTools _applicationTools;
        public TranslationsCallback(CPAIApplicationTools applicationTools, CPAIAddIn addin)
        {
            _applicationTools = applicationTools;
            _addin = addin;
        }

        public void WriteLog(string message, PEMsgLogType type)
        {
            // Only LogError maps to an error entry; every other log type is written as
            // information.
            _applicationTools.WriteLog(message, (type == PEMsgLogType.LogError) ? ATLogType.Error : ATLogType.Information);
        }

        public void SendTranslation(int cookie, string trnstr, string srcstr, int match, string origin)
        {
            _applicationTools.SendTranslation(_addin, cookie, trnstr, srcstr, match, origin);
        }

        public void SendConcordance(int cookie, string srcstr, int from, int len, string trnstr, int match, string origin)
        {
            _applicationTools.SendConcordance(_addin, cookie, srcstr, from, len, trnstr, match, origin);
        }
    }
}
