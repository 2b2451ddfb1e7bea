// Part of the host stand-in: the host's side of a glossary provider. The host opens a project,
// creates the provider's glossary translator, hands it each glossary of the project, has every
// index built that is not valid (the build runs in the background; the host asks for the state
// until it is no longer Indexing), and then asks the translator for fuzzy matches, concordances,
// terms, term checks and pretranslations, and has it store translations. A project is a file of
// key=value lines:
//   id=7
//   name=Demo
//   folder=.                               (relative to the project file)
//   languages=1033,1031                    (the language pair of the requests)
//   glossary=terms.csv|project|1033,1031   (path|context|languages[|flags], one line each)
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Pass.AddIn.Core;

namespace PassHost
{
    /// <summary>Results that come later under a request's cookie are printed too.</summary>
    public partial class HostApplicationTools : ITranslationResultsHost
    {
        public void SendTranslation(IntPtr addin, int cookie, string trnstr, string srcstr, int match, string origin)
        {
            Print(string.Format("translation {0}: {1}% \"{2}\" = \"{3}\" ({4})", cookie, match, srcstr, trnstr, origin));
        }

        public void SendConcordance(IntPtr addin, int cookie, string srcstr, int from, int len, string trnstr, int match, string origin)
        {
            Print(string.Format("concordance {0}: \"{1}\" at {2}+{3} = \"{4}\" {5}% ({6})", cookie, srcstr, from, len, trnstr, match, origin));
        }

        public void SendTerminology(IntPtr addin, int cookie, string srcstr, int from, int len, string trnstr, string origin)
        {
            Print(string.Format("term {0}: \"{1}\" at {2}+{3} = \"{4}\" ({5})", cookie, srcstr, from, len, trnstr, origin));
        }
    }

    public partial class HostAddIn : IAddInHost
    {
        public string GetDataFolder()
        {
            return DataFolder;
        }
    }

    /// <summary>The open project; each glossary is a field dictionary, as the host's struct.</summary>
    public class HostProject : IProjectHost
    {
        private readonly Bridge _bridge;
        public readonly Dictionary<ProjectProperties, object> Properties = new Dictionary<ProjectProperties, object>();
        public readonly List<Dictionary<string, object>> Glossaries = new List<Dictionary<string, object>>();
        public int SourceLanguage;
        public int TargetLanguage;

        public HostProject(Bridge bridge, string file)
        {
            _bridge = bridge;
            string folder = Path.GetDirectoryName(Path.GetFullPath(file));
            foreach (string line in File.ReadAllLines(file))
            {
                int pos = line.IndexOf('=');
                if (pos < 0)
                {
                    continue;
                }
                string key = line.Substring(0, pos);
                string value = line.Substring(pos + 1);
                if (key == "id")
                {
                    Properties[ProjectProperties.PropertyID_ProjectID] = int.Parse(value);
                }
                else if (key == "name")
                {
                    Properties[ProjectProperties.PropertyID_ProjectName] = value;
                }
                else if (key == "folder")
                {
                    Properties[ProjectProperties.PropertyID_ProjectDir] = Path.GetFullPath(Path.Combine(folder, value));
                }
                else if (key == "languages")
                {
                    SourceLanguage = int.Parse(value.Split(',')[0]);
                    TargetLanguage = int.Parse(value.Split(',')[1]);
                }
                else if (key == "glossary")
                {
                    string[] fields = value.Split('|');
                    Dictionary<string, object> glossary = new Dictionary<string, object>();
                    glossary["Path"] = Path.GetFullPath(Path.Combine(folder, fields[0]));
                    glossary["Context"] = (GlossaryContext)Enum.Parse(typeof(GlossaryContext), fields[1], true);
                    glossary["Languages"] = fields[2];
                    // Auto translation, fuzzy match, concordance and terminology.
                    glossary["Flags"] = (fields.Length > 3) ? int.Parse(fields[3]) : 15;
                    Glossaries.Add(glossary);
                }
            }
        }

        public object GetProperty(ProjectProperties property)
        {
            return Properties[property];
        }

        public IntPtr GetGlossary(int index)
        {
            return (index < Glossaries.Count) ? _bridge.Handle(Glossaries[index]) : IntPtr.Zero;
        }

