using System;
using System.Linq;
using Garletor.Enterprise.Api.Entities.Platform;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.Connection
{
    /// <summary>
    /// Reperesents an abstract server connection.
    /// </summary>
    public interface IAbstractServerConnection : IXmlSerializable
    {
        /// <summary>
        /// Occurs when the logon expired.
        /// </summary>
        /// <remarks> The expiration is
        /// dependent on the server configuration.
        /// </remarks>
        event EventHandler LogOnExpired;

        /// <summary>
        /// Occurs after log off.
        /// </summary>
        event EventHandler LoggedOff;

        /// <summary>
        /// Occurs after log on.
        /// </summary>
        event EventHandler LoggedOn;

        /// <summary>
        /// Gets or sets the name of the server connection.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the type name.
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Gets the id of the server connection.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets whether the client has logged on
        /// to a server or not.
        /// </summary>
        bool IsLoggedOn { get; }

        /// <summary>
        /// Gets the server connection profiles.
        /// </summary>
        ServerConnectionProfileCollection ServerConnectionProfiles { get; }

        /// <summary>
        /// Gets or sets the default sever connection profile.
        /// </summary>
        IServerConnectionProfile DefaultServerConnectionProfile { get; set; }

        /// <summary>
        /// Adds a server connection profile to this server connection.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="server">The server address.</param>
        /// <param name="port">The port to use.</param>
        /// <param name="useSecureConnection">Whether or not to use a secure connection, 
        /// <c>true</c> for a secure connection, <c>false</c> otherwise.</param>
        /// <param name="type">The type.</param>
        /// <returns>The added <see cref="IServerConnectionProfile"/>.</returns>
        IServerConnectionProfile AddServerConnectionProfile(string name, string server, int? port, bool useSecureConnection, ServerConnectionType type);

        /// <summary>
        /// Removes a server connection profile attached to this serer connection
        /// identified by the supplied <see cref="IServerConnectionProfile"/> instance.
        /// </summary>
        /// <param name="profile">The <see cref="IServerConnectionProfile"/> 
        /// to remove.</param>
        /// <returns>True if successful otherwise false.</returns>
        bool RemoveServerConnectionProfile(IServerConnectionProfile profile);

        /// <summary>
        /// Logs on to the server using the specified username and password.
        /// </summary>
        /// <param name="userName">Username to log on to the server with.</param>
        /// <param name="password">Password to authenticate the user on the server.</param>
        void LogOn(string userName, string password);

        /// <summary>
        /// Logs on to the server.
        /// </summary>
        void LogOn();

        /// <summary>
        /// Logs off from the server.
        /// </summary>
        void LogOff();

        /// <summary>
        /// Gets the name of the current user.
        /// </summary>
        string CurrentUserName { get; }

        /// <summary>
        /// Whether or not this server connection instance is compatible
        /// with the supplied <see cref="IAbstractServerConnection"/> instance.
        /// </summary>
        /// <param name="other">The server connection to check compatibility against.</param>
        /// <returns><c>True</c> if the server connections are compatible, <c>false</c> otherwise.</returns>
        bool IsCompatibleWith(IAbstractServerConnection other);
    }
}
