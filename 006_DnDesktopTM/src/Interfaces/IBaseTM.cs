using System;

using Pass.AddIn.Core;
using DnDesktopTM.Data;

namespace DnDesktopTM.Interfaces
{
    /// <summary>
    /// A TM's searches: AutoTranslate and GetSyncTerminology answer at once into the host's
    /// translations object, the others send their results through the callback.
    /// </summary>
    public interface IBaseTM : IDisposable
    {
        void AutoTranslate(ITranslationReqData reqData, CPAITranslations trans);
        bool IsProviderExist(ITranslationProviders providers);
        void GetSyncTerminology(ITerminologyReqData reqData, CPAITranslations trans);
        void Translate(ITranslationReqData reqData);
        void GetConcordances(ITranslationReqData reqData);
        void GetTerminology(ITerminologyReqData reqData);
        void StoreTranslation(ITranslationStoreData storeData);
    }

    /// <summary>
    /// A job queued for a TM thread.
    /// </summary>
    public interface ITMSearchJob
    {
        TMJobType Type { get; }

        void Failed(string message);
    }

    /// <summary>
    /// Hands results and log entries back to the host; the cookie names the request.
    /// </summary>
    public interface ITranslationsCallback
    {
        void WriteLog(string message, ATLogType type);
        void SendTranslation(int cookie, string trnstr, string srcstr, int match, string origin);
        void SendConcordance(int cookie, string srcstr, int from, int len, string trnstr, int match, string origin);
        void SendTerminology(int cookie, string srcstr, int from, int len, string trnstr, string origin);
    }
}
