/*
 * A translation provider backed by a machine translation server. Searches go through a proxy that
 * is built on first use and then kept, and each translation it returns becomes one search result.
 * The proxy's parameters come from the constructor or, when that got null, from ServerConnection's
 * default profile and credentials, so ServerConnection must be set before the first search or
 * status read in that case. The write operations all throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Garletor.Enterprise.Api.Connection;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;

namespace Garletor.LanguagePlatform.ETSConnector
{
    /// <summary>
    /// A translation provider whose proposals are the machine translations of the ETS server.
    /// </summary>
    public class ETSTranslationProvider : IServerBasedMachineTranslationProvider
    {
        /// <summary>
        /// Not readonly because, when the constructor gets null, the Proxy getter fills it in from
        /// ServerConnection on first access.
        /// </summary>
        private ETSConnectionParameters _connectionParameters;
        private ETSServiceProxy _proxy;
        private readonly LanguagePair _languageDirection;

        /// <summary>
        /// Without connection parameters, the host and port of the server connection's default
        /// profile and its user name and password are used.
        /// </summary>
        public ETSTranslationProvider(ETSConnectionParameters connectionParameters, LanguagePair languageDirection)
        {
            _connectionParameters = connectionParameters;
            _languageDirection = languageDirection;
        }

        /// <summary>
        /// Read only when the constructor got null parameters; if it is still null then, the first
        /// Proxy access throws NullReferenceException.
        /// </summary>
        public IMachineTranslationServerConnection ServerConnection { get; set; }

        private ETSServiceProxy Proxy
        {
            get
            {
                // The proxy is built once, so a ServerConnection set or changed after the first
                // access does not reach it.
                if (_proxy == null)
                {
                    if (_connectionParameters == null)
                    {
                        IServerConnectionProfile profile = ServerConnection.DefaultServerConnectionProfile;
                        _connectionParameters = new ETSConnectionParameters(profile.Server, profile.Port, ServerConnection.Username, ServerConnection.Password);
                    }
                    _proxy = new ETSServiceProxy(_connectionParameters);
                }
                return _proxy;
            }
        }

        #region ITranslationProvider Members

        public string Uri
        {
            // Every read goes through Proxy, so reading Uri can create the proxy.
            get { return Proxy.BuildSettingsUri(_languageDirection, null, null); }
        }

        public string Name
        {
            // The connection's name is preferred; with no connection, the host from the proxy's
            // settings is used.
            get { return ServerConnection != null ? ServerConnection.Name : Proxy.ConnectionSettings.Host; }
        }

        public LanguagePair LanguageDirection
        {
            get { return _languageDirection; }
        }

        public ProviderStatusInfo StatusInfo
        {
            get
            {
                // Each read asks the server again through IsAlive; nothing is cached.
                bool alive = Proxy.IsAlive();
                return new ProviderStatusInfo(alive, alive ? "Available" : StringResources.ETSConnectionError);
            }
        }

        public SearchResults SearchSegment(SearchSettings settings, Segment segment)
        {
            // A single segment is sent as a one-element batch, and its only result is returned.
            return SearchSegments(settings, new[] { segment })[0];
        }

        /// <summary>
        /// Translates the segments in one request; each gets one result, the translation.
        /// </summary>
        public SearchResults[] SearchSegments(SearchSettings settings, Segment[] segments)
        {
            if (segments == null) { throw new ArgumentNullException("segments"); }

            // The loop pairs by position: segments[i] with translations[i]. For example, three
            // segments give three SearchResults, each holding one result for its own segment.
            IList<Segment> translations = Proxy.Translate(segments, _languageDirection, null, null);
            SearchResults[] results = new SearchResults[segments.Length];
            for (int i = 0; i < segments.Length; i++)
            {
                results[i] = new SearchResults();
                // Uri and Name are read again for every result.
                results[i].Add(new SearchResult(new TranslationUnit(segments[i], translations[i])) { TranslationMemoryUri = Uri, TranslationMemoryName = Name });
            }
            return results;
        }

        public SearchResults SearchText(SearchSettings settings, string segment)
        {
            // Plain text becomes a segment in the source culture of this provider's language pair.
            Segment text = new Segment(_languageDirection.SourceCulture);
            text.Add(segment);
            return SearchSegment(settings, text);
        }

        public SearchResults SearchTranslationUnit(SearchSettings settings, TranslationUnit tu)
        {
            // Only the source segment is translated; the unit's target is ignored.
            return SearchSegment(settings, tu.SourceSegment);
        }

        /// <summary>
        /// The server only translates: it stores no units.
        /// </summary>
        public ImportResult AddTranslationUnit(TranslationUnit tu, ImportSettings settings)
        {
            throw new NotSupportedException();
        }

        public ImportResult[] AddTranslationUnits(TranslationUnit[] tus, ImportSettings settings)
        {
            throw new NotSupportedException();
        }

        public ImportResult UpdateTranslationUnit(TranslationUnit tu)
        {
            throw new NotSupportedException();
        }

        public ImportResult[] UpdateTranslationUnits(TranslationUnit[] tus)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
