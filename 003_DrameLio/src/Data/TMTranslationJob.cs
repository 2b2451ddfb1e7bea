/*
 * Wraps a translation request as a FuzzyMatch job. The worker thread matches on Type, casts back
 * to this class and passes the request data to the language pairs' Translate.
 */
using DrameLio.Contracts;
using DrameLio.TMInternals;

namespace DrameLio.Data
{
    public class TMTranslationJob : ITMSearchJob
    {
        ITranslationReqData _requiredData;

        public TMTranslationJob(ITranslationReqData requiredData)
        {
            _requiredData    = requiredData;
        }

        public ITMSearchReqData RequiredData
        {
            get
            {
                return _requiredData;
            }
        }

        public PESearchType Type
        {
            get
            {
                return PESearchType.FuzzyMatch;
            }
        }

        /// <summary>
        /// Invoked from the worker's catch block. The exception message is logged at error level
        /// under the fuzzy search label, and the job is then dropped.
        /// </summary>
        public void Failed(string message)
        {
            System.Exception ex = new System.Exception(message);
            AddinLogger.Singleton().LogMessage(
                "Fuzzy search", 
                ex, 
                PExceptionLogger.eLogLevel.LOG_ERRORS);
        }


    }
}