        /// <summary>The glossary whose path ends with the name; the first without a name.</summary>
        public Dictionary<string, object> Glossary(string name)
        {
            return (name == null) ? Glossaries[0] : Glossaries.Find(g => ((string)g["Path"]).EndsWith(name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>One request: its kind, languages and cookie; what comes back at once is printed.</summary>
    public class HostTranslations : ITranslationsHost
    {
        private readonly HostApplicationTools _tools;

        public HostTranslations(HostApplicationTools tools, TranslationType type, int source, int target, int cookie, string targetString)
        {
            _tools = tools;
            Type = type;
            SourceLanguage = source;
            TargetLanguage = target;
            Cookie = cookie;
            TargetString = targetString;
        }

        public TranslationType Type { get; private set; }
        public int SourceLanguage { get; private set; }
        public int TargetLanguage { get; private set; }
        public int Cookie { get; private set; }
        public string TargetString { get; private set; }

        public uint AddTranslation(string srcstr, string trnstr, int match, string origin)
        {
            _tools.Print(string.Format("translation: {0}% \"{1}\" = \"{2}\" ({3})", match, srcstr, trnstr, origin));
            return 0;
        }

        public uint AddTerminology(string srcstr, int from, int len, string trnstr, string origin)
        {
            _tools.Print(string.Format("term: \"{0}\" at {1}+{2} = \"{3}\" ({4})", srcstr, from, len, trnstr, origin));
            return 0;
        }
    }

    /// <summary>A project opened with a glossary provider: its glossary translator and glossaries.</summary>
    public class GlossarySession
    {
        private static readonly string[] StateNames = { "NewGlossary", "ValidIndex", "IndexNeedRebuild", "Indexing", "Error" };

        private readonly Host _host;
        private readonly IntPtr _projectPtr;
        private readonly IntPtr _translator;
        private int _cookie;
        public readonly HostProject Project;

        /// <summary>
        /// Opens the project with the glossary provider (by name, or the first): creates its
        /// glossary translator, adds the glossaries and builds the indexes that are not valid.
        /// </summary>
        public GlossarySession(Host host, string projectFile, string addin)
        {
            _host = host;
            AddInEntry entry = host.AddIns.Find(a => a.Init.ContainsKey("Type") && (AddinType)a.Init["Type"] == AddinType.GLOSSARYPROVIDER
                && (addin == null || a.Path.IndexOf(addin, StringComparison.OrdinalIgnoreCase) >= 0));
            if (entry == null)
            {
                throw new InvalidOperationException("No glossary provider" + (addin == null ? "" : " with the name " + addin));
            }
            host.Switch(entry);
            Project = new HostProject(host.Bridge, projectFile);
            _projectPtr = host.Bridge.Handle(Project);

            IntPtr slot = Marshal.AllocHGlobal(IntPtr.Size);
            host.Bridge.Call("PAIFN_CreateGlossaryTranslator", slot);
            _translator = Marshal.ReadIntPtr(slot);
            Marshal.FreeHGlobal(slot);
            host.Bridge.Call("GlossaryTranslator_Initialize", _translator);

            foreach (Dictionary<string, object> glossary in Project.Glossaries)
            {
                host.Bridge.Call("GlossaryTranslator_OnAddGlossary", _translator, host.Bridge.Handle(glossary), _projectPtr);
            }
            foreach (Dictionary<string, object> glossary in Project.Glossaries)
            {
                GlossaryState state = GetIndexState(glossary);
                if (state != GlossaryState.ValidIndex)
                {
                    host.Tools.Print(string.Format("glossary {0}: {1}, building the index", Path.GetFileName((string)glossary["Path"]), StateNames[(int)state]));
                    host.Bridge.Call("GlossaryTranslator_CreateGlossaryIndex", _translator, host.Bridge.Handle(glossary), _projectPtr);
                    DateTime end = DateTime.Now.AddSeconds(60);
                    while ((state = GetIndexState(glossary)) == GlossaryState.Indexing && DateTime.Now < end)
                    {
                        Thread.Sleep(100);
                    }
                }
                host.Tools.Print(string.Format("glossary {0}: {1}", Path.GetFileName((string)glossary["Path"]), StateNames[(int)state]));
            }
        }

        /// <summary>The state the translator gives the glossary, against the file's time stamp.</summary>
        public GlossaryState GetIndexState(Dictionary<string, object> glossary)
        {
            IntPtr timestamp = Marshal.AllocHGlobal(8);
            Marshal.WriteInt64(timestamp, File.GetLastWriteTimeUtc((string)glossary["Path"]).ToFileTimeUtc());
            _host.Bridge.Call("GlossaryTranslator_GetIndexState", _translator, timestamp, _host.Bridge.Handle(glossary), _projectPtr);
            Marshal.FreeHGlobal(timestamp);
            return glossary.ContainsKey("State") ? (GlossaryState)glossary["State"] : GlossaryState.NewGlossary;
        }

        /// <summary>
        /// A request to the project's glossaries (TranslateFromProject) of the kind; target 0 is
        /// the project's target language.
        /// </summary>
        public int TranslateFromProject(TranslationType type, string text, int minmatch, int target, string translation)
        {
            IntPtr trans = Translations(type, target, translation);
            IntPtr str = Bridge.String(text);
            int result = _host.Bridge.Call("GlossaryTranslator_TranslateFromProject", _translator, _projectPtr, str, minmatch, trans);
            Marshal.FreeHGlobal(str);
            if (type == TranslationType.FuzzyMatch || type == TranslationType.Concordance)
            {
                _host.Tools.WaitForResults(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(2));
            }
            return result;
        }

        /// <summary>A pretranslation from one glossary (TranslateFromGlossary).</summary>
        public int TranslateFromGlossary(string glossary, string text, int minmatch, int target)
        {
            IntPtr trans = Translations(TranslationType.PreTranslate, target, null);
            IntPtr str = Bridge.String(text);
            int result = _host.Bridge.Call("GlossaryTranslator_TranslateFromGlossary", _translator, _host.Bridge.Handle(Project.Glossary(glossary)), _projectPtr, str, minmatch, trans);
            Marshal.FreeHGlobal(str);
            return result;
        }

        public int StoreTranslation(string glossary, string source, string translation, int target)
        {
            IntPtr src = Bridge.String(source);
            IntPtr trn = Bridge.String(translation);
            int result = _host.Bridge.Call("GlossaryTranslator_StoreTranslation", _translator, _host.Bridge.Handle(Project.Glossary(glossary)), _projectPtr, src, trn,
                Project.SourceLanguage, target == 0 ? Project.TargetLanguage : target, 0);
            Marshal.FreeHGlobal(src);
            Marshal.FreeHGlobal(trn);
            // The translation is stored in the background.
            _host.Tools.WaitForResults(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(2));
            return result;
        }

        public void Close()
        {
            _host.Bridge.Call("GlossaryTranslator_Destroy", _translator);
        }

        private IntPtr Translations(TranslationType type, int target, string translation)
        {
            return _host.Bridge.Handle(new HostTranslations(_host.Tools, type, Project.SourceLanguage, target == 0 ? Project.TargetLanguage : target, ++_cookie, translation));
        }

    }

    public static class Glossaries
    {
        /// <summary>
        /// glossary project state|translate|concordance|terminology|pretranslate text|check source
        /// translation|store source translation [--minmatch n] [--target lcid] [--glossary name]
        /// [--addin name]: opens the project and does one host action against its glossaries.
        /// </summary>
        public static int Run(Host host, List<string> args)
        {
            string action = args[1];
            int minmatch = int.Parse(Parsing.Option(args, "--minmatch") ?? "50");
            int target = int.Parse(Parsing.Option(args, "--target") ?? "0");
            string glossary = Parsing.Option(args, "--glossary");
            GlossarySession session = new GlossarySession(host, args[0], Parsing.Option(args, "--addin"));
            int result = 0;
            switch (action)
            {
                case "state":
                    break;
                case "translate":
                    result = session.TranslateFromProject(TranslationType.FuzzyMatch, args[2], minmatch, target, null);
                    break;
                case "concordance":
                    result = session.TranslateFromProject(TranslationType.Concordance, args[2], minmatch, target, null);
                    break;
                case "terminology":
                    result = session.TranslateFromProject(TranslationType.Terminology, args[2], minmatch, target, null);
                    break;
                case "check":
                    result = session.TranslateFromProject(TranslationType.TermCheck, args[2], minmatch, target, args[3]);
                    break;
                case "pretranslate":
                    result = session.TranslateFromGlossary(glossary, args[2], minmatch, target);
                    break;
                case "store":
                    result = session.StoreTranslation(glossary, args[2], args[3], target);
                    break;
                default:
                    Console.Error.WriteLine("unknown glossary action: " + action);
                    result = 2;
                    break;
            }
            session.Close();
            Console.WriteLine("{0}: result {1}", action, result);
            return result;
        }
    }
}
