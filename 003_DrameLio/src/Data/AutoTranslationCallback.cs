using Pass.AddIn.Core;
using DrameLio.Contracts;

namespace DrameLio.Data
{
    /// <summary>
    /// Hands the hits of a pre-translation straight to the host's translations object of the
    /// request.
    /// </summary>
    public class AutoTranslationCallback : IAutoTranslationCallback
    {
        private CPAITranslations _trans;

        public AutoTranslationCallback(CPAITranslations trans)
        {
            _trans = trans;
        }

        /// <summary>
        /// The host tells through SendTranslation's result when it wants no more.
        /// </summary>
        public bool Continue()
        {
            return true;
        }

        public uint SendTranslation(string srcstr, string trnstr, int match, string origin)
        {
            return _trans.AddTranslation(srcstr, trnstr, match, origin);
        }
    }
}
