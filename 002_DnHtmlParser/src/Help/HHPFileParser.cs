/*
 * Walks an HTML Help project for the host's custom file and turns its content into resources,
 * writing translated output when the action is transforming. ParseProjectFile sends the project
 * title and window captions as tokens. ParseFile loads one HTML page into a resource, records the
 * project-local files it references in _Files, and hands the page to ResourceHandler. Recorded
 * files are later processed by ParseReferencedFiles, which calls ParseFile again; non-HTML files
 * go through ParseNonHTMLFile, which skips, embeds or copies them according to the
 * FileHandlingOptions rules. HHPPathHelper maps relative paths to source and target locations, and
 * ParseAdditionalFiles points it at another source folder for the extra files.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;

using PslCom = Pass.AddIn.Core;
using Pass.HtmlEditor;
using HtmlHelpProject;
using PassLib;

namespace DnHtmlParser.Help
{
    public class HHPFileParser
    {
        public PslCom.CPAICustomFile CustomFile { get; private set; }
        public Encoding SourceEncoding { get; private set; }
        public Encoding TargetEncoding { get; private set; }
        public HHPPathHelper PathHelper { get; private set; }
        public SourceOptions Options { get; private set; }
        public PslCom.enmParsingTypes Action { get; private set; }

        /// <summary>
        /// Maps each project-relative path, ignoring case, to 0 when it has been found as a
        /// reference but not yet parsed, or to 1 once ParseFile has started on it.
        /// </summary>
        private Dictionary<string, int> _Files;
        public string SourceDir { get; private set; }

        /// <summary>
        /// SourceEncoding is set only for non-standard actions and TargetEncoding only when
        /// transforming; otherwise both stay null. Options.FileHandling is null for sources that
        /// are neither CHM nor HHP, so an empty list is put in its place. With that empty list,
        /// GetFileHandling embeds .glo and .lng files and copies everything else.
        /// </summary>
        public HHPFileParser(PslCom.CPAICustomFile customfile, PslCom.enmParsingTypes action, string hhpPath, string targetfile)
        {
            this.CustomFile = customfile;
            this.Action = action;
            if (action != PslCom.enmParsingTypes.EnParsingStandard)
            {
                int codepage = (int)(customfile.GetProperty(PslCom.enmCFProperties.EnCodePage, PslCom.PropSelectionType.EnStandard));
                this.SourceEncoding = Encoding.GetEncoding(codepage);
            }
            if (Action == PslCom.enmParsingTypes.EnTransforming)
            {
                int targetCp = (int)(customfile.GetProperty(PslCom.enmCFProperties.EnTargetCodePage, PslCom.PropSelectionType.EnListInfo));
                this.TargetEncoding = Encoding.GetEncoding(targetCp);
            }

            this.SourceDir = Path.GetDirectoryName(hhpPath);
            this._Files = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
            this.PathHelper = new HHPPathHelper(hhpPath, targetfile);
            this.Options = new SourceOptions(customfile);
            if (Options.FileHandling == null)
            {
                Options.FileHandling = new FileHandlingOptions();
            }
        }

        /// <summary>
        /// If the host returns no resource for the project file, a transforming run copies the .hhp
        /// file unchanged to the target. Otherwise each text is sent as a token under a key such as
        /// "Options.Title". A transforming run reads each replacement back into the project object
        /// before TranslateProjectFile writes the file with TargetEncoding.
        /// </summary>
        internal void ParseProjectFile(ProjectFile project, string targetfile)
        {
            PslCom.CPAIResource projectResource = 
                CustomFile.HandleResource("Data", Path.GetFileName(project.FileName), 0, 0);
            if (projectResource == null)
            {
                if (Action == PslCom.enmParsingTypes.EnTransforming)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(targetfile));
                    File.Copy(project.FileName, targetfile, true);
                }
                return;
            }

            PslCom.CPAIToken t;
            if (!String.IsNullOrEmpty(project.Title))
            {
                // Every token follows the same sequence: GetToken, set the key and the source
                // text, HandleToken, and then, only when transforming, read EnReplacementText
                // back.
                t = projectResource.GetToken(0, false);
                t.SetProperty(PslCom.enmTokenProperties.EnToken, "Options.Title");
                t.SetProperty(PslCom.enmTokenProperties.EnReplacementText, project.Title);
                projectResource.HandleToken();
                if (Action == PslCom.enmParsingTypes.EnTransforming)
                {
                    project.Title = (string)(t.GetProperty(PslCom.enmTokenProperties.EnReplacementText));
                }
            }

            foreach (WindowEntry window in project._WindowEntries)
            {
                // Keys are built from the window type, so type "main" gives "Window.main.Caption",
                // "Window.main.Jump1" and "Window.main.Jump2". The caption is always sent; the
                // jump captions only when they are non-empty.
                string pref = String.Format("Window.{0}.", window.WindowType);
                t = projectResource.GetToken(0, false);
                t.SetProperty(PslCom.enmTokenProperties.EnToken, pref + "Caption");
                t.SetProperty(PslCom.enmTokenProperties.EnReplacementText, window.Caption);
                projectResource.HandleToken();
                if (Action == PslCom.enmParsingTypes.EnTransforming)
                {
                    window.Caption = (string)(t.GetProperty(PslCom.enmTokenProperties.EnReplacementText));
                }

                if (!String.IsNullOrEmpty(window.Jump1Caption))
                {
                    t = projectResource.GetToken(0, false);
                    t.SetProperty(PslCom.enmTokenProperties.EnToken, pref + "Jump1");
                    t.SetProperty(PslCom.enmTokenProperties.EnReplacementText, window.Jump1Caption);
                    projectResource.HandleToken();
                    if (Action == PslCom.enmParsingTypes.EnTransforming)
                    {
                        window.Jump1Caption = (string)(t.GetProperty(PslCom.enmTokenProperties.EnReplacementText));
                    }
                }

                if (!String.IsNullOrEmpty(window.Jump2Caption))
                {
                    t = projectResource.GetToken(0, false);
                    t.SetProperty(PslCom.enmTokenProperties.EnToken, pref + "Jump2");
                    t.SetProperty(PslCom.enmTokenProperties.EnReplacementText, window.Jump2Caption);
                    projectResource.HandleToken();
                    if (Action == PslCom.enmParsingTypes.EnTransforming)
                    {
                        window.Jump2Caption = (string)(t.GetProperty(PslCom.enmTokenProperties.EnReplacementText));
                    }
                }
            }

            if (Action == PslCom.enmParsingTypes.EnTransforming)
            {
                project.TranslateProjectFile(project.FileName, targetfile, TargetEncoding);
            }
        }

        /// <summary>
        /// The path is marked 1 before any other work, so a page that refers to itself, or a path
        /// met again in any letter case, is not parsed twice. Contents, project and index files are
        /// marked and then ignored, and extensions other than .htm and .html go to
        /// ParseNonHTMLFile.
        /// </summary>
        public void ParseFile(string relpath)
        {
            if (_Files.ContainsKey(relpath) && _Files[relpath] != 0)
            {
                return;
            }
            _Files[relpath] = 1;

            string ext = Path.GetExtension(relpath);
            string etype = ext.TrimStart('.').ToLower();
            if (etype == "hhc" || etype == "hhp" || etype == "hhk")
            {
                return;
            }
            if (etype != "htm" && etype != "html")
            {
                ParseNonHTMLFile(relpath);
                return;
            }

            string path = PathHelper.GetSourceFilePath(relpath);
            if (!File.Exists(path))
            {
                // A missing page is only logged as critical, and the caller carries on with other
                // files.
                CustomFile.Log(PslCom.ATLogType.EnCritical, 
                    String.Format("File '{0}' does not exist.", relpath));
                return;
            }

            PslCom.CPAIResource resource = 
                CustomFile.HandleResource("HTML", relpath, 0, 0);
            if (resource == null)
            {
                return;
            }

            // Options are read again from the custom file for each page. Here only DeleteComments
            // is used, to set ResIgnoreComments, and the whole object is passed to HtmlParser.
            SourceOptions options = new SourceOptions(CustomFile);

            resource.SetProperty(PslCom.enmResourceProperties.EnResFlags, 1);
            resource.SetProperty(PslCom.enmResourceProperties.EnResCategory, 1);
            resource.SetProperty("ResIgnoreComments", 
                                 (options.DeleteComments ? 1 : 0));

            HtmlParser parser = null;
            PslCom.CPAIListInfo listInfo = null;
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // The whole file is read into memory for the resource's HTMLPage property, and the
                // stream is then rewound so HtmlParser reads from the start.
                byte[] data = new byte[fs.Length];
                fs.Read(data, 0, (int)fs.Length);
                fs.Seek(0, SeekOrigin.Begin);

                resource.SetProperty("HTMLPage", data);

                bool autolistinfo = false;
                try
                {
                    listInfo = CustomFile.GetListInfo(ref autolistinfo);
                    // The page is decoded with the list info's first code page; the second code
                    // page is passed to ResourceHandler further down.
                    parser = new HtmlParser(fs, Encoding.GetEncoding(listInfo.CodePage1), options);

                    foreach (string reffile in parser.RefFiles)
                    {
                        if (reffile.Contains(":"))
                        {
                            // Absolute URL doesn't need to be parsed
                            continue;
                        }
                        // References are resolved against the page's own folder and kept only if
                        // they land inside SourceDir; the remainder becomes the key. For example,
                        // with SourceDir "C:\help", page "C:\help\html\a.htm" and reference
                        // "../img/b.gif", the path resolves to "C:\help\img\b.gif" and is recorded
                        // as "img\b.gif". An empty remainder is skipped.
                        string refpath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), reffile));
                        string srcPrefix = SourceDir.EndsWith(Path.DirectorySeparatorChar.ToString())
                            ? SourceDir : SourceDir + Path.DirectorySeparatorChar;
                        if (refpath.StartsWith(srcPrefix))
                        {
                            string reldir = refpath.Substring(srcPrefix.Length);
                            if (reldir == "")
                            {
                                continue;
                            }
                            // Existing entries are not reset, so files that are already parsed
                            // stay at 1.
                            if (!_Files.ContainsKey(reldir))
                            {
                                _Files[reldir] = 0;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // On error the parser is disposed here and the exception is rethrown, because
                    // the finally block below is not reached in that case.
                    if (parser != null)
                    {
                        parser.Dispose();
                    }
                    throw e;
                }
            }
            try
            {
                int cp = listInfo.CodePage2;
                string dstpath = null;
                // dstpath stays null unless transforming. It is also null when no target file was
                // given, since GetTargetFilePath then returns null.
                if (Action == PslCom.enmParsingTypes.EnTransforming)
                {
                    dstpath = PathHelper.GetTargetFilePath(relpath);
                }
                ResourceHandler reshandler = new ResourceHandler(parser);
                reshandler.HandleData(resource, Action, cp, dstpath, null);
            }
            finally
            {
                if (parser != null)
                {
                    parser.Dispose();
                }
            }
        }

        public void ParseNonHTMLFile(string relpath)
        {
            // Picks the handling from the project's FileHandlingOptions rules by file name.
            FileHandling handling = Options.FileHandling.GetFileHandling(relpath);
            ParseNonHTMLFile(relpath, handling);
        }

        public void ParseNonHTMLFile(string relpath, FileHandling filehandling)
        {
            // Skip returns before the existence check, so skipped files are never logged as
            // missing. Embed creates a resource for every action but writes to the target only
            // when transforming. Copy and CopyNew do nothing unless transforming.
            if (filehandling.Mode == FileHandlingMode.Skip)
            {
                return;
            }

            string srcpath = PathHelper.GetSourceFilePath(relpath);
            if (!File.Exists(srcpath))
            {
                CustomFile.Log(PslCom.ATLogType.EnCritical, 
                               String.Format("File '{0}' does not exist.", relpath));
                return;
            }

            if (filehandling.Mode == FileHandlingMode.Embed)
            {
                // Embedded .glo, .lng, .phr, .ign and .stp files go to their own parsers instead
                // of becoming a binary resource. GetFileHandling always returns Embed for .glo and
                // .lng, so those two always reach their parsers when the handling comes from the
                // rules.
                string ext = Path.GetExtension(relpath).TrimStart('.').ToLower();
                if (ext == "glo")
                {
                    ParseGLOFile(relpath);
                    return;
                }
                else if (ext == "lng")
                {
                    ParseLNGFile(relpath);
                    return;
                }
                else if (ext == "phr")
                {
                    ParsePHRFile(relpath);
                    return;
                }
                else if (ext == "ign")
                {
                    ParseIGNFile(relpath);
                    return;
                }
                else if (ext == "stp")
                {
                    ParseSTPFile(relpath);
                    return;
                }

                byte[] buf = File.ReadAllBytes(srcpath);
                CustomFile.CreateResData(buf, buf.Length, true);

                PslCom.CPAIResData resdata = CustomFile.CreateResData(buf, buf.Length, true);

                // The raw file bytes are handed over under the rule's resource type. Category 1 is
                // set only when the host returns a resource.
                PslCom.CPAIResource resource = 
                    CustomFile.HandleInternalResource(filehandling.ResType.Name, relpath, resdata);
                if (resource != null)
                {
                    resource.SetProperty(PslCom.enmResourceProperties.EnResCategory, 1);
                }

                // When transforming, resdata is written to the target path once its folder has
                // been created.
                if (Action == PslCom.enmParsingTypes.EnTransforming)
                {
                    string dstpath = PathHelper.GetTargetFilePath(relpath);
                    Directory.CreateDirectory(Path.GetDirectoryName(dstpath));
                    resdata.WriteToFile(ref dstpath);
                }
            }
            else if ((filehandling.Mode == FileHandlingMode.Copy)
                     || (filehandling.Mode == FileHandlingMode.CopyNew))
            {
                if (Action != PslCom.enmParsingTypes.EnTransforming)
                {
                    return;
                }

                string dstpath = PathHelper.GetTargetFilePath(relpath);
                // String.Compare here is case-sensitive, so source and target count as the same
                // file only when they match exactly; copying is then skipped.
                if (String.Compare(srcpath, dstpath) == 0)
                {
                    return;
                }

                // CopyNew keeps an existing target file, while Copy overwrites it.
                if ((filehandling.Mode == FileHandlingMode.CopyNew)
                    && File.Exists(dstpath))
                {
                    return;
                }

                if (File.Exists(srcpath))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(dstpath));
                    File.Copy(srcpath, dstpath, true);
                }
            }
        }

        /// <summary>
        /// Reads the first non-blank line, trimmed, and tests it for "&lt;?xml " including the
        /// trailing space. "  &lt;?xml version=\"1.0\"?&gt;" returns true; an empty or all-blank
        /// file returns false. The reader uses StreamReader's default encoding detection.
        /// </summary>
        private bool IsXMLFile(string relpath)
        {
            string srcpath = PathHelper.GetSourceFilePath(relpath);
            using (StreamReader rd = new StreamReader(srcpath))
            {
                string line;
                do
                {
                    line = rd.ReadLine();
                    if (line == null)
                    {
                        return false;
                    }
                    line = line.Trim();
                } while (line == "");
                rd.Close();

                if (line.StartsWith("<?xml "))
                {
                    return true;
                }
                return false;
            }
        }

        public void ParseGLOFile(string relpath)
        {
            // Picks the XML or the plain-text parser by the file's first line, and both receive
            // this instance.
            if (IsXMLFile(relpath))
            {
                GLOXMLParser parser = new GLOXMLParser();
                parser.Parse(this, relpath);
            }
            else
            {
                GLOTextParser parser = new GLOTextParser(this);
                parser.Parse(relpath);
            }
        }

        public void ParseLNGFile(string relpath)
        {
            if (IsXMLFile(relpath))
            {
                LNGXMLParser parser = new LNGXMLParser();
                parser.Parse(this, relpath);
            }
            else
            {
                LNGParser parser = new LNGParser(this);
                parser.Parse(relpath);
            }
        }
        
        public void ParsePHRFile(string relpath)
        {
            // Phrase, ignore and stop lists share SimpleXMLParser with different root and item
            // element names, and all three use the same SimpleTextParser for plain text.
            if (IsXMLFile(relpath))
            {
                SimpleXMLParser parser = new SimpleXMLParser(this, "phraseslist", "phrase");
                parser.Parse(relpath);
            }
            else
            {
                SimpleTextParser parser = new SimpleTextParser(this);
                parser.Parse(relpath);
            }
        }
        
        public void ParseIGNFile(string relpath)
        {
            if (IsXMLFile(relpath))
            {
                SimpleXMLParser parser = new SimpleXMLParser(this, "ignorewordlist", "word");
                parser.Parse(relpath);
            }
            else
            {
                SimpleTextParser parser = new SimpleTextParser(this);
                parser.Parse(relpath);
            }
        }
        
        public void ParseSTPFile(string relpath)
        {
            if (IsXMLFile(relpath))
            {
                SimpleXMLParser parser = new SimpleXMLParser(this, "stopwordlist", "word");
                parser.Parse(relpath);
            }
            else
            {
                SimpleTextParser parser = new SimpleTextParser(this);
                parser.Parse(relpath);
            }
        }

        public void ParseAdditionalFiles()
        {
            // Additional files are named relative to the folder from GetHHPRefFolder, so
            // SourceDirectory is switched to that folder for the loop and set back afterwards;
            // target paths still use the target directory. Each file is processed with its own
            // stored handling, not with the FileHandlingOptions rules.
            if (Options.AdditionalFiles == null)
            {
                return;
            }

            string addsrc = Options.GetHHPRefFolder();
            string origsrc = PathHelper.SourceDirectory;
            PathHelper.SourceDirectory = addsrc;

            foreach (AdditionalFile af in Options.AdditionalFiles)
            {
                ParseNonHTMLFile(af.FileName, af.Handling);
            }

            PathHelper.SourceDirectory = origsrc;
        }

        public void ParseReferencedFiles()
        {
            // Keys are copied first because ParseFile adds entries to _Files while this runs,
            // which would break enumeration of the live key collection. Only paths that are at 0
            // in the snapshot are parsed. References found during this pass stay at 0 until
            // another call.
            List<string> files = new List<string>();
            foreach (string relpath in _Files.Keys)
            {
                files.Add(relpath);
            }

            foreach (string relpath in files)
            {
                if (_Files[relpath] == 0)
                {
                    ParseFile(relpath);
                }
            }
        }
    }
}
