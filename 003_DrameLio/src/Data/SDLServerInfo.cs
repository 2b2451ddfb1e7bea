/*
 * Holds the server address, port, SSL flag, authentication, log-on and prompt flag for a
 * server-based translation memory, and keeps these records in one XML file per folder, keyed by
 * the memory's Uri. Save(XmlTextWriter) and Load(XmlTextReader) write and read only the child
 * elements of one ServerInfo element. LoadAll reads every record of the file, and the static Load
 * picks one record from it. Save(folder, uri) reads all records, replaces one and rewrites the
 * whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DrameLio.Contracts;

namespace DrameLio.Data
{
    /// <summary>
    /// The server of a server-based TM and the log-on to it. The settings file keeps only the TM's
    /// Uri; the server infos are kept by that Uri in a file of their own beside it.
    /// </summary>
    public class SDLServerInfo : ISDLServerInfo
    {
        public const string FileName = "DrarovexStudioServers.xml";

        /// <summary>
        /// Strings start empty, so an element that is missing or empty in the file leaves an empty
        /// string rather than null; Port, the flags and Authentication keep their default values.
        /// </summary>
        public SDLServerInfo()
        {
            Address = string.Empty;
            User = string.Empty;
            Password = string.Empty;
        }

        #region ISDLServerInfo Interface

        public string Address { get; set; }

        public int Port { get; set; }

        public bool RequiredSSL { get; set; }

        public PEServerAuthentication Authentication { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public bool PromptAgain { get; set; }

        #endregion

        #region IBaseSetupInterface

        /// <summary>
        /// Reads the elements up to the end of the ServerInfo element the reader stands on.
        /// </summary>
        public bool Load(XmlTextReader xmlTextReader)
        {
            // Holds the name of the last start tag read, so the text node that follows is assigned
            // to that property; whitespace between elements arrives as Whitespace nodes, not Text,
            // and is passed over.
            string element = string.Empty;
            while (xmlTextReader.Read())
            {
                switch (xmlTextReader.NodeType)
                {
                    case XmlNodeType.Element:
                        element = xmlTextReader.Name;
                        break;
                    case XmlNodeType.Text:
                        switch (element)
                        {
                            case "Address":
                                Address = xmlTextReader.Value;
                                break;
                            case "Port":
                                // Port text that is not a number makes Convert.ToInt32 throw a
                                // FormatException.
                                Port = Convert.ToInt32(xmlTextReader.Value);
                                break;
                            case "RequiredSSL":
                                // Only the text 1 turns a flag on; any other text, such as the 0
                                // written by Save, turns it off.
                                RequiredSSL = (xmlTextReader.Value == "1");
                                break;
                            case "Authentication":
                                // The name written by Enum.GetName in Save is parsed back here; an
                                // unknown name throws.
                                Authentication = (PEServerAuthentication)Enum.Parse(typeof(PEServerAuthentication), xmlTextReader.Value);
                                break;
                            case "User":
                                User = xmlTextReader.Value;
                                break;
                            case "Password":
                                Password = xmlTextReader.Value;
                                break;
                            case "PromptAgain":
                                PromptAgain = (xmlTextReader.Value == "1");
                                break;
                        }
                        break;
                }

                if (xmlTextReader.NodeType == XmlNodeType.EndElement && xmlTextReader.Name.Equals("ServerInfo"))
                    break;
            }
            return true;
        }

        public bool Save(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteElementString("Address", Address);
            xmlTextWriter.WriteElementString("Port", Port.ToString());
            xmlTextWriter.WriteElementString("RequiredSSL", RequiredSSL ? "1" : "0");
            xmlTextWriter.WriteElementString("Authentication", Enum.GetName(typeof(PEServerAuthentication), Authentication));
            xmlTextWriter.WriteElementString("User", User);
            xmlTextWriter.WriteElementString("Password", Password);
            xmlTextWriter.WriteElementString("PromptAgain", PromptAgain ? "1" : "0");
            return true;
        }

        #endregion

        #region Server file

        /// <summary>
        /// The server infos of the folder's server file by the Uri of their TM; none without a file.
        /// </summary>
        private static Dictionary<string, SDLServerInfo> LoadAll(string folder)
        {
            Dictionary<string, SDLServerInfo> serverInfos = new Dictionary<string, SDLServerInfo>();
            string filePath = Path.Combine(folder, FileName);
            if (!File.Exists(filePath))
                return serverInfos;

            using (XmlTextReader reader = new XmlTextReader(filePath))
            {
                // A document with a DTD makes the reader throw rather than process it, and with no
                // resolver no outside resource is fetched.
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "ServerInfo")
                    {
                        SDLServerInfo serverInfo = new SDLServerInfo();
                        // The tm attribute is read before Load moves the reader off the ServerInfo
                        // start tag.
                        string uri = reader.GetAttribute("tm");
                        serverInfo.Load(reader);
                        // A Uri that occurs twice keeps the record read last, and keys are
                        // compared case-sensitively; a ServerInfo without a tm attribute makes the
                        // indexer throw, because the key is null.
                        serverInfos[uri] = serverInfo;
                    }
                }
            }
            return serverInfos;
        }

        /// <summary>
        /// The server info kept for a server-based TM in the folder; null when there is none.
        /// </summary>
        public static SDLServerInfo Load(string folder, string translationMemoryUri)
        {
            SDLServerInfo serverInfo;
            // TryGetValue leaves serverInfo null when the Uri has no record or the file is
            // missing.
            LoadAll(folder).TryGetValue(translationMemoryUri, out serverInfo);
            return serverInfo;
        }

        /// <summary>
        /// Keeps this server info for a server-based TM in the folder, in place of any it had.
        /// </summary>
        public void Save(string folder, string translationMemoryUri)
        {
            Dictionary<string, SDLServerInfo> serverInfos = LoadAll(folder);
            // The records of the other Uris are kept; only this Uri's entry is replaced or added.
            serverInfos[translationMemoryUri] = this;

            // The whole file is rewritten from the dictionary, and with a null encoding
            // XmlTextWriter writes UTF-8; the folder must already exist.
            using (XmlTextWriter writer = new XmlTextWriter(Path.Combine(folder, FileName), null))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartElement("ServerInfos");
                foreach (KeyValuePair<string, SDLServerInfo> item in serverInfos)
                {
                    writer.WriteStartElement("ServerInfo");
                    writer.WriteAttributeString("tm", item.Key);
                    item.Value.Save(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
