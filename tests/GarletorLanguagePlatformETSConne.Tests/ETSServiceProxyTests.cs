/*
 * Runs a local machine translation server on a free loopback port, using a tab-separated glossary
 * file and a user name and password. It then drives ETSServiceProxy against that server: server
 * queries, translation of strings, tagged segments and batches, and the conversion of error
 * replies into FilteredExceptionMessage. Field initializers pick the port and create the glossary
 * file before the constructor starts the server. Dispose stops the server and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BelroTec.Utilities.Logging;
using ETSServer;
using Garletor.LanguagePlatform.Core;
using Xunit;

namespace Garletor.LanguagePlatform.ETSConnector.Tests
{
    public class ETSServiceProxyTests : IDisposable
    {
        private readonly int _port = FreePort();
        private readonly string _glossary = Path.GetTempFileName();
        private readonly MachineTranslationServer _server;
        private readonly LanguagePair _enDe = new LanguagePair(new CultureInfo("en-US"), new CultureInfo("de-DE"));

        public ETSServiceProxyTests()
        {
            // Each line holds a source language, a target language, a source word and its
            // translation. The English–French line is what adds the second direction listed below.
            File.WriteAllLines(_glossary, new[] { "English\tGerman\tthe\tdas", "English\tGerman\thouse\tHaus", "English\tGerman\tis\tist",
                "English\tGerman\tred\trot", "English\tFrench\thouse\tmaison" });
            _server = new MachineTranslationServer(_port, _glossary, "user", "secret");
            _server.Start();
        }

        public void Dispose()
        {
            _server.Dispose();
            File.Delete(_glossary);
        }

        private ETSServiceProxy Proxy(string password)
        {
            return new ETSServiceProxy(new ETSConnectionParameters("127.0.0.1", _port, "user", password));
        }

        /// <summary>
        /// Binding to port 0 lets the system choose an unused port. Stopping the listener releases
        /// it for the server.
        /// </summary>
        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void QueriesOfTheServer()
        {
            ETSServiceProxy proxy = Proxy("secret");
            Assert.True(proxy.IsAlive());
            Assert.Equal("Machine translation stand-in 1.0", proxy.GetVersion());
            List<LanguagePair> directions = proxy.GetSupportedLanguageDirections();
            Assert.Equal(new[] { "en->de", "en->fr" }, directions.ConvertAll(d => d.ToString()).ToArray());
            Assert.True(proxy.IsSupported(_enDe));
            // The glossary has no German to English lines, so that direction is unsupported.
            Assert.False(proxy.IsSupported(new LanguagePair(new CultureInfo("de"), new CultureInfo("en"))));
            Assert.Equal(new[] { "General" }, proxy.GetETSProjects(_enDe).ToArray());
            Assert.Equal(new[] { "core" }, proxy.GetETSSequences(_enDe).ToArray());
            Assert.Equal("Tagged text", proxy.GetFormats()["sdlx"]);
        }

        [Fact]
        public void TranslatesTextSegmentsWithTagsAndBatches()
        {
            ETSServiceProxy proxy = Proxy("secret");
            // Words found in the glossary are replaced one by one, and the others pass through as
            // they are: "the house is red & schön" becomes "das Haus ist rot & schön".
            Assert.Equal("das Haus ist rot & schön", proxy.Translate("the house is red & schön", _enDe));

            Segment tagged = new Segment(_enDe.SourceCulture);
            tagged.Add("the ");
            tagged.Add(new Tag(TagType.Start, "b", 1));
            tagged.Add("red");
            tagged.Add(new Tag(TagType.End, "b", 1));
            tagged.Add(" house");
            tagged.Add(new Tag(TagType.Placeholder, "br", 2));
            Segment translated = proxy.Translate(tagged, _enDe);
            // Tags stay at their positions and print as <1>…</1> and <2/>. The elements are "das
            // ", start tag, "rot", end tag, so index 3 is the end tag.
            Assert.Equal("das <1>rot</1> Haus<2/>", translated.ToString());
            Assert.Equal(TagType.End, ((Tag)translated.Elements[3]).Type);

            Segment plain = new Segment(_enDe.SourceCulture);
            plain.Add("house");
            // Results come back in input order, one per segment.
            IList<Segment> batch = proxy.Translate(new List<Segment> { tagged, plain }, _enDe, null, null);
            Assert.Equal(new[] { "das <1>rot</1> Haus<2/>", "Haus" }, new[] { batch[0].ToString(), batch[1].ToString() });
        }

        [Fact]
        public void ErrorRepliesBecomeFilteredMessages()
        {
            FilteredExceptionMessage logon = Assert.Throws<FilteredExceptionMessage>(() => Proxy("wrong").IsAlive());
            Assert.Equal("The machine translation server refused the user name or password.", logon.Message);

            // A fresh free port has nothing listening on it, so the call fails to connect and the
            // WebException is kept as the inner exception.
            ETSServiceProxy unreachable = new ETSServiceProxy(new ETSConnectionParameters("127.0.0.1", FreePort()));
            FilteredExceptionMessage connection = Assert.Throws<FilteredExceptionMessage>(() => unreachable.GetVersion());
            Assert.IsType<WebException>(connection.InnerException);

            // An unsupported direction throws a plain ArgumentException rather than a
            // FilteredExceptionMessage.
            Assert.Throws<ArgumentException>(() => Proxy("secret").Translate("house", new LanguagePair(new CultureInfo("de"), new CultureInfo("en"))));
        }
    }
}
