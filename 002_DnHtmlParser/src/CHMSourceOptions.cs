using System;
using System.IO;

using PslCom = Pass.AddIn.Core;

namespace DnHtmlParser
{
    /// <summary>
    /// Where the files of a compiled help file (.chm) are looked up: in the project decompiled
    /// from it (FromCHM), or beside the .chm itself (SourceFolder).
    /// </summary>
    public enum CHMProjectFileMode { FromCHM, SourceFolder }

    /// <summary>
    /// Stored as "mode;projectfile", the project file being the .hhp decompiled from the .chm.
    /// </summary>
    public class CHMSourceOptions
    {
        public CHMProjectFileMode ProjectFileMode { get; set; }
        public string ProjectFile { get; set; }

        public void MakeDefaults()
        {
            ProjectFileMode = CHMProjectFileMode.SourceFolder;
            ProjectFile = "";
        }

        public void ReadStorageString(string storage)
        {
            MakeDefaults();
            int i = storage.IndexOf(';');
            int mode;
            if (Int32.TryParse((i < 0) ? storage : storage.Substring(0, i), out mode))
            {
                ProjectFileMode = (CHMProjectFileMode)mode;
            }
            if (i >= 0)
            {
                ProjectFile = storage.Substring(i + 1);
            }
        }

        public string GetStorageString()
        {
            return String.Format("{0};{1}", (int)ProjectFileMode, ProjectFile);
        }

        /// <summary>
        /// The decompiled project file, which is stored with its full path whatever the host's
        /// project.
        /// </summary>
        public string GetFullProjectFile(PslCom.CPAIProject project)
        {
            return Path.GetFullPath(ProjectFile);
        }
    }
}
