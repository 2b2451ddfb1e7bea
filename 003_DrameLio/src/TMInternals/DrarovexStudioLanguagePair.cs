/*
 * Drives every search and store request for one language direction across the translation memories
 * set up for it. Construction only wraps each configured memory under the name it reports. Each
 * request method then picks the memories whose active, valid and purpose flags allow the request
 * and hands the work to them. Search requests share one lazily built TMSearchSettings object: its
 * options are set once per request, and its penalty is reset before each memory's search. A
 * request also shares one tag handler, built at most once. After FreeLanguagePair closes and drops
 * the memories, every request returns at once because the count is zero.
 */
using System;
using System.Globalization;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.LanguagePlatform.Core;
using DrameLio.Data;
using DrameLio.Contracts;
using DrameLio.Tools;
using DrameLio.Tagging;

namespace DrameLio.TMInternals
{
	#region DrarovexStudioLanguagePair
	public class DrarovexStudioLanguagePair
	{
        /// <summary>
        /// Setup for this direction, read on every request for the active flag, the first-memory
        /// rule, the update fields and the user type, not just at construction.
        /// </summary>
        private ISetupLanguagePair      _SetupLanguagePair = null;

        private ITranslationsCallback   _TransCallback     = null;

        /// <summary>
        /// Memories keyed by the name each one reports; emptied by FreeLanguagePair.
        /// </summary>
        private SyncDictionary<string, DrarovexStudioTM> _TMList = null;

        /// <summary>
        /// Built on the first search request and reused for all later ones; it stays null if
        /// building it failed, so the next request tries again.
        /// </summary>
        private TMSearchSettings    _SearchSettings        = null;
        /// <summary>
        /// Update user name, resolved on the first store and kept for the life of this pair.
        /// </summary>
        private String _updateUser                         = String.Empty;


		public DrarovexStudioLanguagePair(ISetupLanguagePair setupLangPair, ITranslationsCallback callback)
		{
			_SetupLanguagePair = setupLangPair;
            _TransCallback     = callback;
            _TMList = new SyncDictionary<string, DrarovexStudioTM>();
			InitializeLanguagePair();
		}

		private void InitializeLanguagePair()
		{
			// Each memory is wrapped without being opened; opening happens on the first request
			// that reaches it.
			for (int tmIdx = 0; tmIdx < _SetupLanguagePair.GetTranslationMemoryCount(); tmIdx++)
			{
                ISetupTranslationMemory setupTranslationMemory = _SetupLanguagePair.TranslationMemories.GetTranslationMemory(tmIdx);
				DrarovexStudioTM curDrarovexTM = new DrarovexStudioTM(setupTranslationMemory, this._TransCallback);
				this._TMList.Add(curDrarovexTM.GetTranslationMemoryName(), curDrarovexTM);
			}
		}

		public void FreeLanguagePair()
		{
            foreach(DrarovexStudioTM curDrarovexTM in _TMList.Values)
			{
				curDrarovexTM.CloseTM();
			}
            _TMList.Clear();
		}

		public bool IsLanguagePairActive()
		{
			return _SetupLanguagePair.Active;
		}

		private DrarovexStudioTM GetDrarovexStudioTM(string key)
		{
			DrarovexStudioTM curTrTM = null;
			if (_TMList.ContainsKey(key))
			{
                _TMList.TryGetValue(key, out curTrTM);
			}
			return curTrTM;
		}

		private int GetDrarovexTMCount()
		{
			if (this._TMList != null)
			{
				return _TMList.Count;
			}
			return 0;
		}

        /// <summary>
        /// Builds the tag handler only for the first memory of a request that qualifies, and leaves
        /// a non-null handler as it is. All memories searched in one request therefore share the
        /// segment parsed from the same source string, and a request where no memory qualifies
        /// never parses the source.
        /// </summary>
        private void HandleTag(ITranslationReqData reqData, ref ISearchTagHandler searchTagHandler)
        {
            if (searchTagHandler != null)
                return;

            //create new tag handler
            searchTagHandler = new SearchTagHandler();
            // SourceLanguage is an LCID, turned here into the culture the source segment is parsed
            // with.
            searchTagHandler.CreateSegmentFromPTX(reqData.SourceString, new CultureInfo(reqData.SourceLanguage));
        }


        private bool InitSearchSettings()
        {
            bool bRet = true;
            
            try
            {
                if (_SearchSettings != null)
                {
                    return bRet;
                }
                this._SearchSettings = new TMSearchSettings(_SetupLanguagePair);
            }
            catch(Exception ex)
            {
                // The failure is reported as false, so the calling request ends without searching
                // any memory.
                _TransCallback.WriteLog("DrarovexStudio : " + ex.Message, PEMsgLogType.LogError);
                bRet = false;
            }
            return bRet;
        }

