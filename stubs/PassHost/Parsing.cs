// Part of the host stand-in: the host's side of parsing a file and of editing its options. The
// host keeps a file's options in "<file>.options" (a [source] and a [target] section of
// key=value lines), as it keeps them in its project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Pass.AddIn.Core;

namespace PassHost
{
    public class HostFileOptions
    {
        public readonly string Path;
        public Dictionary<string, object> Source = new Dictionary<string, object>();
        public Dictionary<string, object> Target = new Dictionary<string, object>();

        public HostFileOptions(string file)
        {
            Path = file + ".options";
            Dictionary<string, object> section = Source;
            if (!File.Exists(Path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(Path))
            {
                if (line == "[source]" || line == "[target]")
                {
                    section = (line == "[source]") ? Source : Target;
                }
                else if (line.Contains("="))
                {
                    string key = line.Substring(0, line.IndexOf('='));
                    section[key] = Value(line.Substring(key.Length + 1).Replace("\\n", "\n"));
                }
            }
        }

        /// <summary>A whole number is kept as an int, anything else as text.</summary>
        public static object Value(string text)
        {
            int number;
            return int.TryParse(text, out number) ? (object)number : text;
        }

        public void Save()
        {
            List<string> lines = new List<string>();
            lines.Add("[source]");
            foreach (KeyValuePair<string, object> field in Source)
            {
                lines.Add(field.Key + "=" + Convert.ToString(field.Value).Replace("\n", "\\n"));
            }
            lines.Add("[target]");
            foreach (KeyValuePair<string, object> field in Target)
            {
                lines.Add(field.Key + "=" + Convert.ToString(field.Value).Replace("\n", "\\n"));
            }
            File.WriteAllLines(Path, lines.ToArray());
        }
    }

    /// <summary>The host's custom file: it prints each resource and token the parser hands it.</summary>
    public class HostCustomFile : ICustomFileHost
    {
        private readonly Host _host;
        public readonly string SourceFile;
        public readonly string TargetFile;
        public readonly bool Transforming;
        public readonly HostFileOptions Options;
        /// <summary>The translations the host puts into the tokens when it generates a target.</summary>
        public readonly Dictionary<string, string> Translations;
        public readonly List<HostResource> Resources = new List<HostResource>();

        public HostCustomFile(Host host, string sourceFile, string targetFile, bool transforming, Dictionary<string, string> translations)
        {
            _host = host;
            SourceFile = sourceFile;
            TargetFile = targetFile;
            Transforming = transforming;
            Translations = translations;
            Options = new HostFileOptions(sourceFile);
        }

        public object GetProperty(enmCFProperties property, PropSelectionType selection)
        {
            switch (property)
            {
                case enmCFProperties.EnSourceFile:
                    return SourceFile;
                case enmCFProperties.EnTargetFile:
                    return TargetFile;
                case enmCFProperties.EnCodePage:
                    return Options.Source.ContainsKey("CodePage") ? Options.Source["CodePage"] : 65001;
                default:
                    return Options.Target.ContainsKey("CodePage") ? Options.Target["CodePage"] : 65001;
            }
        }

        public IntPtr HandleResource(string type, string id, int flags, int lang)
        {
            HostResource resource = new HostResource(this, type, id);
            Resources.Add(resource);
            _host.Tools.Print(string.Format("resource {0} {1}", type, id));
            return _host.Bridge.Handle(resource);
        }

        public IntPtr GetFileOptions(PropSelectionType selection)
        {
            Dictionary<string, object> options = (selection == PropSelectionType.EnListInfo) ? Options.Target : Options.Source;
            options[enmFOProperties.EnSourceFile.ToString()] = SourceFile;
            return _host.Bridge.Handle(options);
        }

        public void Log(ATLogType type, string text)
        {
            _host.Tools.WriteLog(text, type);
        }

        /// <summary>The code pages of the source (CodePage1) and the target (CodePage2).</summary>
        public IntPtr GetListInfo(ref bool autoListInfo)
        {
            Dictionary<string, object> listInfo = new Dictionary<string, object>();
            listInfo["CodePage1"] = GetProperty(enmCFProperties.EnCodePage, PropSelectionType.EnStandard);
            listInfo["CodePage2"] = GetProperty(enmCFProperties.EnTargetCodePage, PropSelectionType.EnListInfo);
            autoListInfo = false;
            return _host.Bridge.Handle(listInfo);
        }

        public IntPtr CreateResData(byte[] data, int size, bool copy)
        {
            Dictionary<string, object> resData = new Dictionary<string, object>();
            resData["Data"] = copy ? (byte[])data.Clone() : data;
            return _host.Bridge.Handle(resData);
        }

        public IntPtr HandleInternalResource(object type, string id, IntPtr resData)
        {
            HostResource resource = new HostResource(this, Convert.ToString(type), id);
            Resources.Add(resource);
            byte[] data = (byte[])((Dictionary<string, object>)GCHandle.FromIntPtr(resData).Target)["Data"];
            _host.Tools.Print(string.Format("resource {0} {1} ({2} bytes)", type, id, data.Length));
            return _host.Bridge.Handle(resource);
        }

        internal IntPtr Handle(object hostObject)
        {
            return _host.Bridge.Handle(hostObject);
        }

