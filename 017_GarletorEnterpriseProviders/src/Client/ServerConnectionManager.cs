using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Factories;

namespace Garletor.Enterprise.Providers.Client
{
    /// <summary>
    /// This class is the concrete implementation of IServerConnectionManager.
    /// It is responsible for loading and saving of IServerConnection objects from
    /// and to configuration files.
    /// </summary>
    internal class ServerConnectionManager : IServerConnectionManager
    {
        #region Xml serialization constants

        private const string RootElement = "ServerConnectionManager";
        private const string NameSpace = "http://www.vendor.example/ServerConnectionManager";
        private const string ServerConnectionItem_Element = "ServerConnectionItem";
        private const string Type_Attribute = "type";

        #endregion

        #region private fields

        private ServerConnectionCollection _lazyReadOnlyServerConnections;
        /// <summary>
        /// Holds every connection type; the typed accessors filter it by casting.
        /// </summary>
        private List<IAbstractServerConnection> _serverConnections = new List<IAbstractServerConnection>();
        /// <summary>
        /// Items whose type could not be created are kept as raw XML so Save can write them back
        /// unchanged.
        /// </summary>
        private List<string> _invalidServerConnectionXmlSnippets = new List<string>();

        #endregion

        #region IServerConnectionManager

        /// <summary>
        /// Gets the configured list of IServerConnections.
        /// </summary>
        public ServerConnectionCollection ServerConnections
        {
            get
            {
                if (_lazyReadOnlyServerConnections == null)
                {
                    // The collection is created once over the live list; Load sets it back to null
                    // because it replaces that list.
                    _lazyReadOnlyServerConnections = new ServerConnectionCollection(_serverConnections);
                }

                return _lazyReadOnlyServerConnections;
            }

        }

