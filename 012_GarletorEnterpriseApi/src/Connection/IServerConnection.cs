using System;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.Providers;
using BelroTec.Api.Security;

namespace Garletor.Enterprise.Api.Connection
{
    /// <summary>
    /// Represents a server connection.
    /// </summary>
    public interface IServerConnection : IAbstractServerConnection
    {
        /// <summary>
        /// Creates a new instance provider.
        /// </summary>
        /// <typeparam name="T">The provider type to create an instance of. Must implement <see cref="IInstanceProvider"/>.</typeparam>
        /// <returns>The newly created provider instance.</returns>
        T CreateInstanceProvider<T>() where T : IInstanceProvider;

        /// <summary>
        /// Creates a new stream provider.
        /// </summary>
        /// <typeparam name="T">The provider type to create an instance of. Must implement <see cref="IStreamProvider"/>.</typeparam>
        /// <returns>The newly created provider instance.</returns>
        T CreateStreamProvider<T>() where T : IStreamProvider;

        /// <summary>
        /// Gets or sets the instance, if non specified the server will
        /// use its default instance.
        /// </summary>
        string Instance { get; set; }

        /// <summary>
        /// Gets or sets whether the client should send keep alives.
        /// </summary>
        /// <remarks>
        /// Keep alives are sent continously as long as the client remains
        /// logged on to the server.
        /// </remarks>
        bool KeepAlive { get; set; }

        /// <summary>
        /// Gets or sets the keep alive interval in seconds.
        /// The default is <c>20</c> seconds.
        /// </summary>
        int KeepAliveInterval { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use sever connection profiles defined in the configuration file (app.config) or 
        /// the server connection profiles supplied in the server connection xml file.
        /// <para>
        /// If <c>true</c> the configured server connection profiles will be used when logging on. If <c>false</c> the end users supplied
        /// server connection profiles will be used when logging on.
        /// </para>
        /// </summary>
        bool UseConfigurationFileConnectionProfiles { get; set; }

        /// <summary>
        /// Gets or sets the connection runtime security mode.
        /// </summary>
        /// <remarks>Determines if the connection should be executed under <see cref="IServerConnection.CurrentPrincipal"/> or <see cref="IServerConnection.CurrentIdentity"/>.</remarks>
        ConnectionRuntimeSecurityMode ConnectionRuntimeSecurityMode { get; set; }

        /// <summary>
        /// Gets the current effective principal.
        /// </summary>
        IGarletorPrincipal CurrentPrincipal { get; }

        /// <summary>
        /// Gets the current effective identity.
        /// </summary>
        IGarletorIdentity CurrentIdentity { get; }

        /// <summary>
        /// Refreshes group rights.
        /// </summary>
        /// <remarks> Refreshes the groups this
        /// user is a member of and updates accordingly
        /// the permissions this user has on the server.
        /// </remarks>
        void RefreshPermissions();
        
        /// <summary>
        /// Executes a ping towards the server.
        /// </summary>
        void Ping();

        /// <summary>
        /// Gets whether or not the connected instance supports self registration i.e. <c>CanSelfRegister</c> must return <b>true</b>.
        /// </summary>
        /// <remarks>
        /// Does not require any active connection, calling this method will always return <c>false</c> if <c>CanSelfRegister</c> is not supported.
        /// </remarks>
        bool SupportsSelfRegistration { get; }

        /// <summary>
        /// Gets existing groups that supports self registration.
        /// </summary>
        /// <remarks>
        /// Does not require any active connection.
        /// </remarks>
        /// <exception cref="SecurityException"> if the client has not
        /// authenticated itself.</exception>
        GroupToken[] GetSelfRegistrationGroups();

        /// <summary>
        /// Registers a new user using self registration.
        /// </summary>
        /// <param name="user">The <see cref="IUser"/> to register.</param>
        /// <param name="group">The <see cref="GroupToken"/> that supports self registration.</param>
        /// <remarks>
        /// Does not require an active connection, calling this method will create a new non active user if server responds with 
        /// a valid response.
        /// </remarks>
        /// <exception cref="InvalidOperationException">If the server itself does not support self registration.</exception>
        /// <exception cref="FaultException">If the server responds with a fault message or if an error occurs on the server.</exception>
        void RegisterUser(IUser user, GroupToken group);
    }
}
