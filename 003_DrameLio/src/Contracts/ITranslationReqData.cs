/*
 * Adds the minimum match, the maximum hit count and an asynchronous cookie to the search request
 * data.
 */
namespace DrameLio.Contracts
{
    public interface ITranslationReqData : ITMSearchReqData
    {
        int MinimumMatch
        {
            get;
            set;
        }

        int MaximumCount
        {
            get;
            set;
        }

        int Cookie
        {
            get;
            set;
        }
    }
}
