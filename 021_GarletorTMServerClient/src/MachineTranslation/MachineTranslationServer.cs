/*
 * Exposes server-side machine translation data (supported language directions, projects and
 * sequences) for one connection and one language direction, fetched through an ETS service proxy.
 * The proxy is created lazily on first use from the connection's default profile and credentials,
 * then reused. Projects and sequences are cached for the current language direction and cleared
 * when that direction changes, while Languages queries the server on every read. The constructor
 * accepts only a MachineTranslationServerConnection instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Garletor.LanguagePlatform.Core;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Factories;

using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.LanguagePlatform.ETSConnector;

using Garletor.TMServer.Client;

namespace Garletor.TMServer.Client.MachineTranslation
{
    /// <summary>
    /// MachineTranslationServer class.
    /// </summary>
    internal class MachineTranslationServer : IMachineTranslationServer
    {
        #region private fields

        /// <summary>
        /// Never null after construction, because the constructor throws for any other connection
        /// type.
        /// </summary>
        MachineTranslationServerConnection _mtServerConnection;
        ETSServiceProxy _etsServiceProxy;
        LanguagePair _languageDirection;
        /// <summary>
        /// Caches for Sequences and Projects, valid only for the current _languageDirection; null
        /// means not yet fetched or invalidated by a direction change.
        /// </summary>
        string[] _sequences;
        string[] _projects;
        #endregion

        #region Constructors

        public MachineTranslationServer(IMachineTranslationServerConnection mtServerConnection, LanguagePair languageDirection)
        {
            // The 'as' cast yields null for a null argument or any other implementation of the
            // interface, and the check below turns that into NotSupportedException.
            _mtServerConnection = mtServerConnection as MachineTranslationServerConnection;
            _languageDirection = languageDirection;
            if (_mtServerConnection == null)
            {
                throw new NotSupportedException("Connect() must be called with a MachineTranslationServerConnection class connection");
            }
        }

        #endregion

        #region IMachineTranslationServer Members

        /// <summary>
        /// This method creates and returns a machine translation provider.
        /// </summary>
        /// <returns>
        /// Machine translation provider. The provider will  make use of connection
        /// parameters from the server connection object.
        /// </returns>
        public IServerBasedMachineTranslationProvider CreateMachineTranslationProvider()
        {
            // The provider gets the direction current at this call; a later LanguageDirection set
            // replaces the field and does not change the pair already handed to existing
            // providers.
            return new ETSTranslationProvider(null, _languageDirection) { ServerConnection = _mtServerConnection };
        }

        /// <summary>
        /// Server connection.
        /// </summary>
        public IMachineTranslationServerConnection ServerConnection
        {
            get
            {
                return _mtServerConnection;
            }
        }


        /// <summary>
        /// Server-side machine translation service languages
        /// </summary>
        public LanguagePair[] Languages
        {
            get
            {
                if (_mtServerConnection == null) return null;
                // Not cached, so each read goes to the server; a null list from the proxy becomes
                // a null result.
                List<LanguagePair> retList = GetETSServiceProxy().GetSupportedLanguageDirections();
                if (retList != null) return retList.ToArray();
                return null;
            }
        }

        private ETSServiceProxy GetETSServiceProxy()
        {
            // Server, port, username and password are read only when the proxy is first built, so
            // later changes on the connection are not picked up; DefaultServerConnectionProfile
            // must be set before the first call.
            if (_etsServiceProxy == null)
            {
                ETSConnectionParameters ETSParameters = new ETSConnectionParameters();
                ETSParameters.Host = _mtServerConnection.DefaultServerConnectionProfile.Server;
                ETSParameters.Port = _mtServerConnection.DefaultServerConnectionProfile.Port;
                ETSParameters.UID = _mtServerConnection.Username;
                ETSParameters.PWD = _mtServerConnection.Password;
                _etsServiceProxy = new ETSServiceProxy(ETSParameters);
            }
            return _etsServiceProxy;
        }

        /// <summary>
        /// Default language direction for machine translation
        /// </summary>
        public LanguagePair LanguageDirection
        {
            get
            {
                return _languageDirection;
            }
            set
            {
                // Caches are cleared when either pair is null or the pairs differ; setting an
                // equal pair again keeps the cached projects and sequences, while setting null
                // always clears them.
                if (_languageDirection == null || value == null || !_languageDirection.Equals(value))
                {
                    _languageDirection = value;
                    _sequences = null;
                    _projects = null;
                }
            }
        }


        /// <summary>
        /// Server-side machine translation service projects
        /// </summary>
        public string[] Projects
        {
            get
            {
                if (_projects != null) return _projects;
                if (_mtServerConnection == null) return null;
                List<string> retList = GetETSServiceProxy().GetETSProjects(_languageDirection);
                // A null server result is not cached, so the next read queries the server again.
                if (retList == null) return null;
                _projects = retList.ToArray();
                return _projects;
            }
        }


        /// <summary>
        /// Server-side machine translation service sequences
        /// </summary>
        public string[] Sequences
        {
            get
            {
                if (_sequences != null) return _sequences;
                if (_mtServerConnection == null) return null;
                // Same caching rule as Projects: one server call per direction, reset by the
                // LanguageDirection setter.
                List<string> retList = GetETSServiceProxy().GetETSSequences(_languageDirection);
                if (retList == null) return null;
                _sequences = retList.ToArray();
                return _sequences;
            }
        }
        #endregion
    }
}
