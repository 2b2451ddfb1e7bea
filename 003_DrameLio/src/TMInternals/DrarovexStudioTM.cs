/*
 * Wraps one memory for search and update, opening it on the first request that needs it. Each
 * public request first calls OpenDrarovexStudioTM, then asks the access object for candidates or a
 * store, and sends results back through a callback. Fuzzy and concordance results are sorted best
 * first, cut to the request's maximum count and filtered by its minimum match; pre-translation
 * candidates are sent as returned. The state moves from Init to Opened on open, to Error when a
 * request throws, and to Closed on CloseTM.
 */
using System;
using System.Collections.Generic;
using DrameLio.Data;
using DrameLio.Contracts;
using DrameLio.Resources;

namespace DrameLio.TMInternals
{
	/// <summary>
	/// Wraps one Drarovex Studio translation memory; any failure during a request logs the error and
	/// shuts this memory down.
	/// </summary>
	public class DrarovexStudioTM : BaseTM
	{
        ITranslationsCallback   _TransCallback = null;
		/// <summary>
		/// Does the actual open, search and store work; closed by both ShutDownTM and CloseTM.
		/// </summary>
		private GARLETORDrarovexTMAccess _TMAccess     = null;
		/// <summary>
		/// Static, so opening is serialized across every memory instance in the process, not just
		/// this one.
		/// </summary>
		private static readonly object _Lock    = new Object();
		/// <summary>
		/// Origin label sent with every result; set when the open call returns.
		/// </summary>
		private string _Origin  =  null;

        public DrarovexStudioTM(ISetupTranslationMemory setupTranslationMemory, ITranslationsCallback transCallback)
		{
			_TMAccess      = new GARLETORDrarovexTMAccess(setupTranslationMemory);
			_SetupTranslationMemory = setupTranslationMemory;
			_TransCallback = transCallback;
            SetTMState(PETMState.Init);
		}

        // Error handling 
		private void WriteErrorToPassolo(String msg, String exMsg)
		{
			// The template's first placeholder gets the memory name and the second gets the error
			// text.
			String logMsg = String.Format(msg, _SetupTranslationMemory.Name, exMsg);
			_TransCallback.WriteLog(logMsg, PEMsgLogType.LogError);
		}

        private void WriteErrorToPassolo(String msg, Exception ex)
        {
            WriteErrorToPassolo(msg, ex.Message);
        }

		#region interface

		private bool OpenDrarovexStudioTM()
		{
			bool bOk = true;
			// A memory that is already open returns at once without taking the lock.
			if (IsOpenedTM() == true)
			{
				return bOk;
			}

			lock(_Lock)
			{
				try
				{
                    bOk = _TMAccess.OpenTM(GetConnectionString());
                    SetTMState(PETMState.Opened);
                    _Origin = "Drarovex Studio: " + GetTranslationMemoryName();
				}
				catch(Exception ex)
				{
					// A failed open shuts the memory down, so it is marked Error and disabled
					// rather than left in Init.
					this.ShutDownTM();
                    bOk = false;
                    WriteErrorToPassolo(TSStringTable.EMSG_TM_OPEN, ex);
                    WriteErrorLog("DrarovexStudioTM.OpenDrarovexStudioTM", ex);
				}
			}
			return bOk;
		}

		public override void AutoTranslate(TMSearchSettings searchSettings, ISearchTagHandler searchTagHandler, ITranslationReqData requiredData, IAutoTranslationCallback transCallback)
		{

			if (OpenDrarovexStudioTM() == false)
			{
				return;
			}
			try
			{
                List<ITMCandidate> candidates = _TMAccess.GetAutoTranslationCandidates(searchSettings, searchTagHandler);
                foreach (ITMCandidate candidate in candidates)
                {
                    UInt32 nFlag = transCallback.SendTranslation(candidate.SourceString, candidate.TargetString, candidate.MatchRate, _Origin);
                    // Sending stops at the first candidate the callback answers with a nonzero
                    // flag, or when Continue reports false. For example, with four candidates and
                    // a nonzero flag on the second, the third and fourth are never sent.
                    if (nFlag == 0 && transCallback.Continue())
                    {
                        continue;
                    }
                    break;
                }
            }
			catch(Exception ex)
			{
				// in case of any errors we shut down the current tm
				this.ShutDownTM();
                WriteErrorToPassolo(TSStringTable.EMSG_TM_PRETRANSLATE, ex);
                WriteErrorLog("DrarovexStudioTM.AutoTranslate", ex);
			}
		}

