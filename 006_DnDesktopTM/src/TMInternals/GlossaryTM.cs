using System;
using System.Collections.Generic;
using System.IO;

using Pass.AddIn.Core;
using TMFramework.Contracts;
using TMFramework.Data;

using DnDesktopTM.Data;
using DnDesktopTM.Interfaces;

namespace DnDesktopTM.TMInternals
{
    /// <summary>
    /// The TM of one glossary. Its index is opened on first use, and opened anew after it has been
    /// rebuilt; results name the glossary's file as their origin.
    /// </summary>
    public class GlossaryTM : BaseTM
    {
        private ITranslationsCallback m_Callback;

        public GlossaryTM(ITMConnection connection, ITranslationsCallback callback)
        {
            m_Connection = connection;
            m_Callback = callback;
        }

        private string Origin
        {
            get { return Path.GetFileName(m_Connection.FilePath); }
        }

        /// <summary>
        /// A rebuilt index comes back as Indexed while the old one is still open, so only an
        /// Opened state keeps the memory that is open.
        /// </summary>
        private bool OpenTM()
        {
            if (m_TransMem != null && m_Connection.State == TMState.Opened)
            {
                return true;
            }
            CloseTM();
            try
            {
                m_TransMem = new TMFramework.TranslationMemory(m_Connection.TMPath);
                m_Connection.State = TMState.Opened;
                return true;
            }
            catch (Exception ex)
            {
                m_Connection.LastError = ex.Message;
                m_Connection.State = TMState.Error;
                WriteErrorLog("GlossaryTM.OpenTM", ex);
                return false;
            }
        }

        public override bool IsProviderExist(ITranslationProviders providers)
        {
            for (int i = 0; i < providers.GetCount(); i++)
            {
                ITranslationProvider provider = providers.GetTranslationProvider(i);
                if (provider.Type == ProviderType.Glossary && provider.FilePath == m_Connection.FilePath)
                {
                    return true;
                }
            }
            return false;
        }

        public override void AutoTranslate(ITranslationReqData reqData, CPAITranslations trans)
        {
            foreach (ITMCandidate candidate in FindTranslations(reqData))
            {
                // The host asks for no more with a result other than 0.
                if (trans.AddTranslation(candidate.SrcString, candidate.TrgString, candidate.MatchRate, Origin) != 0)
                {
                    break;
                }
            }
        }

        public override void Translate(ITranslationReqData reqData)
        {
            foreach (ITMCandidate candidate in FindTranslations(reqData))
            {
                m_Callback.SendTranslation(reqData.Cookie, candidate.TrgString, candidate.SrcString, candidate.MatchRate, Origin);
            }
        }

        public override void GetConcordances(ITranslationReqData reqData)
        {
            if (OpenTM() == false)
            {
                return;
            }
            foreach (ITMCandidate candidate in m_TransMem.GetConcordances(reqData.SrcStr, GetGlossaryTargetLanguage(reqData.TrgLang), reqData.MaxCount))
            {
                // The hit is where the searched text first stands in the entry.
                int[] found = FindAll(reqData.SrcStr, candidate.SrcString, 0);
                int from = (found.Length > 0) ? found[0] : 0;
                m_Callback.SendConcordance(reqData.Cookie, candidate.SrcString, from, reqData.SrcStr.Length, candidate.TrgString, candidate.MatchRate, Origin);
            }
        }

        public override void GetTerminology(ITerminologyReqData reqData)
        {
            foreach (KeyValuePair<int, ITMCandidate> term in FindTerms(reqData.SrcStr, reqData.TrgLang))
            {
                m_Callback.SendTerminology((int)reqData.Cookie, term.Value.SrcString, term.Key, CleanTermString(term.Value.SrcString).Length, term.Value.TrgString, Origin);
            }
        }

        public override void GetSyncTerminology(ITerminologyReqData reqData, CPAITranslations trans)
        {
            foreach (KeyValuePair<int, ITMCandidate> term in FindTerms(reqData.SrcStr, reqData.TrgLang))
            {
                trans.AddTerminology(term.Value.SrcString, term.Key, CleanTermString(term.Value.SrcString).Length, term.Value.TrgString, Origin);
            }
        }

        /// <summary>
        /// Each term of the source whose translation the target does not hold is an error.
        /// </summary>
        public void CheckToken(ITerminologyCheckData checkData)
        {
            if (OpenTM() == false || checkData.TermCheck == false)
            {
                return;
            }
            foreach (ITMCandidate term in m_TransMem.GetTerminology(checkData.SrcStr, GetGlossaryTargetLanguage(checkData.TrgLang)))
            {
                if (FindAll(CleanTermString(term.TrgString), checkData.TrgStr ?? string.Empty, 0).Length == 0)
                {
                    checkData.ErrMsgList.Add(string.Format("The term \"{0}\" is not translated as \"{1}\" ({2}).", term.SrcString, term.TrgString, Origin));
                }
            }
        }

        /// <summary>
        /// Stores the translation for the entries whose source is exactly the data's source; a
        /// source that the glossary does not have is not stored.
        /// </summary>
        public override void StoreTranslation(ITranslationStoreData storeData)
        {
            if (OpenTM() == false)
            {
                return;
            }
            List<int> indexes = m_TransMem.GetExactMatches(storeData.SrcStr);
            if (indexes.Count > 0)
            {
                StoreTranslationData data = new StoreTranslationData();
                data.Index = indexes[0];
                data.TargetString = storeData.TrgStr;
                data.DuplicateIndexes = indexes.GetRange(1, indexes.Count - 1);
                m_TransMem.StoreTranslation(data, GetGlossaryTargetLanguage(storeData.TrgLang));
            }
        }

        private List<ITMCandidate> FindTranslations(ITranslationReqData reqData)
        {
            if (OpenTM() == false)
            {
                return new List<ITMCandidate>();
            }
            return m_TransMem.Translate(reqData.SrcStr, GetGlossaryTargetLanguage(reqData.TrgLang), reqData.MinMatch, reqData.MaxCount);
        }

        /// <summary>
        /// The terms of the text, each with every position where it stands in the text, menu and
        /// accelerator markup left out.
        /// </summary>
        private List<KeyValuePair<int, ITMCandidate>> FindTerms(string text, int trgLang)
        {
            List<KeyValuePair<int, ITMCandidate>> terms = new List<KeyValuePair<int, ITMCandidate>>();
            if (OpenTM() == false)
            {
                return terms;
            }
            foreach (ITMCandidate candidate in m_TransMem.GetTerminology(text, GetGlossaryTargetLanguage(trgLang)))
            {
                foreach (int from in FindAll(CleanTermString(candidate.SrcString), text, 0))
                {
                    terms.Add(new KeyValuePair<int, ITMCandidate>(from, candidate));
                }
            }
            return terms;
        }
    }
}
