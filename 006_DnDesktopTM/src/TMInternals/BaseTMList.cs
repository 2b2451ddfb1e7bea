using System;
using System.Collections.Generic;

using Pass.AddIn.Core;
using DnDesktopTM.Data;
using DnDesktopTM.Interfaces;

namespace DnDesktopTM.TMInternals
{
    /// <summary>
    /// The TMs of one thread, keyed by file path. A search goes to each TM that is active, has a
    /// valid index, is used for that search, matches the request's languages and, for a job, is
    /// one of the job's providers. The thread that owns the list locks it; the searches of the
    /// thread's own jobs lock it here.
    /// </summary>
    public class BaseTMList
    {
        protected ITranslationsCallback m_Callback;
        protected Dictionary<string, GlossaryTM> m_TMList = new Dictionary<string, GlossaryTM>();
        private ITMConnectionList m_ConnList;

        public BaseTMList(ITranslationsCallback callback)
        {
            m_Callback = callback;
        }

        /// <summary>
        /// Adds a TM for each connection of the list. A TM removed later is removed from this list
        /// of connections too.
        /// </summary>
        public void InitTranslationMemoryList(ITMConnectionList connList)
        {
            m_ConnList = connList;
            foreach (ITMConnection connection in connList)
            {
                AddTranslationMemory(connection);
            }
        }

        /// <summary>
        /// A connection whose path is already in the list is not added again.
        /// </summary>
        public void AddTranslationMemory(ITMConnection connection)
        {
            if (m_TMList.ContainsKey(connection.FilePath) == false)
            {
                m_TMList.Add(connection.FilePath, new GlossaryTM(connection, m_Callback));
            }
        }

        public void RemoveTranslationMemory(String tmKey)
        {
            GlossaryTM tm;
            if (m_TMList.TryGetValue(tmKey, out tm))
            {
                tm.CloseTM();
                m_TMList.Remove(tmKey);
                if (m_ConnList != null)
                {
                    m_ConnList.RemoveConnection(tmKey);
                }
            }
        }

        public void CloseTranslationMemory(String tmKey)
        {
            GlossaryTM tm;
            if (m_TMList.TryGetValue(tmKey, out tm))
            {
                tm.CloseTM();
            }
        }

        public void FreeTMList()
        {
            lock (this)
            {
                foreach (GlossaryTM tm in m_TMList.Values)
                {
                    tm.CloseTM();
                }
                m_TMList.Clear();
            }
        }

        /// <summary>
        /// Returns 1 when the TM of the key took the request, 0 when there is no such TM or it is
        /// not used for translation or for these languages.
        /// </summary>
        public int AutoTranslate(String tmKey, ITranslationReqData reqData, CPAITranslations trans)
        {
            GlossaryTM tm;
            if (m_TMList.TryGetValue(tmKey, out tm) && IsUsable(tm, reqData.SrcLang, reqData.TrgLang) && tm.ForTranslation())
            {
                tm.AutoTranslate(reqData, trans);
                return 1;
            }
            return 0;
        }

        public void GetSyncTerminology(ITMSearchJob tmJob, CPAITranslations trans)
        {
            TMTerminologyJob job = (TMTerminologyJob)tmJob;
            foreach (GlossaryTM tm in GetTMs(job.Providers, job.ReqData.SrcLang, job.ReqData.TrgLang))
            {
                if (tm.ForTerminology())
                {
                    tm.GetSyncTerminology(job.ReqData, trans);
                }
            }
        }

        public void Translate(ITranslationReqData reqData, ITranslationProviders providers)
        {
            lock (this)
            {
                foreach (GlossaryTM tm in GetTMs(providers, reqData.SrcLang, reqData.TrgLang))
                {
                    if (tm.ForTranslation())
                    {
                        tm.Translate(reqData);
                    }
                }
            }
        }

        public void GetConcordances(ITranslationReqData reqData, ITranslationProviders providers)
        {
            lock (this)
            {
                foreach (GlossaryTM tm in GetTMs(providers, reqData.SrcLang, reqData.TrgLang))
                {
                    if (tm.ForConcordance())
                    {
                        tm.GetConcordances(reqData);
                    }
                }
            }
        }

        public void GetTerminology(ITerminologyReqData reqData, ITranslationProviders providers)
        {
            lock (this)
            {
                foreach (GlossaryTM tm in GetTMs(providers, reqData.SrcLang, reqData.TrgLang))
                {
                    if (tm.ForTerminology())
                    {
                        tm.GetTerminology(reqData);
                    }
                }
            }
        }

        /// <summary>
        /// The translation goes only into the glossary of the data's GloPath.
        /// </summary>
        public void StoreTranslation(ITranslationStoreData storeData)
        {
            lock (this)
            {
                GlossaryTM tm;
                if (m_TMList.TryGetValue(storeData.GloPath, out tm) && IsUsable(tm, storeData.SrcLang, storeData.TrgLang))
                {
                    tm.StoreTranslation(storeData);
                }
            }
        }

        public void CheckToken(ITerminologyCheckData checkData)
        {
            foreach (GlossaryTM tm in m_TMList.Values)
            {
                if (IsUsable(tm, checkData.SrcLang, checkData.TrgLang) && tm.ForTerminology())
                {
                    tm.CheckToken(checkData);
                }
            }
        }

        private static bool IsUsable(GlossaryTM tm, int srcLang, int trgLang)
        {
            return tm.IsActiveTM() && tm.IsValidTM() && tm.IsLanguageMatch(srcLang, trgLang);
        }

        private List<GlossaryTM> GetTMs(ITranslationProviders providers, int srcLang, int trgLang)
        {
            List<GlossaryTM> tms = new List<GlossaryTM>();
            foreach (GlossaryTM tm in m_TMList.Values)
            {
                if (tm.IsProviderExist(providers) && IsUsable(tm, srcLang, trgLang))
                {
                    tms.Add(tm);
                }
            }
            return tms;
        }
    }
}
