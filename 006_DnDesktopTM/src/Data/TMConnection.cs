using System;
using System.Collections.Generic;
using System.IO;

using Pass.AddIn.Core;
using DnDesktopTM.Interfaces;
using DnDesktopTM.Tools;

namespace DnDesktopTM.Data
{
    /// <summary>
    /// The connection of one project glossary: its file, languages and use, as the host describes
    /// the glossary, and its index folder and state.
    /// </summary>
    public class TMConnection : ITMConnection
    {
        public TMConnection(CPAIGlossary glossary)
        {
            Type = TMType.TranslationMemory;
            FilePath = glossary.Path;
            GlossaryContext = glossary.Context;
            GlossaryType = (TMGlossaryType)glossary.Flags;
            State = TMState.NoIndex;
            Active = true;
            m_Languages = glossary.Languages;
        }

        private string m_Languages;

        #region ITMConnection members

        public TMType Type { get; set; }
        public String FilePath { get; set; }
        public int ProjectId { get; set; }
        public TMState State { get; set; }
        public String LastError { get; set; }
        public bool Active { get; set; }
        public GlossaryContext GlossaryContext { get; set; }
        public TMGlossaryType GlossaryType { get; set; }
        public PLanguage SourceLanguage { get; set; }
        public List<PLanguage> TargetLanguages { get; set; }
        public String TMPath { get; set; }

        /// <summary>
        /// Reads the glossary's language ids, the source first and then at least one target, for
        /// example "1033,1031,1036". False when there are fewer or one is no number.
        /// </summary>
        public bool ParseLanguage()
        {
            string[] ids = (m_Languages ?? string.Empty).Split(',');
            List<PLanguage> languages = new List<PLanguage>();
            foreach (string id in ids)
            {
                int lcid;
                if (int.TryParse(id.Trim(), out lcid) == false)
                {
                    return false;
                }
                languages.Add(new PLanguage(lcid));
            }
            if (languages.Count < 2)
            {
                return false;
            }

            SourceLanguage = languages[0];
            TargetLanguages = languages.GetRange(1, languages.Count - 1);
            return true;
        }

        /// <summary>
        /// The index folder is prjPath\(prjName + IndexFilePathExt)\(file name +
        /// GloIndexFolderName), where GetIndexValidity looks for it.
        /// </summary>
        public void CreateGlossaryIndexPath(String prjPath, String prjName)
        {
            string projectIndexPath = Path.Combine(prjPath, prjName + GlobalVariables.IndexFilePathExt);
            TMPath = Path.Combine(projectIndexPath, Path.GetFileName(FilePath) + GlobalVariables.GloIndexFolderName);
        }

        #endregion

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