        public IEnumerable<T> GetServerConnections<T>()
            where T : class, IAbstractServerConnection
        {
            List<T> resultList = new List<T>();

            foreach (var abstractServerConnection in _serverConnections)
            {
                T matchedServerConnection = abstractServerConnection as T;
                if(matchedServerConnection != null)
                {
                    resultList.Add(matchedServerConnection);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Convenience method to add an IServerConnection to the configured list of
        /// server connections.
        /// </summary>
        /// <param name="name">The name to be used for the new server connection.</param>
        /// <param name="instance">The server deployment instance name.</param>
        /// <param name="server">The hostname or IP address to be used to connect to the server.</param>
        /// <param name="port">The port number to be used to connect to the server.</param>
        /// <param name="useSecureConnection">The value indicating if the secure channel should be used to connect to the server.</param>
        /// <param name="type">The type of connection.  This will be used to create the right type of transport messaging.</param>
        /// <returns>The newly added IServerConnection</returns>
        /// <remarks>
        /// This method will create a new IServerConnection instance.  It will create a new
        /// IServerConnectionProfile and add in to the newly created IServerConnection.  
        /// </remarks>
        public IServerConnection AddServerConnection(string name, string instance, string server, int port, bool useSecureConnection, ServerConnectionType type)
        {
            ServerConnection serverConnection = new ServerConnection();
            serverConnection.Name = name;
            serverConnection.Instance = instance;

            IServerConnectionProfile profile = serverConnection.AddServerConnectionProfile(Resources.ServerConnectionProfile_DefaultName, server, port, useSecureConnection, type);
            serverConnection.DefaultServerConnectionProfile = profile;

            _serverConnections.Add(serverConnection);
            return serverConnection;

        }

        /// <summary>
        /// Does not check for duplicate ids or names; the lookups below return the first match.
        /// </summary>
        public void AddServerConnection(IAbstractServerConnection serverConnection)
        {
            _serverConnections.Add(serverConnection);
        }

        /// <summary>
        /// Gets the IServerConnection with the matching name.
        /// </summary>
        /// <param name="name">The name of the connection to be searched</param>
        /// <returns>The first server connection found with the matching name.</returns>
        public IAbstractServerConnection GetServerConnection(string name)
        {
            return _serverConnections.Find(c => c.Name == name);
        }

        /// <summary>
        /// Gets the IServerConnection with the matching id.
        /// </summary>
        /// <param name="serverConnectionId">The GUID of the connection to be searched.</param>
        /// <returns>The first connection found with the matching GUID.</returns>
        public IAbstractServerConnection GetServerConnection(Guid serverConnectionId)
        {
            return _serverConnections.Find(c => c.Id == serverConnectionId);
        }

        /// <summary>
        /// Removes an IServerConnection from the list of configured connections.
        /// </summary>
        /// <param name="serverConnection">The server connection to be removed.</param>
        public void RemoveServerConnection(IAbstractServerConnection serverConnection)
        {
            _serverConnections.Remove(serverConnection);
        }

        #endregion

        #region XML serialization methods for configuration file


        /// <summary>
        /// Loads up a ServerConnectionManager from a given Xml Reader.
        /// </summary>
        /// <param name="reader">The reader pointed at the stream of Xml containing server connection information.</param>
        public void Load(XmlReader reader)
        {
            _serverConnections = new List<IAbstractServerConnection>();
            _invalidServerConnectionXmlSnippets = new List<string>();
            _lazyReadOnlyServerConnections = null;

            reader.MoveToContent();
            // Throws unless the root element has this name in this namespace.
            reader.ReadStartElement(RootElement, NameSpace);

            do
            {
                if (reader.IsStartElement(ServerConnectionItem_Element))
                {
                    String connType = reader.GetAttribute(Type_Attribute);

                    IAbstractServerConnection newConnection = null;

                    try
                    {
                        newConnection = ServerConnectionFactory.Create(connType);
                    }
                    catch (Exception)
                    {
                        // The subtree reader leaves the outer reader on the end of the item, so
                        // continue goes to the while check, whose Read then steps over it.
                        using (XmlReader subtree = reader.ReadSubtree())
                        {
                            subtree.MoveToContent();
                            _invalidServerConnectionXmlSnippets.Add(subtree.ReadOuterXml());
                        }
                        continue;
                    }
                    // The subtree reader moves the outer reader to the end of the item, and Read
                    // then steps over it.
                    reader.MoveToContent();
                    ((IXmlSerializable)newConnection).ReadXml(reader.ReadSubtree());
                    _serverConnections.Add(newConnection);
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Loads up a ServerConnectionManager from an given file path.
        /// </summary>
        /// <param name="filePath">The path to the file containing the server connection information.</param>
        public void Load(string filePath)
        {
            using (XmlReader reader = XmlReader.Create(filePath))
            {
                Load(reader);
            }
        }

        /// <summary>
        /// Saves current the state of the ServerConnectionManager to the given Xml Writer.
        /// </summary>
        /// <param name="writer">The writer to be used to write the stream of Xml containing server connection information.</param>
        public void Save(XmlWriter writer)
        {
            writer.WriteStartDocument();
            writer.WriteStartElement(RootElement, NameSpace);

            foreach (IAbstractServerConnection serverConnection in _serverConnections)
            {
                writer.WriteStartElement(ServerConnectionItem_Element);
                // The type written here is what ServerConnectionFactory.Create gets back on Load.
                writer.WriteAttributeString(Type_Attribute, _getServerConnectionInterfaceTypeName(serverConnection));
                ((IXmlSerializable)serverConnection).WriteXml(writer);
                writer.WriteEndElement();
            }

            foreach (string invalidXmlSnippet in _invalidServerConnectionXmlSnippets)
            {
                // Entries that were not loaded are written raw, after the valid ones, so they
                // survive a save and load cycle.
                writer.WriteRaw(invalidXmlSnippet);
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Saves current the state of the ServerConnectionManager to the given file.
        /// </summary>
        /// <param name="filePath">The path to the file to contain the server connection information.</param>
        public void Save(string filePath)
        {
            String dirPath = Path.GetDirectoryName(filePath);

            if (!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            // The file is written as UTF-16 with indentation.
            settings.Encoding = Encoding.Unicode;
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(filePath, settings))
            {
                Save(writer);
            }
        }

        private static string _getServerConnectionInterfaceTypeName(IAbstractServerConnection serverConnection)
        {
            Type type = serverConnection.GetType();

            // find an interface type that inherits from IAbstractServerConnection 
            // but isn't abstract server connection (i.e. a concrete server connection
            // interface type, not just the base interface type)
            Type[] interfaces = type.GetInterfaces();
            Type iServerConnectionType = typeof(IAbstractServerConnection);

            // The last assignable interface found wins, so with several derived interfaces the
            // result depends on the order GetInterfaces returns.
            foreach (Type t in interfaces)
            {
                if (iServerConnectionType.IsAssignableFrom(t))
                {
                    iServerConnectionType = t;
                }
            }

            Type tPersistedInterface = 
                iServerConnectionType.Equals(typeof(IAbstractServerConnection)) ? 
                    null : iServerConnectionType;

            if(tPersistedInterface == null)
            {
                throw new ArgumentException("Server connection interface type not found.");
            }

            // The value is "FullName, AssemblyName", an assembly-qualified name without version or
            // key details.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, 
                "{0}, {1}", tPersistedInterface.FullName, tPersistedInterface.Assembly.GetName().Name);
        }
        #endregion
    }
}
