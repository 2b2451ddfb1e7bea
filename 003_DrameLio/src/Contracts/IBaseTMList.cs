/*
 * Declares the four TM operations over a list: auto-translate, translate, concordance search and
 * storing a translation.
 */
using DrameLio.TMInternals;

namespace DrameLio.Contracts
{
    public interface IBaseTMList
    {
        int AutoTranslate(ITranslationReqData reqData, Pass.AddIn.Core.CPAITranslations trans);

        void Translate(ITranslationReqData reqData);

        void GetConcordances(ITranslationReqData reqData);

        void StoreTranslation(ITranslationStoreData storeData);
    }
}
