/*
 * Tests authentication tickets as they pass through the encrypt and decrypt pair and into the
 * identity built from a ticket string. NewTicket fixes the user guid, the name and a
 * pipe-separated user-data string, and only the expiration varies. Each test then checks what the
 * identity reads from the ticket, whether it renews the ticket, and whether it refuses expired,
 * anonymous or altered tickets.
 */
using System;
using System.Security;
using BelroTec.Security;
using Xunit;

namespace BelroTecSecurity.Tests
{
    public class TicketTests
    {
        private static readonly Guid UserGuid = new Guid("6F9619FF-8B86-D011-B42D-00C04FC964FF");
        private static readonly Guid ParentGuid = new Guid("11111111-2222-3333-4444-555555555555");

        /// <summary>
        /// Builds an encrypted version-1 ticket issued now. The first test reads user-data fields
        /// 0, 1, 3 and 7 back as instance, id, parent guid and permissions timestamp, so changing
        /// the field order breaks those assertions.
        /// </summary>
        private static string NewTicket(DateTime expiration)
        {
            string userData = "inst|42|en-US|" + ParentGuid + "|Garletor CEAF|False|7|123456";
            return Authentication.Encrypt(new AuthenticationTicket(1, UserGuid, "alice", DateTime.Now, expiration, userData));
        }

        [Fact]
        public void EncryptedTicketGivesAnAuthenticatedIdentityWithARenewedTicket()
        {
            string ticket = NewTicket(DateTime.Now.AddMinutes(5));

            var identity = new GarletorIdentity(ticket, true);

            Assert.True(identity.IsAuthenticated);
            Assert.Equal("alice", identity.Name);
            Assert.Equal(UserGuid, identity.Guid);
            Assert.Equal("inst", identity.Instance);
            Assert.Equal(42, identity.Id);
            Assert.Equal(ParentGuid, identity.ParentGuid);
            Assert.Equal(123456L, identity.PermissionsTimestamp);
            // With the second argument true, the identity carries a new ticket. The original had 5
            // minutes left, but the decrypted renewal must expire more than 25 minutes from now.
            Assert.NotEqual(ticket, identity.Ticket);
            AuthenticationTicket renewed = Authentication.Decrypt(identity.Ticket);
            Assert.True(renewed.ExpirationDate > DateTime.Now.AddMinutes(25));
            Assert.Equal("alice", renewed.Name);
        }

        [Fact]
        public void IdentityNotDecryptedGivesAnExecutionTicketForTheUserOfItsTicket()
        {
            var identity = new GarletorIdentity(NewTicket(DateTime.Now.AddMinutes(5)));

            AuthenticationTicket execution = Authentication.Decrypt(identity.CreateExecutionTicket());

            Assert.Equal("alice", execution.Name);
            Assert.Equal(UserGuid, execution.Id);
            // The execution ticket keeps the user's name and guid but gets a far-future
            // expiration, so the check is on the year and not on an exact time.
            Assert.True(execution.ExpirationDate.Year >= 3000);
        }

        [Fact]
        public void ExpiredTicketGivesAnUnauthenticatedIdentity()
        {
            var identity = new GarletorIdentity(NewTicket(DateTime.Now.AddMinutes(-1)), true);

            Assert.False(identity.IsAuthenticated);
            // An expired ticket is replaced by one with an empty user guid, not by a renewal of
            // the user's ticket.
            Assert.Equal(Guid.Empty, Authentication.Decrypt(identity.Ticket).Id);
        }

        [Fact]
        public void ExpiredTicketGivesNoExecutionTicket()
        {
            var identity = new GarletorIdentity(NewTicket(DateTime.Now.AddMinutes(-1)), true);

            Assert.Throws<SecurityException>(() => identity.CreateExecutionTicket());
        }

        [Fact]
        public void TicketOfAFailedLogOnGivesAnUnauthenticatedIdentity()
        {
            // An empty guid with a shorter user-data string is refused as unauthenticated even
            // though the ticket has 30 minutes left.
            string ticket = Authentication.Encrypt(new AuthenticationTicket(1, Guid.Empty, "Unknown", DateTime.Now, DateTime.Now.AddMinutes(30), "inst|Garletor CEAF|False"));

            Assert.False(new GarletorIdentity(ticket, true).IsAuthenticated);
        }

        [Fact]
        public void TamperedTicketIsRefused()
        {
            byte[] data = Convert.FromBase64String(NewTicket(DateTime.Now.AddMinutes(5)));
            // Flipping one bit 20 bytes before the end changes the encrypted payload but keeps
            // valid base64, so the identity itself must detect the change and throw.
            data[data.Length - 20] ^= 0x01;
            string tampered = Convert.ToBase64String(data);

            var error = Assert.Throws<InvalidOperationException>(() => new GarletorIdentity(tampered, true));
            Assert.Contains("tampered", error.Message);
        }
    }
}
