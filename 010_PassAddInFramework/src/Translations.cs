/*
 * Gives an abstract translations component a do-nothing default for each translation memory and
 * terminology call, so a subclass overrides only the ones it serves. Lookups such as Translate,
 * GetConcordances and the terminology searches are meant to write their results into the
 * CPAITranslations they are passed. The defaults add nothing to it and return 0,
 * GetTransConnection returns false, and ActivateTransConnection does nothing.
 */
using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Manages the Add-In translations: translation memories and terminology (tag translations).
    /// </summary>
    public abstract class Translations : AddInComponentWithInstance
    {
        /// <summary>
        /// Translates a string; the results go back through trans.
        /// </summary>
        public virtual uint Translate(string str, int minmatch, int maxcount, CPAITranslations trans)
        {
            return 0;
        }

        /// <summary>
        /// Takes the same minmatch and maxcount limits as Translate; the default ignores all of
        /// them.
        /// </summary>
        public virtual uint GetConcordances(string str, int minmatch, int maxcount, CPAITranslations trans)
        {
            return 0;
        }

        public virtual uint StoreTranslation(string srcstr, string trnstr, int lang1, int lang2, int cat)
        {
            return 0;
        }

        /// <summary>
        /// Describes the connection at inx; false when there is none.
        /// </summary>
        public virtual bool GetTransConnection(int inx, CPAITransConnection connection)
        {
            return false;
        }

        /// <summary>
        /// The default ignores id, type and bActive, so nothing is switched on or off.
        /// </summary>
        public virtual void ActivateTransConnection(string id, TranslationType type, bool bActive)
        {
        }

        public virtual uint GetTranslateData(CPAITranslateData transData)
        {
            return 0;
        }

        /// <summary>
        /// Unlike GetSyncTerminology, this call also takes a cookie, which the default ignores.
        /// </summary>
        public virtual uint GetTerminology(string str, CPAITranslations trans, int cookie)
        {
            return 0;
        }

        public virtual uint GetSyncTerminology(string str, CPAITranslations trans)
        {
            return 0;
        }

        public virtual uint SearchTerminology(string term, CPAITranslations trans)
        {
            return 0;
        }

        public virtual uint LookupTerminology(string str, int lang1, int lang2)
        {
            return 0;
        }

        /// <summary>
        /// The store calls pass source and target text with two language numbers, and
        /// StoreTranslation also passes cat; the defaults discard them all.
        /// </summary>
        public virtual uint StoreTerminology(string src, string trn, int lang1, int lang2)
        {
            return 0;
        }
    }
}
