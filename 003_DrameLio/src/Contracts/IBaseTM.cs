using DrameLio.TMInternals;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface for GARLETOR Studio drarovex TM, i.e. returns always
    /// a single candidate. For TM of MultiTerm family an
    /// another interface will be declared.
    /// </summary>
    public interface IBaseTM
    {
        /// <summary>
        /// AutoTranslate reports its results through the callback, while Translate and
        /// GetConcordances return a bool. Only the translate methods take a tag handler.
        /// </summary>
        void AutoTranslate(TMSearchSettings searchSettings, ISearchTagHandler searchTagHandler,ITranslationReqData requiredData, IAutoTranslationCallback transCallback);

        bool Translate(TMSearchSettings searchSettings, ISearchTagHandler searchTagHandler, ITranslationReqData requiredData);

        bool GetConcordances(TMSearchSettings searchSettings,ITranslationReqData requiredData);

        void StoreTranslation(TMImportSettings importSettings, ITranslationStoreData requiredData);
    }
}
