using DrameLio.Data;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface for the others to give the translation infomations back
    /// </summary>
    public interface ITranslationsCallback
    {
        void WriteLog(string message, PEMsgLogType type);

        /// <summary>
        /// The cookie names the asynchronous request this result belongs to. Note that trnstr comes
        /// before srcstr in this signature.
        /// </summary>
        void SendTranslation(int cookie, string trnstr, string srcstr, int match, string origin);

        void SendConcordance(int cookie, string srcstr, int from, int len, string trnstr, int match, string origin);
    }
}
