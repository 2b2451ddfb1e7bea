using System;
using System.IO;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Providers;

namespace PlatformServer.Tests
{
    /// <summary>
    /// A stand-in server on a free port of 127.0.0.1, with two users (admin may do everything,
    /// reader may only view) and a server TM "Demo" (en-US to de-DE) of a dozen units in the
    /// container "Main".
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string Instance = "tests";
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "PlatformServer.Tests." + Guid.NewGuid().ToString("N"));

        public ServerFixture()
        {
            Directory.CreateDirectory(_folder);
            string users = Path.Combine(_folder, "users.txt");
            File.WriteAllLines(users, new[] { "# name password roles", "admin secret view add edit delete", "reader pass" });
            string units = Path.Combine(_folder, "units.txt");
            File.WriteAllLines(units, new[]
            {
                "Save the file\tDatei speichern", "Open the file\tDatei öffnen", "Close the window\tFenster schließen",
                "Print the page\tSeite drucken", "Delete the file\tDatei löschen", "Copy the text\tText kopieren",
                "Paste the text\tText einfügen", "Undo the change\tÄnderung rückgängig machen", "Find the word\tWort suchen",
                "Replace the word\tWort ersetzen", "Select all\tAlles auswählen", "Exit the program\tProgramm beenden"
            });
            string data = Path.Combine(_folder, "data");
            Program.Main(new[] { "create-tm", data, "Main", "Demo", "en-US", "de-DE", units });

            Port = TcpFront.FreePorts(1)[0];
            Log = new StringWriter();
            Host = new PlatformHost(Port, users, data, Instance, Log);
            Host.Start();
        }

        public int Port { get; private set; }

        public PlatformHost Host { get; private set; }

        /// <summary>The server's line per message.</summary>
        public StringWriter Log { get; private set; }

        /// <summary>A connection to the server, not logged on.</summary>
        public ServerConnection Connect()
        {
            var connection = new ServerConnection { Instance = Instance, ConnectionRuntimeSecurityMode = ConnectionRuntimeSecurityMode.Substitution };
            connection.DefaultServerConnectionProfile = connection.AddServerConnectionProfile("local", "127.0.0.1", Port, false, ServerConnectionType.Tcp);
            return connection;
        }

        public void Dispose()
        {
            Host.Dispose();
            Directory.Delete(_folder, true);
        }
    }
}
