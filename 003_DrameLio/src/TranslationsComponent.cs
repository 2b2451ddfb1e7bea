using System;

using Garletor.LanguagePlatform.Core;

using Pass.AddIn.Core;
using Pass.AddIn.Framework;

using DrameLio.Contracts;

namespace DrameLio
{
    /// <summary>
    /// Delegate through which search and store jobs are queued for asynchronous work. It is bound
    /// to the translator singleton when ComponentCreated fires.
    /// </summary>
    public delegate void SetTMJobHandler(ITMSearchJob tmJob);

    /// <summary>
    /// Implementation of the Translator interface with three
    /// methods: Translate, GetConcordance and StoreTranslation
    /// </summary>
    public class TranslationsComponent : Translations
    {
        /// <summary>
        /// Null until ComponentCreated has fired. Translate in the dialog path, GetConcordances and
        /// StoreTranslation all call it, so none of them may run before that event.
        /// </summary>
        private SetTMJobHandler SetTMJob;

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationsComponent"/> class.
        /// </summary>
        public TranslationsComponent() : base()
        {
            // The delegate is bound in the event handler, not in the constructor. It looks the
            // translator up on each job, so after the setup dialog has stopped it the next job
            // starts a new one on the saved settings.
            base.ComponentCreated += new EventHandler<EventArgs>(EventsComponent_ComponentCreated);
        }

        /// <summary>
        /// Handle of the ComponentCreated event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventsComponent_ComponentCreated(object sender, System.EventArgs e)
        {
            SetTMJob = delegate(ITMSearchJob job) { DrarovexStudioTranslator.Singleton.SetTMJob(job); };
        }

        /// <summary>
        /// Gets the source- and target-language ids from translationsource object.
        /// </summary>
        /// <param name="transData">The transData.</param>
        /// <param name="trans">CPAITranslations object.</param>
        private void GetLanguages(ITMSearchReqData transData, CPAITranslations trans)
        {
            int sl = 0;
            int tl = 0;

            // The locals start at 0 only because ref arguments must be definitely assigned. The
            // host overwrites both with the pair's language ids.
            trans.GetLanguages(ref sl, ref tl);
            transData.SourceLanguage = sl;
            transData.TargetLanguage = tl;
        }

        /// <summary>
        /// Gets an asnychron cookie from the translationssource object.
        /// </summary>
        /// <param name="trans">The trans.</param>
        /// <returns>A cookie as identifier for asynchron execution</returns>
        private int GetCookie(CPAITranslations trans)
        {
            int cookie = 0;

            // Same pattern as GetLanguages: the initial 0 is replaced by the cookie the host hands
            // out.
            trans.GetAsyncCookie(ref cookie);

            return cookie;
        }

        /// <summary>
        /// The method translates the string with the appropriate 
        /// translation-providers or -memories.
        /// </summary>
        /// <param name="str">The string to translate.</param>
        /// <param name="minmatch">The minimum match value.</param>
        /// <param name="maxcount">The maximum hits.</param>
        /// <param name="trans">The TM Translator</param>
        /// <returns></returns>
        public override uint Translate(string str, Int32 minmatch, Int32 maxcount, CPAITranslations trans)
        {
            ITranslationReqData transData;
            transData = new Data.TranslationReqData();
            transData.SourceString = str;
            transData.MinimumMatch = minmatch;
            transData.MaximumCount = maxcount;

            // Source and targetlanguage identifier
            GetLanguages(transData, trans);

            // Explanation for the two different translation possibilities in Studio:
            // 1. Automatic translation of file (i.e. on file opening); here the translation is maintained
            //    in the TU instance (translation field) with the translationtype flag only
            // 2. Translate dialog; here the hits are returned in a list (concordance funtion); the hit will
            //    be activated with dobuleclick
            if (trans.GetType() == TranslationType.PreTranslate)
            {
                // Pretranslate type
                IAutoTranslationCallback transCallback = new Data.AutoTranslationCallback(trans);

                // Pre-translation runs through a callback that wraps trans. No cookie is fetched
                // on this path.
                DrarovexStudioTranslator.Singleton.AutoTranslate(transData, transCallback);
            }
            else
            {
                // Open in Translate dialog (concordance)
                transData.Cookie = GetCookie(trans);

                // Dialog path: the cookie ties the later asynchronous hits back to this request.
                // The job is only queued here, and results arrive after Translate has returned.
                SetTMJob(new Data.TMTranslationJob(transData));
            }

            // Both branches return 0 regardless of outcome. Results come back through the callback
            // or the queued job.
            return 0;
        }

        /// <summary>
        /// The method translates the string with the appropriate 
        /// translation-providers or -memories.
        /// This method is used to present the options of all TM
        /// for a given string.
        /// </summary>
        /// <param name="str">The string to translate.</param>
        /// <param name="minmatch">The minimum match value.</param>
        /// <param name="maxcount">The maximum hits.</param>
        /// <param name="trans">The TM Translator</param>
        /// <returns></returns>
        public override uint GetConcordances(string str, Int32 minmatch, Int32 maxcount, CPAITranslations trans)
        {
            ITranslationReqData transData;
            transData = new Data.TranslationReqData();
            transData.SourceString = str;
            transData.MinimumMatch = minmatch;
            transData.MaximumCount = maxcount;

            // Asynchron it is always a concordance search, because
            // translate will be called in the Options-Translate dialog only
            transData.Cookie = GetCookie(trans);

            // Source and targetlanguage identifier
            GetLanguages(transData, trans);

            // Search concordances in asynchron mode
            SetTMJob(new Data.TMConcordanceJob(transData));

            // Returns 0 as soon as the job is queued. The concordance hits are delivered later,
            // matched by the cookie.
            return 0;
        }

