// Stand-in for the machine-translation server that the ETS connector talks to. It answers the
// connector's queries (GET "?query=...") and its translate post (multipart form data) on
// 127.0.0.1, translating word by word from a glossary file of tab-separated lines:
//   <source language> <target language> <source word> <target word>
// with languages named as the connector names them (English, German, ...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace ETSServer
{
    public class MachineTranslationServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Dictionary<string, string>> _glossaries = new Dictionary<string, Dictionary<string, string>>();
        private readonly string _user;
        private readonly string _password;
        private Thread _thread;

        /// <param name="user">When set, every request must carry this user name and password.</param>
        public MachineTranslationServer(int port, string glossaryFile, string user, string password)
        {
            _user = user;
            _password = password;
            foreach (string line in File.ReadAllLines(glossaryFile, Encoding.UTF8))
            {
                string[] fields = line.Split('\t');
                if (fields.Length != 4)
                {
                    continue;
                }
                string direction = fields[0] + "/" + fields[1];
                if (!_glossaries.ContainsKey(direction))
                {
                    _glossaries[direction] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                }
                _glossaries[direction][fields[2]] = fields[3];
            }
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string reply;
                try
                {
                    reply = Answer(context.Request);
                }
                catch (Exception ex)
                {
                    reply = "Error: " + ex.Message;
                }
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private string Answer(HttpListenerRequest request)
        {
            Dictionary<string, string> fields = (request.HttpMethod == "POST") ? ReadForm(request) : new Dictionary<string, string>();
            if (request.HttpMethod != "POST")
            {
                foreach (string key in request.QueryString.AllKeys)
                {
                    fields[key] = request.QueryString[key];
                }
            }
            if (_user != null && (Field(fields, "username") != _user || Field(fields, "password") != _password))
            {
                return "Error: wrong username or password";
            }
            if (request.HttpMethod == "POST")
            {
                return Translate(Field(fields, "language"), Field(fields, "srctext"));
            }

            List<string> directions = new List<string>(_glossaries.Keys);
            switch (Field(fields, "query"))
            {
                case "rualive":
                    return "I'm alive.";
                case "version":
                    return "Machine translation stand-in 1.0";
                case "languages":
                    return string.Join("+", directions.ToArray());
                case "projects":
                    return string.Join("+", directions.ConvertAll(d => Letters(d) + "/General").ToArray());
                case "sequences":
                    return string.Join("+", directions.ConvertAll(d => Letters(d) + "/core").ToArray());
                case "formats":
                    return "ansi+sdlx";
                case "formatdescriptions":
                    return "Plain text+Tagged text";
                default:
                    return "Error: unknown query '" + Field(fields, "query") + "'";
            }
        }

        /// <summary>Translates every word outside the markers; unknown words stay as they are.</summary>
        private string Translate(string direction, string text)
        {
            Dictionary<string, string> glossary;
            if (direction == null || !_glossaries.TryGetValue(direction, out glossary))
            {
                return "Error: unsupported language direction '" + direction + "'";
            }
            StringBuilder result = new StringBuilder();
            foreach (string part in Regex.Split(text ?? "", "(<[^>]*>)"))
            {
                if (part.StartsWith("<"))
                {
                    result.Append(part);
                    continue;
                }
                result.Append(Regex.Replace(part, @"(?<!&#?)\b\w+\b", m =>
                {
                    string word;
                    return glossary.TryGetValue(m.Value, out word) ? word : m.Value;
                }));
            }
            return result.ToString();
        }

        /// <summary>The connector's single-letter codes of a direction, e.g. eg for English/German.</summary>
        private static string Letters(string direction)
        {
            string[] names = { "German", "g", "English", "e", "French", "f", "Russian", "r", "SimplifiedChinese", "c", "Spanish", "s", "Italian", "i",
                "Japanese", "j", "Dutch", "d", "Norwegian", "n", "Portuguese", "p", "Swedish", "w", "TraditionalChinese", "t" };
            string[] languages = direction.Split('/');
            string letters = "";
            foreach (string language in languages)
            {
                int index = Array.IndexOf(names, language);
                letters += (index >= 0) ? names[index + 1] : "?";
            }
            return letters;
        }

        /// <summary>The fields of a multipart/form-data body.</summary>
        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            string boundary = "--" + request.ContentType.Substring(request.ContentType.IndexOf("boundary=") + 9);
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
            {
                Match match = Regex.Match(part, "^\\r\\nContent-Disposition: form-data; name=\"([^\"]*)\"\\r\\n\\r\\n(.*)\\r\\n$", RegexOptions.Singleline);
                if (match.Success)
                {
                    fields[match.Groups[1].Value] = match.Groups[2].Value;
                }
            }
            return fields;
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }
    }
}
