/*
 * Shared base for concrete memories, built around a TMFramework TranslationMemory and the
 * connection record that describes it. Subclasses supply the lookup and translation operations.
 * The base answers from the connection alone whether the memory is active, indexed or valid, which
 * uses its glossary-type flags allow, and whether a language pair fits. It also offers
 * term-cleaning and case-insensitive search helpers. m_Connection must be set before any of these
 * run. CloseTM marks the connection Closed, closes the memory while ignoring any exception, and
 * drops the reference, so a second call does nothing.
 */
using System;
using System.Text;
using System.Collections;
using System.Linq;

using TMFramework;

using DnDesktopTM.Data;
using DnDesktopTM.Tools;
using DnDesktopTM.Interfaces;

namespace DnDesktopTM.TMInternals
{
    public abstract class BaseTM : IBaseTM
    {
        protected internal TMFramework.TranslationMemory m_TransMem;
        protected internal ITMConnection m_Connection;

        #region IBaseTM members

        public abstract void AutoTranslate (ITranslationReqData reqData,
                                            Pass.AddIn.Core.CPAITranslations trans);
        public virtual bool IsProviderExist(ITranslationProviders providers)
        {
            return false;
        }

        public abstract void GetSyncTerminology (ITerminologyReqData reqData,
                                            Pass.AddIn.Core.CPAITranslations trans);
        public abstract void Translate(ITranslationReqData reqData);
        public abstract void GetConcordances(ITranslationReqData reqData);
        public abstract void GetTerminology(ITerminologyReqData reqData);
        public virtual void StoreTranslation(ITranslationStoreData storeData)
        {
        }
        #endregion

        #region Other Public public methods

            public bool IsActiveTM() 
            { 
                return m_Connection.Active; 
            }
            
            /// <summary>
            /// Every state except NoIndex counts, so Indexing and Error also return true.
            /// </summary>
            public bool IsIndexedTM()
            {
                if( m_Connection.State != TMState.NoIndex)
                    return true;
                return false;
            }

            /// <summary>
            /// Indexed, Opened, Invalid and Closed count as valid; Indexing, Error and NoIndex do
            /// not.
            /// </summary>
            public bool IsValidTM()
            {
                if( m_Connection.State == TMState.Indexed ||
                    m_Connection.State == TMState.Opened ||
                    m_Connection.State == TMState.Invalid ||
                    m_Connection.State == TMState.Closed)
                    return true;
                return false;
            }

            /// <summary>
            /// True when either the AutoTranslation or the FuzzyMatch flag is set; the other For
            /// methods each test a single flag.
            /// </summary>
            public bool ForTranslation()
            {
                return ((m_Connection.GlossaryType & (TMGlossaryType.AutoTranslation | TMGlossaryType.FuzzyMatch)) == 0) ? false : true;
            }

            public bool ForConcordance()
            {
                return ((m_Connection.GlossaryType & (TMGlossaryType.Concordance)) == 0) ? false : true;
            }

            public bool ForTerminology()
            {
                return ((m_Connection.GlossaryType & (TMGlossaryType.Terminology)) == 0) ? false : true;
            }

            public bool ForBlockedWord()
            {
                return ((m_Connection.GlossaryType & (TMGlossaryType.BlockedWords)) == 0) ? false : true;
            }
        #endregion

        #region Private internal methods

            /// <summary>
            /// Keeps the low 10 bits of the value's low 16 bits, e.g. 0x0407 gives 0x007, and
            /// 0x0807 gives the same 0x007.
            /// </summary>
            static private int PRIMARYLANGID(int lcid)
            {
                return ((ushort)lcid & 0x3ff);
            }

            /// <summary>
            /// Two ids are equal when they are identical or one is the primary id of the other. So
            /// 0x0407 and 0x007 match, but 0x0407 and 0x0807 do not, even though both reduce to
            /// 0x007.
            /// </summary>
            private bool CheckLanguageEqual(int orglang, int compLang)
            {
                return ((orglang == compLang || orglang == PRIMARYLANGID(compLang) || compLang == PRIMARYLANGID(orglang)) ? true : false);
            }

            private bool CheckSourceLanguage(int srcLang)
            {
                return CheckLanguageEqual(srcLang, m_Connection.SourceLanguage.LCID);
            }

