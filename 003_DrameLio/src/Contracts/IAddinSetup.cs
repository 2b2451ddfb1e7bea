/*
 * The top-level, cloneable add-in settings: an Options object, language pairs found by index or
 * language-direction string, and translation memories found by index or id. The whole setup loads
 * from and saves to a file path, and Save also has an overload with an extra integer options
 * argument.
 */
using System;
using DrameLio.Data;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface for settings for add-in dll
    /// </summary>
    public interface IAddinSetup : ICloneable
    {
        ISetupOptions Options
        {
            get;
            set;
        }

        void ClearSettings();

        int GetLanguagePairCount();

        int GetTranslationMemoryCount();

        bool IsLanguagePairExist(string languageDirection);

        int GetLanguagePairIndex(string languageDirection);

        ISetupLanguagePair GetLanguagePair(int index);

        ISetupLanguagePair GetLanguagePair(string languageDirection);

        ISetupTranslationMemory GetTranslationMemory(int index);

        ISetupTranslationMemory GetTranslationMemory(string id);

        bool AddLangaugePair(ISetupLanguagePair languagePair);

        bool RemoveLanguagePair(string languageDirection);

        bool Load(string filePath);
        bool Save(string filePath);

        bool Save(string filePath, int options);
    }
}
