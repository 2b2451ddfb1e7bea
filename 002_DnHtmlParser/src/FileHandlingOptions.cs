/*
 * Describes how files referenced from a help project are treated, and stores these rules as plain
 * strings. A FileHandling holds a mode and, for embedding, a resource type, and packs them as the
 * mode number optionally followed by ':' and the type. FileHandlingItem pairs wildcard specs with
 * one FileHandling. FileHandlingOptions is an ordered list of such items; it writes and reads one
 * "specs=handling" line per item and picks the handling that applies to a file name.
 * AdditionalFileOptions uses the same line format, keyed by a single file name instead of wildcard
 * specs.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DnHtmlParser
{
    /// <summary>
    /// How to treat a bulk of referenced file (graphics or scripts).
    /// </summary>
    public class FileHandling
    {
        /// <summary>
        /// Both constructors always create the tag, so ReadStorageString can assign its Name
        /// directly.
        /// </summary>
        public PslResourceTag ResType { get; set; }
        public FileHandlingMode Mode { get; set; }

        public FileHandling(FileHandlingMode mode)
        {
            Mode = mode;
            ResType = new PslResourceTag("");
        }

        public FileHandling(FileHandlingMode mode, string resname)
        {
            Mode = mode;
            ResType = new PslResourceTag(resname);
        }

        /// <summary>
        /// Reads the form written by GetStorageString. The part before the first ':' must be an
        /// integer and is cast to FileHandlingMode as is, so any integer is accepted. If parsing
        /// fails, the method returns false and leaves Mode and ResType as they were. The part after
        /// the colon is used only when the mode is Embed.
        /// </summary>
        public bool ReadStorageString(string storage)
        {
            string firstpart;
            string secondpart;
            int i = storage.IndexOf(':');
            if (i < 0)
            {
                firstpart = storage;
                secondpart = "";
            }
            else
            {
                firstpart = storage.Substring(0, i);
                secondpart = storage.Substring(i + 1);
            }
            int handling;
            if (!Int32.TryParse(firstpart, out handling))
            {
                return false;
            }

            Mode = (FileHandlingMode)handling;
            if (Mode == FileHandlingMode.Embed)
            {
                // A '#' followed by digits becomes an integer name, so "#233" gives 233. If the
                // text after '#' is not a number, the name keeps its previous value. A lone "#"
                // has length 1 and is stored as the string "#".
                if ((secondpart.Length > 1) && (secondpart[0] == '#'))
                {
                    int i2;
                    if (Int32.TryParse(secondpart.Substring(1), out i2))
                    {
                        ResType.Name = i2;
                    }
                }
                else
                {
                    ResType.Name = secondpart;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the mode as its integer. Only Embed adds ':' and the resource type, and integer
        /// names get a '#' prefix so that ReadStorageString restores them as int.
        /// </summary>
        public string GetStorageString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append((int)Mode);
            if (Mode == FileHandlingMode.Embed)
            {
                sb.Append(':');
                if (ResType.Name is int)
                {
                    sb.Append("#");
                    sb.Append((int)ResType.Name);
                }
                else
                {
                    sb.Append(ResType);
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Groups wildcard specs such as "*.png" that share one handling. A new item has no specs and
    /// defaults to Copy.
    /// </summary>
    public class FileHandlingItem
    {
        public List<string> FileSpecs = new List<string>();
        public FileHandling Handling = new FileHandling(FileHandlingMode.Copy);

        public string FilesSpecsAsString()
        {
            return String.Join(";", FileSpecs.ToArray());
        }

        /// <summary>
        /// Splits on ';' without trimming or removing empty entries. "a;;b" yields an empty spec
        /// between the two, and an empty input yields one empty spec.
        /// </summary>
        public void SetFileSpecs(string specstring)
        {
            string[] specs = specstring.Split(';');
            FileSpecs = new List<string>(specs);
        }

        public bool MatchesSpecs(string filename)
        {
            foreach (string spec in FileSpecs)
            {
                // Turns the wildcard into an anchored regex: "*.png" is escaped to "\*\.png" and
                // then becomes "^.*\.png$", while '?' matches one character. The regex has no
                // IgnoreCase option, so "LOGO.PNG" does not match "*.png". An empty spec matches
                // only an empty name.
                String pattern = "^" + System.Text.RegularExpressions.Regex.Escape(spec).Replace("\\*", ".*").Replace("\\?", ".") + "$";
                System.Text.RegularExpressions.Regex patternmatch = new System.Text.RegularExpressions.Regex(pattern);
                if (patternmatch.IsMatch(filename))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// How to treat all referenced files (graphics or scripts) in a HTMLHelp file. Includes a list of FileHandling
    /// objects that determine how a file type (specified by FileSpec) is handled by DnHtmlParser.
    /// </summary>
    public class FileHandlingOptions : List<FileHandlingItem>
    {
        public FileHandlingOptions()
        {
        }

        public FileHandlingOptions(string storage)
        {
            ReadStorageString(storage);
        }

        /// <summary>
        /// Replaces all items with a single rule that embeds common image types. The "#233" text is
        /// passed to the resource tag as given.
        /// </summary>
        public void MakeDefaults()
        {
            this.Clear();

            FileHandlingItem item1 = new FileHandlingItem();
            item1.FileSpecs = new List<string>();
            item1.FileSpecs.Add("*.png");
            item1.FileSpecs.Add("*.jpg");
            item1.FileSpecs.Add("*.jpeg");
            item1.FileSpecs.Add("*.gif");
            item1.Handling = new FileHandling(FileHandlingMode.Embed, "#233");
            this.Add(item1);
            
            // For the default option, the other extensions are automatically copied. See also GetFileHandling.
        }

        /// <summary>
        /// Rebuilds the list from '\n'-separated lines of the form "specs=handling". Lines without
        /// '=' are ignored, including the empty last piece left by GetStorageString's trailing
        /// newline. Lines whose handling part fails to parse are dropped. Order is kept, which
        /// matters because GetFileHandling takes the first match.
        /// </summary>
        public void ReadStorageString(string storage)
        {
            this.Clear();
            string[] items = storage.Split('\n');
            foreach (string item in items)
            {
                int equalsignpos = item.IndexOf('=');
                if (equalsignpos >= 0)
                {
                    string ext = item.Substring(0, equalsignpos);
                    string[] exts = ext.Split(';');
                    if (exts.Length == 0)
                    {
                        continue;
                    }
                    FileHandlingItem fgitem = new FileHandlingItem();
                    if (fgitem.Handling.ReadStorageString(item.Substring(equalsignpos + 1)))
                    {
                        fgitem.FileSpecs = new List<string>(exts);
                        this.Add(fgitem);
                    }
                }
            }
        }

        public string GetStorageString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (FileHandlingItem item in this)
            {
                sb.Append(String.Join(";", item.FileSpecs.ToArray()));
                sb.Append('=');
                sb.Append(item.Handling.GetStorageString());
                sb.Append('\n');
            }
            return sb.ToString();
        }

        /// <summary>
        /// .glo and .lng files, compared in lower case, are always embedded with an empty resource
        /// type, before any item is checked. Next come the items in list order, matched against the
        /// full file name and not only its extension. If nothing matches, a fresh Copy handling is
        /// returned.
        /// </summary>
        public FileHandling GetFileHandling(string filename)
        {
            // The first matching item is taken.
            // Everything not covered is copied.

            string ext = System.IO.Path.GetExtension(filename).ToLower();
            if (ext == ".glo" || ext == ".lng")
            {
                // Always embed global variable files and language files.
                return new FileHandling(FileHandlingMode.Embed);
            }

            foreach (FileHandlingItem item in this)
            {
                if (item.MatchesSpecs(filename))
                {
                    // Returns the item's own FileHandling instance, so any change the caller makes
                    // alters the stored option.
                    return item.Handling;
                }
            }
            return new FileHandling(FileHandlingMode.Copy);
        }
    }

    /// <summary>
    /// How to treat a specific extra file that's named in the ADDITIONAL_FILES section of the HHP file.
    /// </summary>
    public class AdditionalFile
    {
        public string FileName;
        public FileHandling Handling = new FileHandling(FileHandlingMode.Copy);
    }

    /// <summary>
    /// Uses the same line format as FileHandlingOptions, but the text before the first '=' is one
    /// file name and is not split on ';'.
    /// </summary>
    public class AdditionalFileOptions : List<AdditionalFile>
    {
        public void ReadStorageString(string storage)
        {
            this.Clear();
            string[] items = storage.Split('\n');
            foreach (string item in items)
            {
                int equalsignpos = item.IndexOf('=');
                if (equalsignpos >= 0)
                {
                    string name = item.Substring(0, equalsignpos);
                    AdditionalFile af = new AdditionalFile();
                    if (af.Handling.ReadStorageString(item.Substring(equalsignpos + 1)))
                    {
                        af.FileName = name;
                        this.Add(af);
                    }
                }
            }
        }

        public string GetStorageString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (AdditionalFile af in this)
            {
                sb.Append(af.FileName);
                sb.Append('=');
                sb.Append(af.Handling.GetStorageString());
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }
}
