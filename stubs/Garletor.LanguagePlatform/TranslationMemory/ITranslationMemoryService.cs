// Stand-in for the language platform's memory service contract (Garletor.LanguagePlatform.TranslationMemory):
// the operations of a memory store on the memories, fields, language resources and units it holds.
// Every call names the container of the memory first; a file store holds its memory itself, so
// callers pass null there.
using System;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Resources;

namespace Garletor.LanguagePlatform.TranslationMemory
{
    /// <summary>What a user may do with a memory; passwords grant sets of these.</summary>
    [Flags]
    public enum Permission : uint
    {
        None = 0,
        ReadTM = 0x1,
        AddTU = 0x2,
        EditTU = 0x4,
        ReadTU = 0x8,
        ReadResource = 0x200,
        DeleteTU = 0x4000,
        BatchEditTU = 0x8000,
        EditTM = 0x10000,
        Administrator = ReadTM | AddTU | EditTU | ReadTU | ReadResource | DeleteTU | BatchEditTU | EditTM
    }

    public interface ITranslationMemoryService
    {
        /// <summary>The memories of the store; with checkPermissions, refused when the user may not read.</summary>
        TranslationMemorySetup[] GetTranslationMemories(object container, bool checkPermissions);

        /// <summary>Stores a changed setup (name, description, dates, settings; not the fields).</summary>
        void UpdateTranslationMemory(object container, TranslationMemorySetup setup);

        FieldDefinitions GetFields(object container, PersistentObjectToken tmId);

        PersistentObjectToken AddField(object container, PersistentObjectToken tmId, Field field);

        PersistentObjectToken[] AddFields(object container, PersistentObjectToken tmId, FieldDefinitions fields);

        bool RemoveField(object container, PersistentObjectToken tmId, PersistentObjectToken fieldId);

        void RenameField(object container, PersistentObjectToken tmId, PersistentObjectToken fieldId, string name);

        PersistentObjectToken AddPicklistValue(object container, PersistentObjectToken tmId, PersistentObjectToken fieldId, string value);

        void RemovePicklistValue(object container, PersistentObjectToken tmId, PersistentObjectToken fieldId, string value);

        void RenamePicklistValue(object container, PersistentObjectToken tmId, PersistentObjectToken fieldId, string previousName, string newName);

        LanguageResource[] GetLanguageResources(object container, bool includeData);

        PersistentObjectToken CreateLanguageResource(object container, LanguageResource resource);

        void UpdateLanguageResource(object container, LanguageResource resource);

        void DeleteLanguageResource(object container, PersistentObjectToken resourceId);

        void AssignLanguageResourceToTranslationMemory(object container, PersistentObjectToken resourceId, PersistentObjectToken tmId);

        void UnassignLanguageResourceFromTranslationMemory(object container, PersistentObjectToken resourceId, PersistentObjectToken tmId);

        int GetTuCount(object container, PersistentObjectToken tmId);

        TranslationUnit GetTranslationUnit(object container, PersistentObjectToken tmId, PersistentObjectToken tuId);

        TranslationUnit[] GetTranslationUnits(object container, PersistentObjectToken tmId, ref RegularIterator iterator);

        ImportResult[] AddTranslationUnits(object container, PersistentObjectToken tmId, TranslationUnit[] tus, ImportSettings settings);

        ImportResult[] UpdateTranslationUnits(object container, PersistentObjectToken tmId, TranslationUnit[] tus);

        int DeleteTranslationUnits(object container, PersistentObjectToken tmId, PersistentObjectToken[] tuIds);

        int DeleteAllTranslationUnits(object container, PersistentObjectToken tmId);

        SearchResults SearchSegment(object container, PersistentObjectToken tmId, SearchSettings settings, Segment segment);

        SearchResults SearchText(object container, PersistentObjectToken tmId, SearchSettings settings, string text);
    }
}