            private bool CheckTargetLanguage(int trgLang)
            {
                foreach (PLanguage lang in m_Connection.TargetLanguages)
                {
                    if (CheckLanguageEqual(trgLang, lang.LCID))
                        return true;
                }
                return false;
            }
            public virtual bool IsLanguageMatch(int srcLang, int trgLang)
            {
                if (CheckSourceLanguage(srcLang)
                    && CheckTargetLanguage(trgLang))
                {
                    return true;
                }
                return false;
            }
            /// <summary>
            /// Returns the connection's own id for the requested target, preferring an exact match
            /// to a primary-id match. With targets 0x0407 and 0x007, asking for 0x0407 returns
            /// 0x0407 from the first pass, and asking for 0x0807 returns 0x007 from the second.
            /// Returns 0 when nothing matches.
            /// </summary>
            public virtual int GetGlossaryTargetLanguage(int targetLang)
            {
                foreach (PLanguage lang in m_Connection.TargetLanguages)
                {
                    if (targetLang == lang.LCID)
                        return lang.LCID;
                }
                foreach (PLanguage lang in m_Connection.TargetLanguages)
                {
                    if (targetLang == PRIMARYLANGID(lang.LCID) 
                        || lang.LCID == PRIMARYLANGID(targetLang))
                    {
                        return lang.LCID;
                    }
                }
                return 0;
            }

            /// <summary>
            /// Strips mnemonic markers and shortcut text from a term. An '&amp;' or '_' followed by
            /// a non-space character is dropped, and a space followed by another space is dropped
            /// so that runs collapse to one. The string ends at a tab followed by Alt, Ctrl or
            /// Shift: "&amp;File\tCtrl+O" becomes "File". The last character is always kept, so a
            /// trailing '&amp;' stays; a null string throws.
            /// </summary>
            protected string CleanTermString(string str)
            {
                StringBuilder builder = new StringBuilder();
                int i = 0;

                while (i < str.Length)
                {
                    char c = str[i];
                    if (c == '\t')
                    {
                        if ((i+3 < str.Length && str.Substring(i+1, 3) == "Alt") ||
                            (i+4 < str.Length && str.Substring(i+1, 4) == "Ctrl") ||
                            (i+5 < str.Length && str.Substring(i+1, 5) == "Shift"))
                            break;
                    }
                    else if (i+1 < str.Length)
                    {
                        if (c == '&' || c == '_')
                        {
                            if (str[i+1] != ' ')
                            {
                                i++;
                                continue;
                            }
                        }

                        if (c == ' ' && str[i+1] == ' ')
                        {
                            i++;
                            continue;
                        }
                    }
                    builder.Append(c);
                    i++;
                }
                return builder.ToString();
            }

            /// <summary>
            /// Returns every start index of matchStr in searchedStr from startPos on, comparing
            /// lower-cased copies. It steps one character past each hit, so overlaps count: "aa" in
            /// "Aaa" gives 0 and 1. An empty matchStr matches at every position from startPos
            /// through the last character.
            /// </summary>
            protected static int[] FindAll(string matchStr, string searchedStr, int startPos)
            {
                int result = -1;
                ArrayList indexList = new ArrayList();

                matchStr = matchStr.ToLower ();
                searchedStr = searchedStr.ToLower ();

                do
                {
                    result = searchedStr.IndexOf(matchStr, startPos);
                    if (result > -1)
                    {
                        startPos = result + 1;
                        indexList.Add (result);
                    }
                } while (result > -1 && startPos < searchedStr.Length);

                return (Int32[])indexList.ToArray(typeof(Int32));
            }
            
        #endregion
      
        #region IDispoable

        public virtual void CloseTM()
        {
            if (m_TransMem != null)
            {
                m_Connection.State = TMState.Closed ;
                
                try
                {
                    m_TransMem.Close();
                }
                catch(Exception)
                {
                }

                m_TransMem = null;
            }
        }
        /// <summary>
        /// Logs at error level with source as the logger's user id; nothing is written before the
        /// logger is initialized.
        /// </summary>
        protected void WriteErrorLog(string source, Exception ex)
        {
            AddinLogger.Singleton().LogMessage(source, ex, PExceptionLogger.eLogLevel.LOGERROR);
        }

        #endregion

        public void Dispose()
        {
            CloseTM();
        }
    }
}