        #region private functions
        private void LeverageCandidates(List<ITMCandidate> candidates, int maximumCount)
        {
            //descending order
            candidates.Sort((ITMCandidate first, ITMCandidate second) => second.MatchRate.CompareTo(first.MatchRate));

            // Keeps the top maximumCount entries; rates 70, 95, 80 with a maximum of 2 become 95,
            // 80.
            if (candidates.Count > maximumCount)
            {
                candidates.RemoveRange(maximumCount, candidates.Count - maximumCount);
            }
        }
        #endregion

        public override bool Translate(TMSearchSettings searchSettings, ISearchTagHandler searchTagHandler, ITranslationReqData requiredData)
		{
            bool bRet = false;
            if (OpenDrarovexStudioTM() == false)
            {
                return bRet;
            }

            try
            {
                List<ITMCandidate> candidates = _TMAccess.GetMatchingCandidates(searchSettings, searchTagHandler);
                // With a single candidate the sort and cut are skipped, so it is kept whatever the
                // maximum count.
                if (candidates.Count > 1)
                {
                    this.LeverageCandidates(candidates, requiredData.MaximumCount);
                }

                foreach (ITMCandidate candidate in candidates)
                {
                    // MinimumMatch is inclusive, and the count cut happens before this filter. For
                    // example, rates 100, 85, 60 with a maximum of 3 and a minimum of 70 send 100
                    // and 85 and return true.
                    if (requiredData.MinimumMatch <= candidate.MatchRate)
                    {
                        _TransCallback.SendTranslation(requiredData.Cookie, candidate.TargetString, candidate.SourceString, candidate.MatchRate, _Origin);
                        // True once any candidate passed, which lets the caller stop at this
                        // memory when only the first memory's matches are wanted.
                        bRet = true;
                    }
                }
			}	
			catch(Exception ex)
			{
				// in case of any errors we shut down the current tm
				this.ShutDownTM();
                WriteErrorToPassolo(TSStringTable.EMSG_TM_TRANSLATE, ex);
                WriteErrorLog("DrarovexStudioTM.Translate", ex);
			}
			return bRet;
		}

        /// <summary>
        /// Checks the given string against the concordances contained in the TM and sends matching translations.
        /// </summary>
        public override bool GetConcordances(TMSearchSettings searchSettings, ITranslationReqData requiredData)
        {
            bool bRet = false;
            if (OpenDrarovexStudioTM() == false)
            {
                return bRet;
            }

            try
            {
                // Searches the plain source string, with no tag handler.
                List<ITMCandidate> candidates = _TMAccess.GetConcordanceCandidates(searchSettings, requiredData.SourceString);
                if (candidates.Count > 1)
                {
                    this.LeverageCandidates(candidates, requiredData.MaximumCount);
                }

                foreach (ITMCandidate candidate in candidates)
                {
                    if (requiredData.MinimumMatch <= candidate.MatchRate)
                    {
                        _TransCallback.SendTranslation(requiredData.Cookie, candidate.TargetString, candidate.SourceString, candidate.MatchRate, _Origin);
                        bRet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // in case of any errors we shut down the current tm
                this.ShutDownTM();
                WriteErrorToPassolo(TSStringTable.EMSG_TM_CONCORDANCE, ex);
                WriteErrorLog("DrarovexStudioTM.GetConcordances", ex);
            }
            return bRet;
        }


		public override void StoreTranslation(TMImportSettings importSettings, ITranslationStoreData requiredData)
		{
			if (OpenDrarovexStudioTM() == false)
			{
				return;
			}

			try
            {
                TMImportResult curResult = _TMAccess.StoreTranslation(importSettings, requiredData);
                // An error result from the memory is logged but leaves it open and enabled; only
                // an exception shuts it down.
                if (curResult.Result.Action == Garletor.LanguagePlatform.TranslationMemory.Action.Error)
                {
                    String errCode = curResult.Result.ErrorCode.ToString();
                    WriteErrorToPassolo(TSStringTable.EMSG_TM_STORE_TRANSLATION, errCode);
                    WriteErrorLog("DrarovexStudioTM.StoreTranslation", new Exception(errCode));
                }
			}	
			catch(Exception ex)
			{
				// in case of any errors we shut down the current tm
                ShutDownTM();
                WriteErrorToPassolo(TSStringTable.EMSG_TM_STORE_TRANSLATION, ex);
				WriteErrorLog("DrarovexStudioTM.StoreTranslation", ex);
			}
		}


		private void ShutDownTM()
		{
            // Error state and disabled status mark this memory as failed, unlike CloseTM, which
            // only sets Closed.
            SetTMState(PETMState.Error);
            SetEnableStatus(false);
			this._TMAccess.CloseTM();
		}

		public override void CloseTM()
		{
            // Sets Closed and leaves the enable status as it was.
            SetTMState(PETMState.Closed);
            _TMAccess.CloseTM();
		}
		#endregion
	}
}
