/*
 * Abstract base for one translation memory. Subclasses implement the search and store operations,
 * while this class reads its setup object to answer which kinds of work the memory takes part in.
 * A subclass must assign _SetupTranslationMemory before any Is..., Get... or SetEnableStatus
 * member is used, because those dereference it directly. The open or error state is kept
 * separately in _TMState, which starts at Init and changes only through SetTMState.
 */
using System;

using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;

using DrameLio.Contracts;
using DrameLio.Data;

namespace DrameLio.TMInternals
{

    public abstract class BaseTM : IBaseTM
    {
        //***************************************************************
        // variable declaration
        //***************************************************************
        private PETMState                       _TMState = PETMState.Init;
        /// <summary>
        /// Setup entry this memory reads its enable flag, usage flags, name, URI and penalty from.
        /// </summary>
        protected internal ISetupTranslationMemory       _SetupTranslationMemory;


        //***************************************************************
        // public methodes
        //***************************************************************
        //------------------------------------------------------------
        public abstract void AutoTranslate(TMSearchSettings searchSettings, 
            ISearchTagHandler searchTagHandler,
            ITranslationReqData requiredData, 
            IAutoTranslationCallback transCallback);

        public abstract bool Translate(TMSearchSettings searchSettings, 
            ISearchTagHandler searchTagHandler, 
            ITranslationReqData requiredData);

        public abstract bool GetConcordances(TMSearchSettings searchSettings, 
            ITranslationReqData requiredData);

        public abstract void StoreTranslation(TMImportSettings importSettings,
            ITranslationStoreData requiredData);


        /// <summary>
        /// The Enable flag lives on the setup object rather than in this class, and SetEnableStatus
        /// writes to that same flag.
        /// </summary>
        public bool IsActiveTM()
        {
            return (_SetupTranslationMemory.Enable);
        }

        /// <summary>
        /// Only the Error state makes a memory invalid. Init, Opened and any other state count as
        /// valid, so a memory that was never opened still passes this check.
        /// </summary>
        public virtual bool IsValidTM()
        {
            if (_TMState == PETMState.Error)
                return (false);
            return true;
        }


        public bool IsForPreTranslation()
        {
            return (_SetupTranslationMemory.IsForPreTranslation());
        }

        public bool IsForFuzzyTranslation()
        {
            return (_SetupTranslationMemory.IsForFuzzyTranslation());
        }

        public bool IsForConcordance()
        {
            return (_SetupTranslationMemory.IsForConcordance());
        }

        public bool IsForUpdate()
        {
            return (_SetupTranslationMemory.Update);
        }

        public string GetTranslationMemoryName()
        {
            return(_SetupTranslationMemory.Name);
        }

        public string GetConnectionString()
        {
            // The connection string returned here is the setup's Uri.
            return(_SetupTranslationMemory.Uri);
        }

        public int GetPenalty()
        {
            return (_SetupTranslationMemory.Penalty);
        }

        public bool IsOpenedTM()
        {
            if (_TMState == PETMState.Opened)
                return (true);
            return (false);
        }

        protected void SetTMState(PETMState state)
        {
            _TMState = state;
        }
        protected void SetEnableStatus(bool status)
        {
            _SetupTranslationMemory.Enable = status;
        }


        /// <summary>
        /// Empty by default, and virtual so a subclass can release what it opened.
        /// </summary>
        public virtual void CloseTM()
        {

        }

        protected void WriteErrorLog(String source, Exception ex)
        {
            AddinLogger.Singleton().LogMessage(source, ex, PExceptionLogger.eLogLevel.LOG_ERRORS);
        }
        #region IDisposable Members

        /// <summary>
        /// Empty: it neither closes the memory nor calls CloseTM.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