		#region interface
		public void AutoTranslate(ITranslationReqData reqData, IAutoTranslationCallback transCallback)
		{
			if (this.GetDrarovexTMCount() == 0)
			{
				return;
			}

            if (this.InitSearchSettings() == false)
            {
                return;
            }

            // Options are set once for the whole request; only the penalty below changes between
            // memories.
            this._SearchSettings.ApplySearchOptions(PESearchType.PreTranslate, reqData);

            ISearchTagHandler searchTagHandler = null;
			foreach (DrarovexStudioTM curTrTm in _TMList.Values)
			{
                if (curTrTm.IsActiveTM() && curTrTm.IsValidTM() && curTrTm.IsForPreTranslation())
				{
                    HandleTag(reqData, ref searchTagHandler);
                    // The penalty goes into the shared settings right before each search,
                    // replacing the previous memory's value.
                    this._SearchSettings.ApplyProviderPenalty(curTrTm.GetPenalty());
                    curTrTm.AutoTranslate(_SearchSettings, searchTagHandler, reqData, transCallback);
				}
			}
		}

		public void Translate(ITranslationReqData reqData)
		{
			if (this.GetDrarovexTMCount() == 0)
			{
				return;
			}

            if (this.InitSearchSettings() == false)
            {
                return;
            }

            bool nSearchType = _SetupLanguagePair.Search.SearchFuzzyMatches;
            this._SearchSettings.ApplySearchOptions(PESearchType.FuzzyMatch, reqData);

            ISearchTagHandler searchTagHandler = null;
			foreach (DrarovexStudioTM curTrTm in _TMList.Values)
			{
                if (curTrTm.IsActiveTM() && curTrTm.IsValidTM() && curTrTm.IsForFuzzyTranslation())
                {
                    HandleTag(reqData, ref searchTagHandler);
                    this._SearchSettings.ApplyProviderPenalty(curTrTm.GetPenalty());
                    bool bDone = curTrTm.Translate(_SearchSettings, searchTagHandler, reqData);
                    // When the setup wants matches only from the first memory, the loop stops at
                    // the first memory that sent at least one match; a memory that sent none lets
                    // the search go on to the next.
                    if (bDone == true && _SetupLanguagePair.IsMatchesOnlyFromFirstTM() == true)
					{
						break;
					}
				}
			}
		}

        public void GetConcordances(ITranslationReqData reqData)
        {
            if (this.GetDrarovexTMCount() == 0)
            {
                return;
            }

            if (this.InitSearchSettings() == false)
            {
                return;
            }

            this._SearchSettings.ApplySearchOptions(PESearchType.Concordance, reqData);

            // Concordance search takes no tag handler; each memory searches the plain source
            // string.
            foreach (DrarovexStudioTM curTrTm in _TMList.Values)
            {
                if (curTrTm.IsActiveTM() && curTrTm.IsValidTM() && curTrTm.IsForConcordance())
                {
                    this._SearchSettings.ApplyProviderPenalty(curTrTm.GetPenalty());
                    bool bDone = curTrTm.GetConcordances(_SearchSettings, reqData);
                    if (bDone == true && _SetupLanguagePair.IsMatchesOnlyFromFirstTM() == true)
                    {
                        break;
                    }
                }
            }
        }

        private void SetUpdateUser(ITranslationStoreData storeData)
        {
            // Resolved only once, so later changes to the setup's user type have no effect on this
            // pair.
            if (String.IsNullOrEmpty(_updateUser))
            {
                switch (_SetupLanguagePair.Update.UpdateUserType)
                {
                    case PEUserType.PassoloUser:
                        _updateUser = AddInComponent.AppUserName;
                        break;
                    case PEUserType.WindowsUser:
                        _updateUser = System.Security.Principal.WindowsIdentity.GetCurrent().Name.ToString();
                        break;
                    default:
                        _updateUser = "GARLETOR Passolo";
                        break;
                }
            }
            storeData.UserName = _updateUser;
        }

        public void StoreTranslation(ITranslationStoreData storeData)
        {
            if (this.GetDrarovexTMCount() == 0)
            {
                return;
            }

            foreach (DrarovexStudioTM curTrTm in _TMList.Values)
            {
                if (curTrTm.IsActiveTM() && curTrTm.IsValidTM() && curTrTm.IsForUpdate())
                {
                    // A fresh settings object for each memory keeps user-defined fields from
                    // carrying over to memories they are not meant for.
                    TMImportSettings importSettings = new TMImportSettings();

                    Int32 nFieldCount = _SetupLanguagePair.Update.GetFieldCount();
                    // Custom fields go only to the memory whose connection string equals the
                    // setup's update URI; every other memory stores with default settings.
                    if (nFieldCount > 0 && _SetupLanguagePair.Update.UpdateTMUri == curTrTm.GetConnectionString())
                    {
                        importSettings.SetUserDefinedField(_SetupLanguagePair.Update);
                    }

                    this.SetUpdateUser(storeData);
                    curTrTm.StoreTranslation(importSettings, storeData);
                }
            }
        }
		#endregion
	}
	#endregion
}
