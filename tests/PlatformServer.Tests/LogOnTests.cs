/*
 * These tests run against the one ServerFixture shared by every test in the xUnit collection
 * "server". Each test opens its own connection through Connect and logs on as one of the two users
 * the fixture writes, admin with password secret or reader with password pass. Because the
 * fixture's Log keeps growing across tests, the third test reads only the text added after its own
 * start offset.
 */
using System;
using System.Linq;
using System.Security;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Client;
using Xunit;

namespace PlatformServer.Tests
{
    /// <summary>
    /// The name must match the Collection attribute below so that xUnit hands LogOnTests the shared
    /// fixture.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    [Collection("server")]
    public class LogOnTests
    {
        private readonly ServerFixture _server;

        public LogOnTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void LogOnListsTheUsersOfTheOrganizationAndLogsOff()
        {
            var connection = _server.Connect();

            connection.LogOn("admin", "secret");
            IOrganization organization = Organization.Connect(connection, connection.CurrentIdentity.ParentGuid);
            // Names are sorted so that the check does not depend on the order the server returns
            // users in.
            string[] users = organization.UserManager.Users.Select(u => u.Username).OrderBy(n => n).ToArray();
            connection.LogOff();

            Assert.Equal(new[] { "admin", "reader" }, users);
            // The organization found from the identity's ParentGuid is named after the fixture's
            // Instance, "tests".
            Assert.Equal(ServerFixture.Instance, organization.Name);
            Assert.False(connection.IsLoggedOn);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            var connection = _server.Connect();

            Assert.Throws<SecurityException>(() => connection.LogOn("admin", "wrong"));
            Assert.False(connection.IsLoggedOn);
        }

        [Fact]
        public void EveryCallCarriesTheTicketAndNoneIsServedAfterLogOff()
        {
            var connection = _server.Connect();
            // Earlier tests in the collection have already written to Log, so only text past this
            // offset belongs to this test.
            int start = _server.Log.ToString().Length;
            bool expired = false;
            // The handler is attached before the first call so that it can see the expiry caused
            // by the ping after LogOff.
            connection.LogOnExpired += (s, e) => expired = true;

            connection.LogOn("reader", "pass");
            connection.Ping();
            Organization.Connect(connection, connection.CurrentIdentity.ParentGuid).UserManager.Users.ToList();
            connection.LogOff();
            // The served lines are taken before the last ping, so the refused keepalive is left
            // out of the count of 7 and is checked on its own further down.
            string[] served = _server.Log.ToString().Substring(start).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            connection.Ping();

            Assert.Equal(7, served.Length);
            Assert.All(served, line => Assert.StartsWith("reader ", line));
            Assert.True(expired);
            Assert.EndsWith("- keepalive: refused: no valid ticket", _server.Log.ToString().TrimEnd());
        }
    }
}
