using System;
using System.Collections.Generic;
using System.Xml;

namespace Garletor.Enterprise.Api.Connection
{
    /// <summary>
    /// Represents a client server connection manager.
    /// </summary>
    public interface IServerConnectionManager
    {
        /// <summary>
        /// Gets the server connections.
        /// </summary>
        ServerConnectionCollection ServerConnections { get; }

        /// <summary>
        /// Gets a list of server connections of the supplied Type.
        /// </summary>
        /// <typeparam name="T">A sub class of <see cref="IAbstractServerConnection"/>.</typeparam>
        /// <returns>A list of server connections of the supplied type.</returns>
        IEnumerable<T> GetServerConnections<T>() where T : class,  IAbstractServerConnection;
        
        /// <summary>
        /// Adds a new instance of a server connection to this manager.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="instance">The instance.</param>
        /// <param name="server">The server.</param>
        /// <param name="port">The port.</param>
        /// <param name="useSecureConnection"><c>True</c> for secure connection, <c>false</c> otherwise.</param>
        /// <param name="type">The type of the server connection.</param>
        /// <returns>The newly created server connection instance.</returns>
        /// <remarks> The method will throw an exception
        /// if the combination of server and instance already
        /// exists in a connection.
        /// </remarks>
        IServerConnection AddServerConnection(string name, string instance, string server, int port, bool useSecureConnection, ServerConnectionType type);

        /// <summary>
        /// Adds an <see cref="IAbstractServerConnection"/> to this server connection manger instance.
        /// </summary>
        /// <param name="serverConnection">The server connection to add.</param>
        /// <remarks>The operation aborts with no side-effects if the supplied server connection has the same id as an already added server connection manager.</remarks>
        void AddServerConnection(IAbstractServerConnection serverConnection);

        /// <summary>
        /// Gets a server connection identified by its name.
        /// </summary>
        /// <param name="name">Name of server connection.</param>
        /// <returns>The server connection or <c>null</c>
        /// if not found.</returns>
        IAbstractServerConnection GetServerConnection(string name);

        /// <summary>
        /// Gets a server connection identified by its id.
        /// </summary>
        /// <param name="serverConnectionId">The server connection id.</param>
        /// <returns>The server connection or <c>null</c> if no such
        /// server connection exists.</returns>
        IAbstractServerConnection GetServerConnection(Guid serverConnectionId);

        /// <summary>
        /// Removes a server connection from this manager instance.
        /// </summary>
        /// <param name="serverConnection">The server connection to remove.</param>
        void RemoveServerConnection(IAbstractServerConnection serverConnection);

        /// <summary>
        /// Saves this manager settings to a xml file.
        /// </summary>
        void Save(string filePath);

        /// <summary>
        /// Saves the manager settings using the supplied xml writer instance.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to use when writing the data.</param>
        void Save(XmlWriter writer);

        /// <summary>
        /// Loads the manager settings stored in the supplied xml file and populates the current instance with these settings.
        /// </summary>
        /// <param name="filePath">The path to the file containing the server connection data.</param>
        void Load(string filePath);

        /// <summary>
        /// Loads the manager settings using the xml read by the supplied xml reader and populates the current instance with these settings.
        /// </summary>
        /// <param name="reader">The <see cref="XmlReader"/> to read the data from.</param>
        void Load(XmlReader reader);
    }
}
