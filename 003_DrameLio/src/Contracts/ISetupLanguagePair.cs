using System;
using System.Globalization;

using DrameLio.Tools;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface for configuration for a language pair in add-in Options dialog box
    /// </summary>
    public interface ISetupLanguagePair : IBaseSetup, ICloneable
    {
        /// <summary>
        /// Activate/Deactivate the add-in for a language pair
        /// </summary>
        bool Active
        {
            get;
            set;
        }

        /// <summary>
        /// Source language of a language pair
        /// </summary>
        CultureInfo SourceLanguage
        {
            get;
        }

        /// <summary>
        /// Target language of a language pair
        /// </summary>
        CultureInfo TargetLanguage
        {
            get;
        }

        /// <summary>
        /// Keeps configured filetranslationmemories or servertranslationmemories
        /// </summary>
        ISetupTranslationMemories TranslationMemories
        {
            get;
            set;
        }

        /// <summary>
        /// Search-Parameter for a language direction
        /// </summary>
        ISetupSearch Search
        {
            get;
            set;
        }

        /// <summary>
        /// Value of the filter for a language direction or translation memory
        /// </summary>
        ISetupPenalties Penalties
        {
            get;
            set;
        }

        /// <summary>
        /// Filters for a language direction or translation memory
        /// </summary>
        ISetupFilters Filters
        {
            get;
            set;
        }

        /// <summary>
        /// Update-Parameter for a language direction or translation memory
        /// </summary>
        ISetupUpdate Update
        {
            get;
            set;
        }

        /// <summary>
        /// Checks whether a translation memory setting object with the ID exists
        /// </summary>
        /// <param name="id">ID is the URI with trailing slash</param>
        /// <returns>true if a translation memory setting object for this id exists</returns>
        bool IsTranslationMemoryExist(string id);
        /// <summary>
        /// StoreTranslation calls this when given empty strings as a probe. It maps true to a
        /// return of 0 and false to 1.
        /// </summary>
        bool IsAnyTMForUpdate();

        /// <summary>
        /// Gets the type of a search specified in search settings:
        /// Matches from all TM (false) or matches from first TM (true).
        /// </summary>
        bool IsMatchesOnlyFromFirstTM();

        /// <summary>
        /// Gets the count of all translation memory added to a language pair
        /// </summary>
        /// <returns></returns>
        int GetTranslationMemoryCount();

        /// <summary>
        /// Gets the language direction of the language pair
        /// </summary>
        /// <returns>Language direction for a language pair</returns>
        string GetLanguageDirection();

        /// <summary>
        /// Gets the translation memory object using the ID
        /// </summary>
        /// <param name="id">ID from translation memory setting object</param>
        /// <returns>Translation memory setting object</returns>
        ISetupTranslationMemory GetTranslationMemory(string id);

        /// <summary>
        /// Gets the translation memory object using the index
        /// </summary>
        /// <param name="index">Index of the translation memory</param>
        /// <returns>Translation memory setting object</returns>
        ISetupTranslationMemory GetTranslationMemory(int index);

        /// <summary>
        /// Adds a new translation memory for this language pair to the setting
        /// </summary>
        /// <param name="transMemory">Translation memory setting object</param>
        void AddTranslationMemory(ISetupTranslationMemory transMemory);

        /// <summary>
        /// Clears this language pair setting
        /// </summary>
        void ClearLanguagePair();
    }
}
