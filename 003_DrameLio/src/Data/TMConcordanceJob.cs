/*
 * Wraps a translation request as a job of the concordance search type. The worker thread in
 * StudioThreadQueueItem routes it by Type and reports failures back through Failed.
 */
using DrameLio.Contracts;
using DrameLio.TMInternals;

namespace DrameLio.Data
{
    public class TMConcordanceJob : ITMSearchJob
    {
        ITranslationReqData  _requiredData;

        public TMConcordanceJob(ITranslationReqData requiredData)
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
                return PESearchType.Concordance;
            }
        }

        /// <summary>
        /// The worker calls this when processing throws. The message is wrapped in a new Exception
        /// because the logger takes an exception, and it is recorded at error level.
        /// </summary>
        public void Failed(string message)
        {
            System.Exception ex = new System.Exception(message);
            AddinLogger.Singleton().LogMessage(
                "Concordance search",
                ex,
                PExceptionLogger.eLogLevel.LOG_ERRORS);
        }


    }
}
