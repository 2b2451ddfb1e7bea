/*
 * Tests server connection objects from the enterprise client: how a profile's discovery address
 * comes from host, port and connection type, how invalid profile arguments are rejected, and how a
 * manager saves connections to an XML file and loads them back.
 */
using System;
using System.IO;
using System.Linq;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Providers;
using Garletor.Enterprise.Providers.Client;
using Xunit;

namespace GarletorEnterpriseProviders.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void ManagerAddsConnectionWhoseProfileGivesTheDiscoveryAddress()
        {
            var manager = new ServerConnectionManager();

            // Adding a connection also creates a default profile named "Default" from the same
            // host and port.
            IServerConnection connection = manager.AddServerConnection("local", "inst", "127.0.0.1", 8808, false, ServerConnectionType.Tcp);

            Assert.Equal("Default", connection.DefaultServerConnectionProfile.Name);
            Assert.Equal(new Uri("net.tcp://127.0.0.1:8808/PlatformServices/Discovery.svc"), connection.DefaultServerConnectionProfile.DiscoveryServiceUri);
        }

        [Theory]
        [InlineData(ServerConnectionType.Pipe, "net.pipe://localhost/PlatformServices/Discovery.svc")]
        [InlineData(ServerConnectionType.Http, "http://localhost:8080/PlatformServices/Discovery.svc")]
        public void ProfileAddressFollowsTheConnectionType(ServerConnectionType type, string expected)
        {
            var profile = new ServerConnectionProfile("p", "localhost", 8080, false, type);

            // The pipe address has no port even though 8080 is passed, while the HTTP address
            // keeps it.
            Assert.Equal(new Uri(expected), profile.DiscoveryServiceUri);
        }

        [Fact]
        public void ProfileArgumentsAreChecked()
        {
            var connection = new ServerConnection();

            // A null third argument throws ArgumentNullException before any profile is added.
            Assert.Throws<ArgumentNullException>(() => connection.AddServerConnectionProfile("p", "localhost", null, false, ServerConnectionType.Tcp));
            // 65536 is one past the highest TCP port, 65535.
            Assert.Throws<ArgumentOutOfRangeException>(() => new ServerConnectionProfile("p", "localhost", 65536, false, ServerConnectionType.Tcp));
            Assert.Empty(connection.ServerConnectionProfiles);
        }

        [Fact]
        public void SavedConnectionsAreLoadedBackThroughTheObjectRegistry()
        {
            var manager = new ServerConnectionManager();
            IServerConnection saved = manager.AddServerConnection("local", "inst", "127.0.0.1", 8808, true, ServerConnectionType.Tcp);
            // A Guid file name keeps parallel or repeated runs from sharing the file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            manager.Save(path);

            var loaded = new ServerConnectionManager();
            loaded.Load(path);
            File.Delete(path);

            var connection = (IServerConnection)loaded.GetServerConnection(saved.Id);
            Assert.Equal("inst", connection.Instance);
            // Compares the endpoint only, since the loaded profile is a different object.
            Assert.True(connection.DefaultServerConnectionProfile.Equals(saved.DefaultServerConnectionProfile, ServerConnectionProfileComparison.Endpoint));
            Assert.Single(loaded.ServerConnections);
        }
    }
}
