using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using DnHtmlParser.Admin;
using DnHtmlParser.Help;
using HtmlHelpProject;
using Pass.AddIn.Framework;
using Pass.HtmlEditor;
using PslCom = Pass.AddIn.Core;

namespace DnHtmlParser
{
    /// <summary>
    /// Parses an HTML file into one resource, or a help project (.hhp) with its project file, the
    /// files it lists, its additional files and the files its pages reference. When a target is
    /// generated, the translated files are written beside the target file.
    /// </summary>
    public class HtmlFileParser : Parser
    {
        public override long ParseFile(string filename, PslCom.enmParsingTypes action, PslCom.CPAICustomFile customFile)
        {
            string targetfile = null;
            if (action == PslCom.enmParsingTypes.EnTransforming)
            {
                targetfile = (string)customFile.GetProperty(PslCom.enmCFProperties.EnTargetFile, PslCom.PropSelectionType.EnStandard);
            }

            if (String.Compare(Path.GetExtension(filename), ".hhp", true) == 0)
            {
                HHPFileParser hhp = new HHPFileParser(customFile, action, filename, targetfile);
                ProjectFile project = new ProjectFile(filename);
                hhp.ParseProjectFile(project, targetfile);
                foreach (string file in project.Files)
                {
                    // With the platform's separator, as the references found in the pages have it.
                    hhp.ParseFile(file.Replace('\\', Path.DirectorySeparatorChar));
                }
                hhp.ParseAdditionalFiles();
                hhp.ParseReferencedFiles();
                return 0;
            }

            PslCom.CPAIResource resource = customFile.HandleResource("HTML", Path.GetFileName(filename), 0, 0);
            if (resource == null)
            {
                return 0;
            }
            SourceOptions options = new SourceOptions(customFile);
            resource.SetProperty(PslCom.enmResourceProperties.EnResFlags, 1);
            resource.SetProperty(PslCom.enmResourceProperties.EnResCategory, 1);
            resource.SetProperty("ResIgnoreComments", (options.DeleteComments ? 1 : 0));
            resource.SetProperty("HTMLPage", File.ReadAllBytes(filename));

            bool autolistinfo = false;
            PslCom.CPAIListInfo listInfo = customFile.GetListInfo(ref autolistinfo);
            HtmlParser parser;
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                parser = new HtmlParser(fs, Encoding.GetEncoding(listInfo.CodePage1), options);
            }
            using (parser)
            {
                new ResourceHandler(parser).HandleData(resource, action, listInfo.CodePage2, targetfile, null);
            }
            return 0;
        }

        /// <summary>
        /// Edits the file handling of help projects (and .chm files); other sources and targets
        /// have no options here. Every selected file takes the list edited for the first.
        /// </summary>
        public override int EditCustomFileOptions(PslCom.CPAIFileOptions[] fileOptions, int select)
        {
            SourceOptionsList list = SourceOptionsList.FromFileOptions(fileOptions);
            if (select != 0 || list[0].FileHandling == null)
            {
                return 1;
            }

            using (FileHandlingDialog dialog = new FileHandlingDialog(list[0].FileHandling))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return 1;
                }
            }
            foreach (SourceOptions options in list)
            {
                if (options.FileHandling != null)
                {
                    options.FileHandling = list[0].FileHandling;
                }
            }
            list.ToFileOptions(fileOptions);
            return 0;
        }
    }
}
