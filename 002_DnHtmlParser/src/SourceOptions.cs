/*
 * Builds the parsing options for one source from the host's file options, custom file or resource,
 * and writes them back. The two file-based constructors read the comment and metadata flags and
 * classify the source by extension. For CHM or HHP sources they also load CHMOptions, FileHandling
 * and AdditionalFiles from stored strings or from defaults. The resource constructor reads only
 * the two flags. SourceOptionsList converts whole arrays of host objects to options and back,
 * matched by position.
 */
using System;
using System.IO;

using PslCom = Pass.AddIn.Core;
using Pass.HtmlEditor;
using System.Collections.Generic;

namespace DnHtmlParser
{
    public class SourceOptions : ParsingOptions
    {
        /// <summary>
        /// This stays Unknown when the host reports no source file, and FileHandling,
        /// AdditionalFiles and CHMOptions then stay null.
        /// </summary>
        public SourceFileType _SourceFileType = SourceFileType.Unknown;
        private string _SourceFile = "";
        public FileHandlingOptions FileHandling { get; set; }
        public AdditionalFileOptions AdditionalFiles { get; set; }
        public CHMSourceOptions CHMOptions { get; set; }
        public PslCom.CPAIProject Project { get; protected set; }

        public enum SourceFileType { Unknown, HTML, HHP, CHM }

        public SourceOptions()
        {
            _SourceFileType = SourceFileType.Unknown;
            _SourceFile = "";
            Project = null;
        }

        public SourceOptions(PslCom.CPAIFileOptions fileoptions)
        {
            // Each flag is read only when present and is expected to be an integer, with 1 meaning
            // true; an absent flag keeps the base class value.
            if (fileoptions.GetProperty("IgnoreComments") != null)
            {
                DeleteComments = ((int)fileoptions.GetProperty("IgnoreComments") == 1);
            }
            if (fileoptions.GetProperty("ExtractMetaData") != null)
            {
                ExtractMetaData = ((int)fileoptions.GetProperty("ExtractMetaData") == 1);
            }

            Project = fileoptions.GetProject();
            _SourceFile = fileoptions.GetProperty(PslCom.enmFOProperties.EnSourceFile) as string;
            if (_SourceFile == null)
            {
                return;
            }
            string ext = Path.GetExtension(_SourceFile);
            // The extension check ignores case, and every other extension, including none, counts
            // as HTML.
            if (String.Compare(ext, ".chm", true) == 0)
            {
                _SourceFileType = SourceFileType.CHM;
            }
            else if (String.Compare(ext, ".hhp", true) == 0)
            {
                _SourceFileType = SourceFileType.HHP;
            }
            else
            {
                _SourceFileType = SourceFileType.HTML;
            }

            if (_SourceFileType == SourceFileType.CHM)
            {
                string chmoptions = fileoptions.GetProperty("CHMOptions") as string;
                CHMOptions = new CHMSourceOptions();
                // An empty or missing CHMOptions string means defaults; otherwise the stored
                // string decides.
                if (String.IsNullOrEmpty(chmoptions))
                {
                    CHMOptions.MakeDefaults();
                }
                else
                {
                    CHMOptions.ReadStorageString(chmoptions);
                }
            }
            if ((_SourceFileType == SourceFileType.CHM)
                || (_SourceFileType == SourceFileType.HHP))
            {
                string handling = fileoptions.GetProperty("FileHandling") as string;
                FileHandling = new FileHandlingOptions();
                // An empty string gives the image-embedding defaults, and a stored string replaces
                // them entirely. An empty rule list is saved as "" by GetStorageString and
                // therefore comes back as the defaults.
                if (String.IsNullOrEmpty(handling))
                {
                    FileHandling.MakeDefaults();
                }
                else
                {
                    FileHandling.ReadStorageString(handling);
                }

                handling = fileoptions.GetProperty("AdditionalFiles") as string;
                // AdditionalFiles is non-null for every CHM and HHP source, even when nothing is
                // stored.
                AdditionalFiles = new AdditionalFileOptions();
                if (!String.IsNullOrEmpty(handling))
                {
                    AdditionalFiles.ReadStorageString(handling);
                }
            }
        }

