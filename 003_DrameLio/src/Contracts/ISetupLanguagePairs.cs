using System;
using DrameLio.Tools;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface to manage different language pairs.
    /// </summary>
    public interface ISetupLanguagePairs : IBaseSetup, ICloneable
    {
        /// <summary>
        /// Returns true, if the language pair for the specific
        /// language direction exists in the list.
        /// </summary>
        /// <param name="languageDirection">Language direction of the pair</param>
        /// <returns></returns>
        bool IsLanguagePairExist(string languageDirection);

        /// <summary>
        /// Pairs are reachable by index or by language direction. GetLanguagePairIndex and
        /// GetLanguagePairKey map between the two.
        /// </summary>
        int GetLanguagePairCount();

        /// <summary>
        /// Collection-level TM count and lookups, as opposed to the per-pair ones declared in
        /// ISetupLanguagePair.
        /// </summary>
        int GetTranslationMemoryCount();

        int GetLanguagePairIndex(string languageDirection);

        string GetLanguagePairKey(int index);

        ISetupLanguagePair GetLanguagePair(int index);

        ISetupLanguagePair GetLanguagePair(string languageDirection);

        ISetupTranslationMemory GetTranslationMemory(int index);

        ISetupTranslationMemory GetTranslationMemory(string id);

        /// <summary>
        /// Adds a language pair to the list
        /// </summary>
        /// <param name="languagePair"></param>
        /// <returns></returns>
        bool AddLangaugePair(ISetupLanguagePair languagePair);

        /// <summary>
        /// Removes a language pair using its language direction
        /// </summary>
        /// <param name="languageDirection">Language direction of the pair</param>
        /// <returns></returns>
        bool RemoveLanguagePair(string languageDirection);

        void ClearLanguagePairs();

        /// <summary>
        /// File-path overloads, in addition to the XmlTextReader and XmlTextWriter versions from
        /// IBaseSetup.
        /// </summary>
        bool Load(string filePath);

        bool Save(string filePath);
    }
}
