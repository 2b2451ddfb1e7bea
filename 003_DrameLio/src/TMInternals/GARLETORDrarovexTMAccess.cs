using System;
using System.Collections.Generic;
using System.IO;

using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Providers;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Client.ServerBased;

using DrameLio.Contracts;
using DrameLio.Data;
using DrameLio.Tagging;

namespace DrameLio.TMInternals
{
    /// <summary>
    /// Access to one TM through the TM client: opens it, searches it for pre-translation, fuzzy
    /// matches and concordances, and stores translations in it. A hit's source and target go
    /// back as the host's tagged text.
    /// </summary>
    public class GARLETORDrarovexTMAccess
    {
        private ISetupTranslationMemory _setupTranslationMemory;
        private ITranslationMemory _translationMemory;
        private ServerConnection _serverConnection;

        public GARLETORDrarovexTMAccess(ISetupTranslationMemory setupTranslationMemory)
        {
            _setupTranslationMemory = setupTranslationMemory;
        }

        /// <summary>
        /// Opens the file-based TM whose path is the connection string, or the server-based TM
        /// whose Uri it is, logged on to its server with the server info kept beside the settings
        /// file; false when the TM is not available.
        /// </summary>
        public bool OpenTM(string connectionString)
        {
            if (_setupTranslationMemory.Type == PETMType.ServerBased)
            {
                SDLServerInfo serverInfo = SDLServerInfo.Load(Path.GetDirectoryName(GlobalAddinSetup.FilePath), connectionString);
                if (serverInfo == null)
                    throw new InvalidOperationException("No server is known for the translation memory " + connectionString + ".");
                _serverConnection = LogOn(serverInfo);
                _translationMemory = new TranslationProviderManager().OpenServerBasedTranslationMemory(_serverConnection, new Guid(connectionString));
            }
            else
            {
                _translationMemory = new TranslationProviderManager().OpenFileBasedTranslationMemory(connectionString);
            }
            return _translationMemory.StatusInfo.Available;
        }

        /// <summary>
        /// A connection to the server, logged on as its user or, with Windows authentication, as
        /// the Windows user. The server's instance is known by the server's address.
        /// </summary>
        public static ServerConnection LogOn(ISDLServerInfo serverInfo)
        {
            ServerConnection connection = new ServerConnection();
            connection.Instance = serverInfo.Address;
            connection.ConnectionRuntimeSecurityMode = ConnectionRuntimeSecurityMode.Substitution;
            connection.DefaultServerConnectionProfile = connection.AddServerConnectionProfile(serverInfo.Address, serverInfo.Address,
                serverInfo.Port, serverInfo.RequiredSSL, ServerConnectionType.Tcp);
            if (serverInfo.Authentication == PEServerAuthentication.Windows)
                connection.LogOn();
            else
                connection.LogOn(serverInfo.User, serverInfo.Password);
            return connection;
        }

        public List<ITMCandidate> GetAutoTranslationCandidates(TMSearchSettings searchSettings, ISearchTagHandler searchTagHandler)
        {
            return GetCandidates(searchSettings, searchTagHandler.SearchSegment,
                _translationMemory.SearchSegment(searchSettings.Settings, searchTagHandler.SearchSegment));
        }

        public List<ITMCandidate> GetMatchingCandidates(TMSearchSettings searchSettings, ISearchTagHandler searchTagHandler)
        {
            return GetCandidates(searchSettings, searchTagHandler.SearchSegment,
                _translationMemory.SearchSegment(searchSettings.Settings, searchTagHandler.SearchSegment));
        }

        /// <summary>
        /// The units that hold the words of the searched text; its tags are not searched for.
        /// </summary>
        public List<ITMCandidate> GetConcordanceCandidates(TMSearchSettings searchSettings, string searchString)
        {
            SearchTagHandler searchTagHandler = new SearchTagHandler();
            searchTagHandler.CreateSegmentFromPTX(searchString, _translationMemory.LanguageDirection.SourceCulture);
            return GetCandidates(searchSettings, null,
                _translationMemory.SearchSegment(searchSettings.Settings, searchTagHandler.SearchSegment));
        }

        /// <summary>
        /// The hits as candidates; the match rate of a hit for a segment loses the setup's
        /// penalties that apply to it.
        /// </summary>
        private List<ITMCandidate> GetCandidates(TMSearchSettings searchSettings, Segment searchSegment, SearchResults results)
        {
            SearchTagHandler tagHandler = new SearchTagHandler();
            List<ITMCandidate> candidates = new List<ITMCandidate>();
            foreach (SearchResult result in results)
            {
                ITMCandidate candidate = new TMCandidate();
                candidate.SourceString = tagHandler.GetPTXFromSegment(result.MemoryTranslationUnit.SourceSegment);
                candidate.TargetString = tagHandler.GetPTXFromSegment(result.MemoryTranslationUnit.TargetSegment);
                candidate.MatchRate = result.ScoringResult.Match;
                if (searchSegment != null)
                {
                    candidate.MatchRate = Math.Max(0, candidate.MatchRate - searchSettings.GetSetupPenalty(searchSegment, result, results));
                }
                candidates.Add(candidate);
            }
            return candidates;
        }

        /// <summary>
        /// Adds the translation as a unit made and changed now by the request's user; a unit of the
        /// same source and target is merged into.
        /// </summary>
        public TMImportResult StoreTranslation(TMImportSettings importSettings, ITranslationStoreData requiredData)
        {
            LanguagePair languages = _translationMemory.LanguageDirection;
            SearchTagHandler tagHandler = new SearchTagHandler();
            tagHandler.CreateSegmentFromPTX(requiredData.SourceString, languages.SourceCulture);
            Segment source = tagHandler.SearchSegment;
            tagHandler.CreateSegmentFromPTX(requiredData.TargetString, languages.TargetCulture);

            TranslationUnit unit = new TranslationUnit(source, tagHandler.SearchSegment);
            unit.SystemFields.CreationDate = DateTime.Now;
            unit.SystemFields.CreationUser = requiredData.UserName;
            unit.SystemFields.ChangeDate = unit.SystemFields.CreationDate;
            unit.SystemFields.ChangeUser = requiredData.UserName;
            unit.CheckAndComputeTagAssociations();
            return new TMImportResult(_translationMemory.AddTranslationUnit(unit, importSettings.Settings));
        }

        public void CloseTM()
        {
            _translationMemory = null;
            if (_serverConnection != null && _serverConnection.IsLoggedOn)
                _serverConnection.LogOff();
            _serverConnection = null;
        }
    }
}