        internal void Print(string line)
        {
            _host.Tools.Print(line);
        }
    }

    /// <summary>A resource of the file; its fields are its properties.</summary>
    public class HostResource : Dictionary<string, object>, IResourceHost
    {
        private readonly HostCustomFile _file;
        private Dictionary<string, object> _token;
        public readonly string Type;
        public readonly string Id;
        public readonly List<Dictionary<string, object>> Tokens = new List<Dictionary<string, object>>();

        public HostResource(HostCustomFile file, string type, string id)
        {
            _file = file;
            Type = type;
            Id = id;
        }

        public IntPtr GetToken(int index, bool existing)
        {
            _token = new Dictionary<string, object>();
            return _file.Handle(_token);
        }

        public void HandleToken()
        {
            Tokens.Add(_token);
            string id = Convert.ToString(Field(_token, "EnToken"));
            string translation;
            if (_file.Transforming && (_file.Translations.TryGetValue(Id + "|" + id, out translation) || _file.Translations.TryGetValue(id, out translation)))
            {
                _token["EnReplacementText"] = translation;
            }
            List<string> fields = new List<string>();
            foreach (KeyValuePair<string, object> field in _token)
            {
                if (field.Key != "EnToken" && field.Key != "EnReplacementText")
                {
                    fields.Add(field.Key.Replace("En", "").ToLower() + "=" + field.Value);
                }
            }
            _file.Print(string.Format("  token {0}: \"{1}\" {2}", id, Convert.ToString(Field(_token, "EnReplacementText")).Replace("\n", "\\n"), string.Join(" ", fields.ToArray())));
        }

        private static object Field(Dictionary<string, object> fields, string key)
        {
            object value;
            return fields.TryGetValue(key, out value) ? value : null;
        }
    }

    public static class Parsing
    {
        /// <summary>
        /// parse check|list|generate file [--target file] [--translations file]: the host's
        /// parsing actions. check and list read the source; generate writes the target.
        /// </summary>
        public static int Parse(Host host, List<string> args)
        {
            string action = args[0];
            string file = Path.GetFullPath(args[1]);
            string target = Option(args, "--target");
            Dictionary<string, string> translations = new Dictionary<string, string>();
            string translationsFile = Option(args, "--translations");
            if (translationsFile != null)
            {
                foreach (string line in File.ReadAllLines(translationsFile))
                {
                    if (line.Contains("="))
                    {
                        translations[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1).Replace("\\n", "\n");
                    }
                }
            }
            bool transforming = action == "generate";
            if (transforming && target == null)
            {
                target = Path.Combine(Path.GetDirectoryName(file), "target", Path.GetFileName(file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
            }

            host.Find("PAIFN_ParseFile", Option(args, "--addin"));
            HostCustomFile customFile = new HostCustomFile(host, file, target == null ? null : Path.GetFullPath(target), transforming, translations);
            IntPtr name = Bridge.String(file);
            int result = host.Bridge.Call("PAIFN_ParseFile", name, transforming ? 1 : 0, host.Bridge.Handle(customFile));
            Marshal.FreeHGlobal(name);
            int tokens = 0;
            customFile.Resources.ForEach(r => tokens += r.Tokens.Count);
            Console.WriteLine("{0}: result {1}, {2} resource(s), {3} token(s){4}", action, result, customFile.Resources.Count, tokens,
                transforming ? ", target " + customFile.TargetFile : "");
            return result;
        }

        /// <summary>
        /// options file source|target [key=value ...]: with values, the host's own file settings
        /// are set; without, the add-in edits them (PAIFN_EditCustomFileOptions) and the host
        /// keeps what it returns.
        /// </summary>
        public static int Options(Host host, List<string> args)
        {
            string file = Path.GetFullPath(args[1]);
            bool target = args.Count > 2 && args[2] == "target";
            HostFileOptions options = new HostFileOptions(file);
            Dictionary<string, object> fields = target ? options.Target : options.Source;
            List<string> values = args.FindAll(a => a.Contains("="));
            int result = 0;
            if (values.Count > 0)
            {
                foreach (string value in values)
                {
                    fields[value.Substring(0, value.IndexOf('='))] = HostFileOptions.Value(value.Substring(value.IndexOf('=') + 1));
                }
            }
            else
            {
                host.Find("PAIFN_EditCustomFileOptions", Option(args, "--addin"));
                fields[enmFOProperties.EnSourceFile.ToString()] = file;
                IntPtr array = Marshal.AllocHGlobal(IntPtr.Size);
                Marshal.WriteIntPtr(array, host.Bridge.Handle(fields));
                result = host.Bridge.Call("PAIFN_EditCustomFileOptions", array, 1, target ? 1 : 0);
                Marshal.FreeHGlobal(array);
                fields.Remove(enmFOProperties.EnSourceFile.ToString());
            }
            if (result == 0)
            {
                options.Save();
            }
            foreach (KeyValuePair<string, object> field in fields)
            {
                Console.WriteLine("{0} {1}={2}", target ? "target" : "source", field.Key, field.Value);
            }
            Console.WriteLine("options: result {0}", result);
            return result;
        }

        public static string Option(List<string> args, string name)
        {
            int index = args.IndexOf(name);
            return (index >= 0 && index + 1 < args.Count) ? args[index + 1] : null;
        }
    }
}
