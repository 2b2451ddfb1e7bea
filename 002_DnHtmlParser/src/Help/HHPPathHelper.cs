/*
 * Converts paths relative to the help project into absolute source and target paths. The source
 * folder starts as the .hhp file's folder and can be changed later. The target folder comes from
 * the target file and is left unset when none is given, in which case GetTargetFilePath returns
 * null.
 */
using System;
using System.IO;

namespace DnHtmlParser.Help
{
    public class HHPPathHelper
    {
        public HHPPathHelper(string hhppath, string targetfile)
        {
            SourceDirectory = Path.GetDirectoryName(hhppath);
            if (!String.IsNullOrEmpty(targetfile))
            {
                string target = targetfile;
                TargetDirectory = Path.GetDirectoryName(target);
            }
        }

        public string GetSourceFilePath(string relpath)
        {
            if (PassLib.PlPath.IsAbsolutePath(relpath))
            {
                return relpath;
            }
            return Path.GetFullPath(Path.Combine(SourceDirectory, relpath));
        }

        public string GetTargetFilePath(string relpath)
        {
            if (String.IsNullOrEmpty(TargetDirectory))
            {
                return null;
            }
            // For example, "D:\art\logo.gif" becomes "<target folder>\logo.gif".
            if (PassLib.PlPath.IsAbsolutePath(relpath))
            {
                // If the file was referenced with absolute path (this often happens with graphics),
                // store it in the same folder as the htm file.
                relpath = Path.GetFileName(relpath);
            }
            return Path.GetFullPath(Path.Combine(TargetDirectory, relpath));
        }

        public string SourceDirectory { get; set; }
        private string TargetDirectory { get; set; }
    }
}