        /// <summary>
        /// Gets the language direction.
        /// </summary>
        /// <param name="sourceLanguage">The source language.</param>
        /// <param name="targetLanguage">The target language.</param>
        /// <returns></returns>
        public string GetLanguageDirection(int sourceLanguage, int targetLanguage)
        {
            // Builds the key that GlobalAddinSetup uses to look up a language pair.
            return Tools.PTools.GetLanguageDirection(sourceLanguage, targetLanguage);
        }

        /// <summary>
        /// Stores the translation in asynchron mode.
        /// When source and target string are empty, only checks whether any TM of the
        /// language pair is set for update: returns 0 if so, otherwise 1.
        /// </summary>
        /// <param name="srcstr">The srcstr.</param>
        /// <param name="trnstr">The TRNSTR.</param>
        /// <param name="lang1">The LANG1.</param>
        /// <param name="lang2">The LANG2.</param>
        /// <param name="cat">The cat.</param>
        /// <returns></returns>
        public override uint StoreTranslation(string srcstr, string trnstr, int lang1, int lang2, int cat)
        {
            // Only when both strings are null or empty is this a probe rather than a store. If
            // just one of them is empty, the call still queues a store job.
            if (string.IsNullOrEmpty(srcstr) && string.IsNullOrEmpty(trnstr))
            {
                string languageDirection = GetLanguageDirection(lang1, lang2);

                // Expects a setup to exist for this direction, because the result is used without
                // a check.
                ISetupLanguagePair setup = GlobalAddinSetup.Singleton.GetLanguagePair(languageDirection);

                if (setup.IsAnyTMForUpdate())
                {
                    return 0;
                }

                return 1;
            }

            ITranslationStoreData transData;
            transData = new Data.TranslationStoreData();
            transData.SourceString = srcstr;
            transData.TargetString = trnstr;
            transData.SourceLanguage = lang1;
            transData.TargetLanguage = lang2;

            // Storing is asynchronous, so the 0 returned below means the job was queued, not that
            // it was written.
            SetTMJob(new Data.TMStoreTranslationJob(transData));

            return 0;
        }

        /// <summary>
        /// Gets the informations for the translation-memories or -servers
        /// connection required in the options-dialog.
        /// </summary>
        /// <param name="inx">Index starts from 0.</param>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public override bool GetTransConnection(int inx, CPAITransConnection connection)
        {
            // Valid indices run from 0 to the global TM count minus 1. Any other index returns
            // false.
            if (inx < 0 || inx >= GlobalAddinSetup.Singleton.GetTranslationMemoryCount())
            {
                return false;
            }

            // Already created before translation memories; any change in TM setting should be considered in global settings
            // (see Options dialog box)
            ISetupTranslationMemory setup = GlobalAddinSetup.Singleton.GetTranslationMemory(inx);
            if (setup == null)
            {
                return false;
            }

            // A disabled TM still returns true, and in that case connection is left untouched.
            if (setup.Enable)
            {
                connection.ID = setup.Uri;
                connection.Name = setup.Name;
                // Type lists every mode the connection can offer, while ActiveTypes holds only the
                // modes switched on for this TM.
                connection.Type = TranslationType.PreTranslate | TranslationType.FuzzyMatch | TranslationType.Concordance;

                // Different translation modes
                if (setup.IsForPreTranslation())
                {
                    // The first flag is assigned and the later ones are OR-ed in. With
                    // pre-translation off, whatever ActiveTypes held before serves as the base for
                    // the other flags.
                    connection.ActiveTypes = TranslationType.PreTranslate;
                }

                if (setup.IsForFuzzyTranslation())
                {
                    connection.ActiveTypes |= TranslationType.FuzzyMatch;
                }

                if (setup.IsForConcordance())
                {
                    connection.ActiveTypes |= TranslationType.Concordance;
                }

            }
            return true;
        }

        /// <summary>
        /// Activate a translator or translation memory specified with the ID and type.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <param name="type">The translation type to switch.</param>
        /// <param name="bActive">true or false.</param>
        public override void ActivateTransConnection(string id, TranslationType type, bool bActive)
        {
            // id is expected to be the Uri that GetTransConnection handed out as connection.ID.
            ISetupTranslationMemory setup = GlobalAddinSetup.Singleton.GetTranslationMemory(id);

            // Only the three single types are handled. A combined value or any other type falls
            // through and changes nothing.
            switch (type)
            {
            case TranslationType.PreTranslate:
                setup.SetPreTranslationFlag(bActive);
                break;

            case TranslationType.FuzzyMatch:
                setup.SetFuzzyTranslationFlag(bActive);
                break;

            case TranslationType.Concordance:
                setup.SetConcordanceFlag(bActive);
                break;
            }
        }

        /// <summary>
        /// Gets the translator plug-in needed parameters.
        /// Pls. see Translations.GetTranslateData method declaration.
        /// In general you need only set formattag properties.
        /// </summary>
        /// <param name="transData"></param>
        /// <returns></returns>
        public override uint GetTranslateData(CPAITranslateData transData)
        {
            // The same tag format value is requested for both translation and concordance results.
            transData.TagFormatTranslate = 2;
            transData.TagFormatConcordance = 2;
            return 0;
        }
    }
}