        /// <summary>
        /// Follows the same steps as the file-options constructor, but reads each property with
        /// EnStandard selection. FileHandling and AdditionalFiles are taken via ToString, so a
        /// non-string value is accepted too.
        /// </summary>
        public SourceOptions(PslCom.CPAICustomFile fileoptions)
        {
            if (fileoptions.GetProperty("IgnoreComments", PslCom.PropSelectionType.EnStandard) != null)
            {
                DeleteComments = ((int)fileoptions.GetProperty("IgnoreComments", PslCom.PropSelectionType.EnStandard) == 1);
            }
            if (fileoptions.GetProperty("ExtractMetaData", PslCom.PropSelectionType.EnStandard) != null)
            {
                ExtractMetaData = ((int)fileoptions.GetProperty("ExtractMetaData", PslCom.PropSelectionType.EnStandard) == 1);
            }
            
            Project = fileoptions.GetProject();
            _SourceFile = fileoptions.GetProperty(PslCom.enmCFProperties.EnSourceFile, PslCom.PropSelectionType.EnStandard) as string;
            if (_SourceFile == null)
            {
                return;
            }
            string ext = Path.GetExtension(_SourceFile);
            if (String.Compare(ext, ".chm", true) == 0)
            {
                _SourceFileType = SourceFileType.CHM;
            }
            else if (String.Compare(ext, ".hhp", true) == 0)
            {
                _SourceFileType = SourceFileType.HHP;
            }
            else
            {
                _SourceFileType = SourceFileType.HTML;
            }

            if (_SourceFileType == SourceFileType.CHM)
            {
                string chmoptions = fileoptions.GetProperty("CHMOptions", PslCom.PropSelectionType.EnStandard) as string;
                CHMOptions = new CHMSourceOptions();
                if (String.IsNullOrEmpty(chmoptions))
                {
                    CHMOptions.MakeDefaults();
                }
                else
                {
                    CHMOptions.ReadStorageString(chmoptions);
                }
            }
            if ((_SourceFileType == SourceFileType.CHM)
                || (_SourceFileType == SourceFileType.HHP))
            {
                string handling = "";
                object prop = fileoptions.GetProperty("FileHandling", PslCom.PropSelectionType.EnStandard);
                if (prop != null)
                {
                    handling = prop.ToString();
                }
                FileHandling = new FileHandlingOptions();
                if (String.IsNullOrEmpty(handling))
                {
                    FileHandling.MakeDefaults();
                }
                else
                {
                    FileHandling.ReadStorageString(handling);
                }

                handling = "";
                prop = fileoptions.GetProperty("AdditionalFiles", PslCom.PropSelectionType.EnStandard);
                if (prop != null)
                {
                    handling = prop.ToString();
                }
                AdditionalFiles = new AdditionalFileOptions();
                if (!String.IsNullOrEmpty(handling))
                {
                    AdditionalFiles.ReadStorageString(handling);
                }
            }
        }

        public SourceOptions(PslCom.CPAIResource resource)
        {
            // Resource options are always HTML with no source file. Only the two flags are read,
            // so FileHandling and the other lists stay null.
            Project = resource.GetProject();
            _SourceFileType = SourceFileType.HTML;
            _SourceFile = "";

            if (resource.GetProperty("IgnoreComments") != null)
            {
                DeleteComments = ((int)resource.GetProperty("IgnoreComments") == 1);
            }
            if (resource.GetProperty("ExtractMetaData") != null)
            {
                ExtractMetaData = ((int)resource.GetProperty("ExtractMetaData") == 1);
            }
        }

        public string GetHHPRefFolder()
        {
            // Returns the folder that additional files are relative to. For a CHM source whose
            // project file mode is FromCHM, this is the folder of the project file that CHMOptions
            // resolves for the project; in every other case it is the source file's folder.
            string file = _SourceFile;
            if ((_SourceFileType == SourceFileType.CHM)
                 && CHMOptions != null && (CHMOptions.ProjectFileMode == CHMProjectFileMode.FromCHM))
            {
                file = CHMOptions.GetFullProjectFile(Project);
            }

            return Path.GetDirectoryName(file);
        }
    }

    public class SourceOptionsList : List<SourceOptions>
    {
        public static SourceOptionsList FromResources(PslCom.CPAIResource[] resources)
        {
            SourceOptionsList list = new SourceOptionsList();
            foreach (PslCom.CPAIResource r in resources)
            {
                SourceOptions opts = new SourceOptions(r);
                list.Add(opts);
            }
            return list;
        }

        public void ToResources(PslCom.CPAIResource[] resources)
        {
            // Writes the two flags back by index. When the counts differ, nothing is written and
            // no error is raised.
            if (this.Count != resources.Length)
            {
                return;
            }
            for (int i = 0; i < resources.Length; i++)
            {
                resources[i].SetProperty("IgnoreComments", (this[i].DeleteComments ? 1 : 0));
                resources[i].SetProperty("ExtractMetaData", (this[i].ExtractMetaData ? 1 : 0));
            }
        }

        public static SourceOptionsList FromFileOptions(PslCom.CPAIFileOptions[] fileOptions)
        {
            SourceOptionsList list = new SourceOptionsList();
            foreach (PslCom.CPAIFileOptions r in fileOptions)
            {
                SourceOptions opts = new SourceOptions(r);
                list.Add(opts);
            }
            return list;
        }

        public void ToFileOptions(PslCom.CPAIFileOptions[] fileOptions)
        {
            // Writes the flags for every entry, but the CHM, file-handling and additional-file
            // strings only where they are non-null. For HTML sources those stored properties are
            // therefore left as they were.
            if (this.Count != fileOptions.Length)
            {
                return;
            }
            for (int i = 0; i < fileOptions.Length; i++)
            {
                fileOptions[i].SetProperty("IgnoreComments", (this[i].DeleteComments ? 1 : 0));
                fileOptions[i].SetProperty("ExtractMetaData", (this[i].ExtractMetaData ? 1 : 0));

                if (this[i].CHMOptions != null)
                {
                    string chmstore = this[i].CHMOptions.GetStorageString();
                    fileOptions[i].SetProperty("CHMOptions", chmstore);
                }
                if (this[i].FileHandling != null)
                {
                    string handling = this[i].FileHandling.GetStorageString();
                    fileOptions[i].SetProperty("FileHandling", handling);
                }
                if (this[i].AdditionalFiles != null)
                {
                    string handling = this[i].AdditionalFiles.GetStorageString();
                    fileOptions[i].SetProperty("AdditionalFiles", handling);
                }
            }
        }
    }
}
