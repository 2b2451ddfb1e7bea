using System;

namespace Garletor.Enterprise.Api.Connection
{
    /// <summary>
    /// Represents a server connection profile.
    /// </summary>
    public interface IServerConnectionProfile : System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Gets the connection id.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets or sets the connection name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the connection type.
        /// </summary>
        ServerConnectionType ServerConnectionType { get; set; }

        /// <summary>
        /// Gets or sets the server.
        /// </summary>
        string Server { get; set; }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        int Port { get; set; }

        /// <summary>
        /// Gets or sets whether to use secure connection or not (HTTPS or TCP).
        /// </summary>
        bool UseSecureConnection { get; set; }

        /// <summary>
        /// Gets or sets the cached endpoint Uri.
        /// </summary>
        Uri CachedEndpointUri { get; set; }

        /// <summary>
        /// Gets the discovery service Uri.
        /// </summary>
        Uri DiscoveryServiceUri { get; }

        /// <summary>
        /// Returns a value indicating whether this <see cref="IServerConnectionProfile"/> instance equals the
        /// <paramref name="profile"/>. The <see cref="ServerConnectionProfileComparison"/> parameter <paramref name="comparison"/> identifies
        /// the type of comparison that should be performed.
        /// </summary>
        /// <param name="profile">The profile to compare to this instance.</param>
        /// <param name="comparison">The type of comparison that should be performed.</param>
        /// <returns><c>True</c> if the profiles are equal, <c>false</c> otherwise.</returns>
        bool Equals(IServerConnectionProfile profile, ServerConnectionProfileComparison comparison);
    }

    /// <summary>
    /// Denotes how to compare a server connection profile.
    /// </summary>
    public enum ServerConnectionProfileComparison
    {
        /// <summary>
        /// Compare by id.
        /// </summary>
        Id,

        /// <summary>
        /// Compare by connection details, server authentication id and port.
        /// </summary>
        ConnectionDetails,

        /// <summary>
        /// The default comparison: by id.
        /// </summary>
        Default = Id,

        /// <summary>
        /// Compare by endpoint (same as <see cref="ConnectionDetails"/>).
        /// </summary>
        Endpoint = ConnectionDetails,

        /// <summary>
        /// Compare by the server a profile points at (same as <see cref="ConnectionDetails"/>).
        /// </summary>
        Server = ConnectionDetails,

        /// <summary>
        /// Compare by the endpoints two profiles reach (same as <see cref="ConnectionDetails"/>).
        /// </summary>
        CompatibleServerEndpoints = ConnectionDetails
    }

}
