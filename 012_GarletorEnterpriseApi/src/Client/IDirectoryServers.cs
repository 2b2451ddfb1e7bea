using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Represents a collection of <see cref="IDirectoryServer"/> objects.
    /// </summary>
    public interface IDirectoryServers : IObjectSet<IDirectoryServer,ICeafLdapServer>
    {
        /// <summary>
        /// Looks up one server by its id.
        /// </summary>
        IDirectoryServer GetDirectoryServer(System.Guid serverId);
    }
}
