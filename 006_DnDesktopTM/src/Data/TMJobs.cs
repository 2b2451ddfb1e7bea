/*
 * Defines the jobs queued for a TM thread. Each job fixes its request data when it is built and
 * names its kind through Type, which the base class uses as the log source when Failed is called.
 * Search jobs carry the providers to ask; a store job carries none, since its data's GloPath picks
 * the glossary.
 */
using System;

using DnDesktopTM.Interfaces;

namespace DnDesktopTM.Data
{
    /// <summary>
    /// A job for a TM thread; a job that fails is written to the add-in's log.
    /// </summary>
    public abstract class TMSearchJob : ITMSearchJob
    {
        /// <summary>
        /// Each subclass returns one fixed value, which Failed logs by name, for example
        /// "Concordance".
        /// </summary>
        public abstract TMJobType Type { get; }

        public void Failed(string message)
        {
            // The message is wrapped in a new Exception only for logging at error level; nothing
            // is thrown.
            AddinLogger.Singleton().LogMessage(Type.ToString(), new Exception(message), PExceptionLogger.eLogLevel.ERROR_LEVEL);
        }
    }

    /// <summary>
    /// A fuzzy-match request to the given providers.
    /// </summary>
    public class TMTranslationJob : TMSearchJob
    {
        public TMTranslationJob(ITranslationReqData reqData, ITranslationProviders providers)
        {
            ReqData = reqData;
            Providers = providers;
        }

        /// <summary>
        /// The setters are private, so the request and providers stay as they were built.
        /// </summary>
        public ITranslationReqData ReqData { get; private set; }
        public ITranslationProviders Providers { get; private set; }

        public override TMJobType Type
        {
            get { return TMJobType.FuzzyMatch; }
        }
    }

    /// <summary>
    /// This class differs from its base only in Type. Because it is also a TMTranslationJob, a
    /// check by class rather than by Type would take it for a fuzzy-match job.
    /// </summary>
    public class TMConcordanceJob : TMTranslationJob
    {
        public TMConcordanceJob(ITranslationReqData reqData, ITranslationProviders providers) : base(reqData, providers)
        {
        }

        public override TMJobType Type
        {
            get { return TMJobType.Concordance; }
        }
    }

    public class TMTerminologyJob : TMSearchJob
    {
        /// <summary>
        /// BaseTMList.GetSyncTerminology casts its job to this class, so only a terminology job may
        /// be passed there.
        /// </summary>
        public TMTerminologyJob(ITerminologyReqData reqData, ITranslationProviders providers)
        {
            ReqData = reqData;
            Providers = providers;
        }

        public ITerminologyReqData ReqData { get; private set; }
        public ITranslationProviders Providers { get; private set; }

        public override TMJobType Type
        {
            get { return TMJobType.Terminology; }
        }
    }

    /// <summary>
    /// Stores a translation into the glossary of its GloPath.
    /// </summary>
    public class TMStoreJob : TMSearchJob
    {
        /// <summary>
        /// A store job carries no providers: BaseTMList.StoreTranslation picks the glossary by the
        /// data's GloPath and stores only when that TM's languages match.
        /// </summary>
        public TMStoreJob(ITranslationStoreData reqData)
        {
            ReqData = reqData;
        }

        public ITranslationStoreData ReqData { get; private set; }

        public override TMJobType Type
        {
            get { return TMJobType.StoreTrans; }
        }
    }
}
