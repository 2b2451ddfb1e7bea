/*
 * Routes translation, concordance and store requests to a per-direction handler.
 * InitializeLanguagePairs must run first: it builds one handler for each setup language pair,
 * keyed by the direction string that setup pair reports. Each request then rebuilds a key from its
 * source and target LCIDs through PTools. It forwards only when a handler exists and its pair is
 * active; otherwise the request is dropped with no message. Routing therefore depends on both ways
 * of making the key yielding the same string.
 */
using System;
using DrameLio.Tools;
using DrameLio.TMInternals;
using DrameLio.Data;
using DrameLio.Contracts;
using Garletor.LanguagePlatform.Core;

namespace DrameLio.TMInternals
{
	#region DrarovexStudioLanguagePairs

	/// <summary>
	/// Holds one DrarovexStudioLanguagePair per language direction and routes each request to the
	/// pair whose direction matches the request's source and target LCIDs.
	/// </summary>
	public class DrarovexStudioLanguagePairs
	{
		//Members
		ITranslationsCallback     _TransCallback     = null;

        SyncDictionary<string, DrarovexStudioLanguagePair> _LanguagePairs = null;
		IAddinSetup               _AddInSetup        = null;

		//Interface
		public DrarovexStudioLanguagePairs(ITranslationsCallback transCallback)
		{
			_TransCallback = transCallback;
            _LanguagePairs = new SyncDictionary<string, DrarovexStudioLanguagePair>();
		}

		private void InitializeSetupOptions(ISetupOptions options)
		{
		}

		/// <summary>
		/// Builds one handler per setup pair in index order; each handler's constructor wraps that
		/// pair's memories right away.
		/// </summary>
		public void InitializeLanguagePairs(IAddinSetup addinSetup )
		{
			_AddInSetup = addinSetup;
			for (int langIdx = 0; langIdx < addinSetup.GetLanguagePairCount(); langIdx++)
			{
				ISetupLanguagePair curSetupLangPair = addinSetup.GetLanguagePair(langIdx);
                String langDirection = curSetupLangPair.GetLanguageDirection();
				DrarovexStudioLanguagePair curLanguagePair = new DrarovexStudioLanguagePair(curSetupLangPair, this._TransCallback);
				this._LanguagePairs.Add(langDirection, curLanguagePair);
			}
		}

		public int GetLanguagePairCount()
		{
			return this._LanguagePairs.Count;
		}

		/// <summary>
		/// Returns null when the direction has no handler, which every request method treats as
		/// nothing to do.
		/// </summary>
		private DrarovexStudioLanguagePair GetDrarovexStudioLangPair(string key)
		{
			DrarovexStudioLanguagePair langPair = null;

			if (_LanguagePairs.ContainsKey(key))
			{
                _LanguagePairs.TryGetValue(key, out langPair);
			}

			return langPair;
		}

        private string GetLanguageDirection(Int32 srcLCID, Int32 trgLCID)
        {
            return PTools.GetLanguageDirection(srcLCID, trgLCID);
        }

		#region direct interface
		public void AutoTranslate(ITranslationReqData reqData, IAutoTranslationCallback transCallback)
		{
            string langDirection                    = GetLanguageDirection(reqData.SourceLanguage, reqData.TargetLanguage);
            DrarovexStudioLanguagePair drarovexLangPair = GetDrarovexStudioLangPair(langDirection);

			// An inactive pair keeps its handler but gets no requests while inactive, because the
			// active flag is read from setup on each call.
			if (drarovexLangPair != null && drarovexLangPair.IsLanguagePairActive())
			{
                drarovexLangPair.AutoTranslate(reqData, transCallback);
			}
		}

		public void Translate(ITranslationReqData reqData)
		{
            string langDirection = GetLanguageDirection(reqData.SourceLanguage, reqData.TargetLanguage);
            DrarovexStudioLanguagePair drarovexLangPair = GetDrarovexStudioLangPair(langDirection);

            if (drarovexLangPair != null && drarovexLangPair.IsLanguagePairActive())
            {
                drarovexLangPair.Translate(reqData);
            }
		}

        public void GetConcordances(ITranslationReqData reqData)
        {
            string langDirection = GetLanguageDirection(reqData.SourceLanguage, reqData.TargetLanguage);
            DrarovexStudioLanguagePair drarovexLangPair = GetDrarovexStudioLangPair(langDirection);

            if (drarovexLangPair != null && drarovexLangPair.IsLanguagePairActive())
            {
                drarovexLangPair.GetConcordances(reqData);
            }
        }

        public void StoreTranslation(ITranslationStoreData storeData)
        {
            // Store requests are routed the same way, by the store data's own source and target
            // LCIDs.
            string langDirection = GetLanguageDirection(storeData.SourceLanguage, storeData.TargetLanguage);
            DrarovexStudioLanguagePair drarovexLangPair = GetDrarovexStudioLangPair(langDirection);

            if (drarovexLangPair != null && drarovexLangPair.IsLanguagePairActive())
            {
                drarovexLangPair.StoreTranslation(storeData);
            }

        }

        /// <summary>
        /// Closes every memory of every handler before clearing. Afterwards all requests find no
        /// handler and are ignored until InitializeLanguagePairs runs again.
        /// </summary>
        public void FreeLanguagePairList()
        {
            foreach (DrarovexStudioLanguagePair langPair in _LanguagePairs.Values)
            {
                langPair.FreeLanguagePair();
            }
            _LanguagePairs.Clear();
        }
		#endregion
	}
	#endregion
}
