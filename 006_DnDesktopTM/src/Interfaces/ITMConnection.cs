/*
 * Declares a translation memory connection and the list that holds connections. A connection is
 * found by FilePath for a glossary or by ProjectId for a project TM. Its State is changed by the
 * index build and by opening the index.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Pass.AddIn.Core;
using DnDesktopTM.Data;

namespace DnDesktopTM.Interfaces
{
    /// <summary>
    /// One translation memory: a glossary by its file, or a project TM by its project id, with the
    /// state of its index.
    /// </summary>
    public interface ITMConnection : ICloneable
    {
        /// <summary>
        /// TMConnection clones with MemberwiseClone, so a clone shares its TargetLanguages list and
        /// language objects.
        /// </summary>
        TMType Type { get; set; }
        String FilePath { get; set; }
        int ProjectId { get; set; }
        /// <summary>
        /// State is written by the index build on a background thread and by GlossaryTM when it
        /// opens the index.
        /// </summary>
        TMState State { get; set; }
        String LastError { get; set; }
        bool Active { get; set; }

        GlossaryContext GlossaryContext { get; set; }
        /// <summary>
        /// This value is set from the host's glossary flags by a direct cast, so the bits must
        /// match TMGlossaryType.
        /// </summary>
        TMGlossaryType GlossaryType { get; set; }
        PLanguage SourceLanguage { get; set; }
        List<PLanguage> TargetLanguages { get; set; }

        /// <summary>
        /// The folder of the index.
        /// </summary>
        String TMPath { get; set; }

        /// <summary>
        /// When there are fewer than two ids or any id is not a number, the method returns false
        /// and the languages stay unset.
        /// </summary>
        bool ParseLanguage();
        /// <summary>
        /// This method only sets TMPath; GlossaryTMCreateJob creates the folder.
        /// </summary>
        void CreateGlossaryIndexPath(String prjPath, String prjName);
    }

    public interface ITMConnectionList : IEnumerable
    {
        int GetCount();
        bool IsConnectionExists(String fileName);
        bool IsConnectionExists(int projectId);
        void AddConnection(ITMConnection connection);
        ITMConnection GetConnection(String fileName);
        ITMConnection GetConnection(int projectId);
        void SetIndexState(string filePath, TMState state);
        void SetIndexState(ITMConnection connection);
        void GetIndexState(CPAIGlossary glossary);
        void GetIndexState(int projectId, CPAIGlossary glossary);
        /// <summary>
        /// BaseTMList.RemoveTranslationMemory calls this after it has closed the TM.
        /// </summary>
        void RemoveConnection(String fileName);
        void RemoveConnection(int projectId);
        void RemoveAllConnections();
    }
}
