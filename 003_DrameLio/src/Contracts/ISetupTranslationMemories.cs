/*
 * Manages the ordered, cloneable list of translation memories configured for one language pair,
 * with lookup by id or index, removal, moving entries up or down, and XML persistence.
 */
using System;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Setup interface to manage used translation memories for a language pair
    /// </summary>
    public interface ISetupTranslationMemories : IBaseSetup, ICloneable
    {
        int GetTranslationMemoryCount();

        bool IsTranslationMemoryExist(string id);

        /// <summary>
        /// Returns a translation memory object rather than a bool.
        /// </summary>
        ISetupTranslationMemory IsAnyTranslationMemoryForUpdate();

        void AddTranslationMemory(string name, ISetupTranslationMemory translationMemory);

        ISetupTranslationMemory GetTranslationMemory(string id);
        
        ISetupTranslationMemory GetTranslationMemory(int index);

        void RemoveTranslationMemory(int index);

        void RemoveAllTranslationMemories();

        bool MoveUpTranslationMemory(int index);

        bool MoveDownTranslationMemory(int index);
    }
}
