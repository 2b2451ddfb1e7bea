/*
 * Integration tests against a server shared through the "server" fixture collection. A user with
 * full rights finds the single translation memory in three ways: through the provider manager,
 * through its container and by id. That user runs fuzzy and concordance searches and adds a unit.
 * A reader user may search, but additions are refused both by a server fault and by the
 * client-side permission checks. Each test logs on first and logs off at the end.
 */
using System.Globalization;
using System.Linq;
using System.Security;
using System.ServiceModel;
using Garletor.Enterprise.Api;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Client.ServerBased;
using Xunit;

namespace PlatformServer.Tests
{
    /// <summary>
    /// Classes in the "server" collection share one ServerFixture instance and do not run in
    /// parallel with each other.
    /// </summary>
    [Collection("server")]
    public class TranslationMemoryTests
    {
        private readonly ServerFixture _server;

        public TranslationMemoryTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Builds a segment holding one plain text run in the given culture.
        /// </summary>
        private static Segment Segment(string culture, string text)
        {
            var segment = new Segment(CultureInfo.GetCultureInfo(culture));
            segment.Add(text);
            return segment;
        }

        [Fact]
        public void ServerTMIsFoundSearchedAndStoredThroughTheProviderManager()
        {
            var connection = _server.Connect();
            connection.LogOn("admin", "secret");
            var server = (TranslationProviderServer)new TranslationProviderManager().Connect(connection);

            // The current identity's ParentGuid serves as the organization that is searched, and
            // Single requires exactly one memory there.
            IServerBasedTranslationMemory tm = server.GetTranslationMemories(connection.CurrentIdentity.ParentGuid).Single();
            var container = (TranslationMemoryContainer)server.GetContainers(connection.CurrentIdentity.ParentGuid).Single();
            IServerBasedTranslationMemory inContainer = container.GetTranslationMemories().Single();
            // Opening by id through a new manager must give the same memory, which the assertion
            // on its name checks.
            IServerBasedTranslationMemory opened = new TranslationProviderManager().OpenServerBasedTranslationMemory(connection, tm.Id);
            // The query text is close to a stored unit but not equal to it, so the top hit must
            // score between 70 and 99.
            SearchResults fuzzy = tm.SearchSegment(new SearchSettings(), Segment("en-US", "Save the files"));
            ImportResult added = tm.AddTranslationUnit(new TranslationUnit(Segment("en-US", "Rename the file"), Segment("de-DE", "Datei umbenennen")), new ImportSettings());
            // The concordance search for "rename" must return only the unit added just above.
            SearchResults concordance = tm.SearchText(new SearchSettings { Mode = SearchMode.ConcordanceSearch }, "rename");
            // The values are gathered before LogOff and asserted afterwards.
            int count = tm.GetTuCount();
            connection.LogOff();

            Assert.Equal("Demo", tm.Name);
            Assert.Equal("en-US", tm.LanguageDirection.SourceCultureName);
            Assert.Equal(tm.Id, inContainer.Id);
            Assert.Equal("Demo", opened.Name);
            Assert.Equal("Datei speichern", fuzzy[0].MemoryTranslationUnit.TargetSegment.ToPlain());
            Assert.InRange(fuzzy[0].ScoringResult.Match, 70, 99);
            Assert.Equal(Action.Add, added.Action);
            Assert.Equal("Datei umbenennen", concordance.Single().MemoryTranslationUnit.TargetSegment.ToPlain());
            Assert.Equal(13, count);
        }

        [Fact]
        public void UserWithoutTheAddRoleMayOnlySearch()
        {
            var connection = _server.Connect();
            connection.LogOn("reader", "pass");
            IServerBasedTranslationMemory tm = new TranslationProviderManager().Connect(connection).GetTranslationMemories(connection.CurrentIdentity.ParentGuid).Single();

            Assert.NotEmpty(tm.SearchText(new SearchSettings { Mode = SearchMode.ConcordanceSearch }, "file"));
            // Searching succeeded for the reader, but adding is refused by the server as a fault.
            Assert.Throws<FaultException<PlatformServiceFault>>(() =>
                tm.AddTranslationUnit(new TranslationUnit(Segment("en-US", "Move the file"), Segment("de-DE", "Datei verschieben")), new ImportSettings()));
            // The client-side check refuses the addition as well, throwing SecurityException.
            Assert.Throws<SecurityException>(() => ((ServerBasedTranslationMemory)tm).AssertAddPermission());
            connection.LogOff();
        }

        [Fact]
        public void ContainerRefusesTheAddEditAndDeleteRolesTheUserLacks()
        {
            var connection = _server.Connect();
            connection.LogOn("reader", "pass");
            var server = (TranslationProviderServer)new TranslationProviderManager().Connect(connection);
            var container = (TranslationMemoryContainer)server.GetContainers(connection.CurrentIdentity.ParentGuid).Single();

            // The view check passes without throwing, while the add, edit and delete checks below
            // each throw.
            container.AssertPermission("view");
            Assert.Throws<SecurityException>(() => container.AssertAddPermission());
            Assert.Throws<SecurityException>(() => container.AssertEditPermission());
            Assert.Throws<SecurityException>(() => container.AssertDeletePermission());
            connection.LogOff();
        }
    }
}
