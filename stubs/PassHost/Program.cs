// The host stand-in's start: one command per host action.
//   PassHost [--bridge <folder>] list
//   PassHost parse check|list|generate <file> [--target <file>] [--translations <file>] [--addin <name>]
//   PassHost options <file> source|target [key=value ...] [--addin <name>]
//   PassHost glossary <project> state|translate|concordance|terminology|pretranslate <text> | check|store <source> <translation>
//            [--minmatch n] [--target lcid] [--glossary <name>] [--addin <name>]
//   PassHost translate|pretranslate|concordance <text> | store <source> <translation> | connections
//            [--languages 1033,1031] [--minmatch n] [--maxcount n] [--activate Type:on|off:<id>]...
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PassHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            List<string> rest = new List<string>(args);
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (rest.Count >= 2 && rest[0] == "--bridge")
            {
                folder = Path.GetFullPath(rest[1]);
                rest.RemoveRange(0, 2);
            }
            if (rest.Count == 0)
            {
                Console.Error.WriteLine("usage: PassHost [--bridge <folder>] list | parse check|list|generate <file> | options <file> source|target");
                return 2;
            }

            Host host = new Host(folder, new HostApplicationTools());
            host.Start();
            switch (rest[0])
            {
                case "list":
                    return List(host);
                case "parse":
                    return Parsing.Parse(host, rest.GetRange(1, rest.Count - 1));
                case "options":
                    return Parsing.Options(host, rest);
                case "glossary":
                    return Glossaries.Run(host, rest.GetRange(1, rest.Count - 1));
                case "translate":
                case "pretranslate":
                case "concordance":
                case "store":
                case "connections":
                    return Translations.Run(host, rest[0], rest.GetRange(1, rest.Count - 1));
                case "setup": return Setup.Run(host, rest);
                default:
                    Console.Error.WriteLine("unknown command: " + rest[0]);
                    return 2;
            }
        }

        private static int List(Host host)
        {
            Console.WriteLine("{0} add-in(s) below {1}", host.AddIns.Count, host.Folder);
            foreach (AddInEntry entry in host.AddIns)
            {
                Console.WriteLine("add-in {0}: {1}", entry.Index, entry.Path);
                Console.WriteLine("  version: {0}", string.Join(" ", Array.ConvertAll(entry.Version, v => v.ToString())));
                foreach (KeyValuePair<string, object> field in entry.Init)
                {
                    Console.WriteLine("  {0}: {1}", field.Key, field.Value);
                }
                Console.WriteLine("  implements: {0}", string.Join(", ", entry.Implemented.ToArray()));
            }
            return 0;
        }
    }
}
