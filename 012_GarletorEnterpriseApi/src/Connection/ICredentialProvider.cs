using System;
using System.Linq;

namespace Garletor.Enterprise.Api.Connection
{
    /// <summary>
    /// Represents a credential provider.
    /// </summary>
    public interface ICredentialProvider
    {
        /// <summary>
        /// Raised when credentials are requested.  This event is raised when a
        /// connection supports specifying credentials for accessing the connection
        /// but no credential is available, or the credential is not valid for the
        /// connection.
        /// </summary>
        event EventHandler<CredentialEventArgs> CredentialRequested;

        /// <summary>
        /// Gets the credential for the specified server connection.
        /// </summary>
        /// <param name="serverConnection">The server connection to get the credentials for.</param>
        /// <returns>The credentials for the server connections profile.</returns>
        Credential GetCredential(IAbstractServerConnection serverConnection);

        /// <summary>
        /// Resets the credential for the specified <see paramref="serverConnection"/>.
        /// </summary>
        /// <param name="serverConnection">The server connection to reset the credentials for.</param>
        void ResetCredential(IAbstractServerConnection serverConnection);

        /// <summary>
        /// Gets a cached [valid] credential for the supplied <see cref="IServerConnectionProfile"/> details.
        /// </summary>
        /// <param name="serverConnectionProfile">The <see cref="IServerConnectionProfile"/>.</param>
        /// <returns>A <see cref="Credential"/> or <c>null</c> if no such credential is cached.</returns>
        Credential GetCachedCredential(IServerConnectionProfile serverConnectionProfile);

        /// <summary>
        /// Gets a cached [valid] credential for the supplied server connection details.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="port">The port.</param>
        /// <param name="serverConnectionType">Type of the server connection.</param>
        /// <returns>The credentials or <c>null</c> if no credentials are cached for the supplied param values.</returns>
        Credential GetCachedCredential(string server, int port, ServerConnectionType serverConnectionType);

        /// <summary>
        /// Adds a credential for a specific <see cref="IServerConnectionProfile"/> to this profile instance.
        /// <remarks>The operation is only performed if supplied <see cref="Credential"/> is valid. If not valid then the action is
        /// silently aborted.</remarks>
        /// </summary>
        /// <param name="serverConnectionProfile">The <see cref="IServerConnectionProfile"/> to add the supplied credential to.</param>
        /// <param name="credential">The <see cref="Credential"/> to add to the server connection profile instance.</param>
        void AddCredential(IServerConnectionProfile serverConnectionProfile, Credential credential);

        /// <summary>
        /// Loads the cached credentials from a data file. The data file containing the the credentials is secured by using Microsoft Data Protection
        /// API in order to protect the identity.
        /// </summary>
        /// <param name="filePath">The path of file to load the credentials from. Can not be <c>null</c> or <see cref="String.Empty"/>.</param>
        void Load(string filePath);

        /// <summary>
        /// Saves the cached credentials to the specified file.
        /// </summary>
        /// <param name="filePath">Full path with filename to save the credentials in. Can not be <c>null</c> or <see cref="String.Empty"/>.</param>
        void Save(string filePath);

        /// <summary>
        /// Clears the client cache of all credentials.
        /// </summary>
        void Clear();

        /// <summary>
        /// Logs on to the supplied server connection object instance. If any credentials for the supplied server connection profile exists they
        /// will be used. If no credentials are found the client application will be notified via the <see cref="CredentialRequested"/> event.
        /// </summary>
        /// <param name="serverConnection">The server connection to logon to.</param>
        void LogOn(IAbstractServerConnection serverConnection);
    }
}
