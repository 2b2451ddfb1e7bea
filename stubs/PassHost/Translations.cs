// Part of the host stand-in: the host's side of a translations add-in (TM connector). The host
// asks the add-in for its tag formats and its connections (the TMs it answers from, with the
// kinds of request each answers), switches kinds of a connection on or off, and then sends it
// requests for one language pair: a pre-translation (answered at once through the request's
// translations object), a fuzzy match or a concordance (answered later from the add-in's worker,
// through the application tools under the request's cookie), or a translation to store.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Pass.AddIn.Core;

namespace PassHost
{
    /// <summary>The requests of the host to one translations add-in for one language pair.</summary>
    public class TranslationSession
    {
        private readonly Host _host;
        private readonly int _source;
        private readonly int _target;
        private int _cookie;

        /// <summary>Switches to the add-in (by name, or the first) and asks for its tag formats.</summary>
        public TranslationSession(Host host, string addin, int source, int target)
        {
            _host = host;
            _source = source;
            _target = target;
            host.Find("PAIFN_Translate", addin);
            Dictionary<string, object> data = new Dictionary<string, object>();
            host.Bridge.Call("PAIFN_GetTranslateData", host.Bridge.Handle(data));
            host.Tools.Print(string.Format("tag formats: translate {0}, concordance {1}", Field(data, "TagFormatTranslate"), Field(data, "TagFormatConcordance")));
        }

        private static object Field(Dictionary<string, object> fields, string name)
        {
            object value;
            return fields.TryGetValue(name, out value) ? value : "";
        }

        /// <summary>Prints each connection the add-in has, as the host lists them; returns their count.</summary>
        public int ListConnections()
        {
            int index = 0;
            for (; ; index++)
            {
                Dictionary<string, object> connection = new Dictionary<string, object>();
                if (_host.Bridge.Call("PAIFN_GetTransConnection", index, _host.Bridge.Handle(connection)) != 0)
                {
                    break;
                }
                _host.Tools.Print(string.Format("connection {0}: {1} \"{2}\" types {3}, active {4}", index, Field(connection, "ID"), Field(connection, "Name"),
                    Field(connection, "Type"), Field(connection, "ActiveTypes")));
            }
            return index;
        }

        public int Activate(string id, TranslationType type, bool active)
        {
            IntPtr str = Bridge.String(id);
            int result = _host.Bridge.Call("PAIFN_ActivateTransConnection", str, (uint)type, active ? 1 : 0);
            Marshal.FreeHGlobal(str);
            return result;
        }

        /// <summary>
        /// A pre-translation, fuzzy match or concordance request; for the latter two the host
        /// waits for what comes later under the cookie.
        /// </summary>
        public int Translate(TranslationType type, string text, int minmatch, int maxcount)
        {
            IntPtr trans = _host.Bridge.Handle(new HostTranslations(_host.Tools, type, _source, _target, ++_cookie, null));
            IntPtr str = Bridge.String(text);
            int result = _host.Bridge.Call(type == TranslationType.Concordance ? "PAIFN_GetConcordances" : "PAIFN_Translate", str, minmatch, maxcount, trans);
            Marshal.FreeHGlobal(str);
            if (type != TranslationType.PreTranslate)
            {
                // A server TM logs on before its first answer.
                _host.Tools.WaitForResults(TimeSpan.FromSeconds(3), TimeSpan.FromMilliseconds(500));
            }
            return result;
        }

        /// <summary>Stores a translation; the add-in stores it on its worker, so the host waits too.</summary>
        public int StoreTranslation(string source, string translation)
        {
            IntPtr src = Bridge.String(source);
            IntPtr trn = Bridge.String(translation);
            int result = _host.Bridge.Call("PAIFN_StoreTranslation", src, trn, (ushort)_source, (ushort)_target, 0);
            Marshal.FreeHGlobal(src);
            Marshal.FreeHGlobal(trn);
            _host.Tools.WaitForResults(TimeSpan.FromSeconds(3), TimeSpan.FromMilliseconds(500));
            return result;
        }

        /// <summary>Ends the add-in, as the host does when it closes.</summary>
        public void Exit()
        {
            _host.Bridge.Call("PAIFN_Exit");
        }

    }

    public static class Translations
    {
        /// <summary>
        /// translate|pretranslate|concordance text, store source translation, or connections, with
        /// [--languages 1033,1031] [--minmatch n] [--maxcount n] [--addin name] and any number of
        /// [--activate Type:on|off:id] done first.
        /// </summary>
        public static int Run(Host host, string command, List<string> args)
        {
            string[] languages = (Parsing.Option(args, "--languages") ?? "1033,1031").Split(',');
            int minmatch = int.Parse(Parsing.Option(args, "--minmatch") ?? "50");
            int maxcount = int.Parse(Parsing.Option(args, "--maxcount") ?? "5");
            TranslationSession session = new TranslationSession(host, Parsing.Option(args, "--addin"), int.Parse(languages[0]), int.Parse(languages[1]));
            for (int i = args.IndexOf("--activate"); i >= 0; i = args.IndexOf("--activate", i + 1))
            {
                string[] activate = args[i + 1].Split(new[] { ':' }, 3);
                session.Activate(activate[2], (TranslationType)Enum.Parse(typeof(TranslationType), activate[0]), activate[1] == "on");
            }
            int result;
            switch (command)
            {
                case "translate":
                    result = session.Translate(TranslationType.FuzzyMatch, args[0], minmatch, maxcount);
                    break;
                case "pretranslate":
                    result = session.Translate(TranslationType.PreTranslate, args[0], minmatch, maxcount);
                    break;
                case "concordance":
                    result = session.Translate(TranslationType.Concordance, args[0], minmatch, maxcount);
                    break;
                case "store":
                    result = session.StoreTranslation(args[0], args[1]);
                    break;
                default:
                    result = (session.ListConnections() > 0) ? 0 : 1;
                    break;
            }
            session.Exit();
            Console.WriteLine("{0}: result {1}", command, result);
            return result;
        }
    }
}
