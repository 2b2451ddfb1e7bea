using System;
using DrameLio.Data;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface for all search jobs
    /// </summary>
    public interface ITMSearchJob
    {
        ITMSearchReqData RequiredData
        {
            get;
        }

        /// <summary>
        /// Tells which PESearchType the job carries, for example Concordance.
        /// </summary>
        PESearchType Type
        {
            get;
        }

        void Failed(string message);
    }
}
