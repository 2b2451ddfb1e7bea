/*
 * Wraps a translation to be written back into the memories as a job of the Update type. The worker
 * in StudioThreadQueueItem routes it to StoreTranslation.
 */
using System;
using DrameLio.Contracts;
using DrameLio.TMInternals;

namespace DrameLio.Data
{
    public class TMStoreTranslationJob : ITMSearchJob
    {
        ITranslationStoreData _storeData;

        public TMStoreTranslationJob(ITranslationStoreData storeData)
        {
            _storeData      = storeData;
        }

        public ITMSearchReqData RequiredData
        {
            get
            {
                return _storeData;
            }
        }

        public PESearchType Type
        {
            get
            {
                return PESearchType.Update;
            }
        }

        /// <summary>
        /// Logs the failure text at error level under the store-translation source label. Nothing
        /// is retried or rethrown.
        /// </summary>
        public void Failed(string message)
        {
            Exception ex = new Exception(message);
            AddinLogger.Singleton().LogMessage(
                "Store Translation", 
                ex, 
                PExceptionLogger.eLogLevel.LOG_ERRORS);
        }


    }
}
