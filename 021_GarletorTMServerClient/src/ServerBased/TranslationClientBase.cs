/*
 * Holds the connection state shared by TM server client objects: the owning
 * TranslationProviderServer, the IServerConnection taken from it, a logger, and a service client
 * created on first use. Derived classes open instance providers through Connect, which creates
 * them from whatever ServerConnection holds at that moment. They reach the CEAF query and object
 * model managers through the protected properties. ServerConnection has a public setter, so
 * replacing it changes which server later Connect calls reach.
 */
using System;
using log4net;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.TMServer.Client.ServerBased
{
    public abstract class TranslationClientBase
    {
        private readonly TranslationProviderServer _translationProviderServer;
        /// <summary>
        /// Not readonly because the public ServerConnection setter may replace it.
        /// </summary>
        private IServerConnection _serverConnection;
        private readonly ILog _log = LogManager.GetLogger(typeof (TranslationClientBase));
        private TranslationMemoryServiceClient _serviceClient;

        /// <summary>
        /// Built on first access from the connection in place at that moment; setting
        /// ServerConnection later does not rebuild it.
        /// </summary>
        internal TranslationMemoryServiceClient ServiceClient
        {
            get
            {
                if (_serviceClient == null)
                {
                    _serviceClient = new TranslationMemoryServiceClient(ServerConnection);
                }

                return _serviceClient;
            }
        }

        /// <summary>
        /// Leaves the server and connection null, in which case DefaultOrganization returns
        /// Guid.Empty.
        /// </summary>
        internal TranslationClientBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationClientBase"/> class.
        /// </summary>
        protected TranslationClientBase(TranslationProviderServer translationProviderServer)
        {
            if (translationProviderServer == null)
                throw new ArgumentNullException("translationProviderServer");
            
            _translationProviderServer = translationProviderServer;            
            // The connection reference is read once here, not looked up on the server object each
            // time.
            _serverConnection = translationProviderServer.ServerConnection;
        }

        internal TranslationProviderServer TranslationProviderServer
        {
            get { return _translationProviderServer; }
        }

        public IServerConnection ServerConnection
        {
            get { return _serverConnection; }
            set { _serverConnection = value; }
        }

        public ILog Log
        {
            get { return _log; }
        }

        protected ICeafQueryManager GenericQueryManager
        {
            get { return CeafManagers.QueryManager; }
        }

        protected ICeafObjectModelManager GenericObjectModelManager
        {
            get { return CeafManagers.ObjectModelManager; }
        }

        /// <summary>
        /// Each call creates a new provider; the callers in this code dispose it with a using
        /// block.
        /// </summary>
        protected T Connect<T>() where T : IInstanceProvider
        {
            return ServerConnection.CreateInstanceProvider<T>();
        }

        /// <summary>
        /// Get the current selected default organization.
        /// Will equal <code>Guid.Empty</code> if not supported.
        /// </summary>
        public Guid DefaultOrganization
        {
            get
            {
                // A null connection gives Guid.Empty; otherwise the organization is the ParentGuid
                // of the current identity.
                return ServerConnection == null
                    ? Guid.Empty : ServerConnection.CurrentIdentity.ParentGuid;
            }
        }
    }
}
