/*
 * Data for storing a translation: adds the target string and a user name.
 */
namespace DrameLio.Contracts
{
    public interface ITranslationStoreData : ITMSearchReqData
    {
        string TargetString
        {
            get;
            set;
        }

        string UserName
        {
            get;
            set;
        }
    }
}
