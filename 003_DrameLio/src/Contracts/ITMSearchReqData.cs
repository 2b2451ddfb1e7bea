/*
 * Base request data for a TM search: the source string plus integer language ids.
 */
namespace DrameLio.Contracts
{
    public interface ITMSearchReqData
    {
        string SourceString
        {
            get;
            set;
        }

        int SourceLanguage
        {
            get;
            set;
        }

        int TargetLanguage
        {
            get;
            set;
        }
    }
}
