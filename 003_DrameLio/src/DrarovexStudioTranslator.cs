using Pass.AddIn.Core;

using DrameLio.Contracts;
using DrameLio.Data;
using DrameLio.Threading;

namespace DrameLio
{
    /// <summary>
    /// The add-in's translator: a worker thread that answers the queued fuzzy-match, concordance
    /// and store jobs from the TMs of the global settings, sending the hits to the host through
    /// the callback; pre-translations are answered at once.
    /// </summary>
    public class DrarovexStudioTranslator
    {
        private static DrarovexStudioTranslator _singleton = null;
        private static readonly object _lock = new object();

        private StudioThreadQueueItem _worker;

        /// <summary>
        /// Created on first use, with the host objects the add-in got at its initialization.
        /// </summary>
        public static DrarovexStudioTranslator Singleton
        {
            get
            {
                lock (_lock)
                {
                    if (_singleton == null)
                    {
                        _singleton = new DrarovexStudioTranslator(AddInComponent.AppTools, AddInComponent.PAIAddInObject);
                    }
                    return _singleton;
                }
            }
        }

        private DrarovexStudioTranslator(CPAIApplicationTools applicationTools, CPAIAddIn addin)
        {
            ITranslationsCallback callback = new TranslationsCallback(applicationTools, addin);
            _worker = new StudioThreadQueueItem(callback);
            _worker.InitDrarovexStudioTMList(GlobalAddinSetup.Singleton);
            _worker.Name = "DrarovexStudio";
            _worker.Start();
        }

        public void SetTMJob(ITMSearchJob job)
        {
            _worker.SetTMJob(job);
        }

        public void AutoTranslate(ITranslationReqData reqData, IAutoTranslationCallback transCallback)
        {
            _worker.AutoTranslate(reqData, transCallback);
        }

        /// <summary>
        /// Stops the worker and closes the TMs; the next use creates a new translator.
        /// </summary>
        public static void Shutdown()
        {
            lock (_lock)
            {
                if (_singleton != null)
                {
                    _singleton._worker.Stop();
                    _singleton = null;
                }
            }
        }
    }
}
