using System;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using BelroTec;
using BelroTec.Configuration;
using BelroTec.Configuration.Spring;
using BelroTec.Networking;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Entities.Platform;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Api.Factories
{

    /// <summary>
    /// Factory class to create a <see cref="IProviderBase{T}"/> instance. Prior to creating
    /// instances of a <see cref="IProviderBase{T}"/> one must initialize a <see cref="ProviderFactory{TProvider,TService}"/> to 
    /// be able to specify the <see cref="TransferMode"/>. Because the service proxies created
    /// are based on the transfermode.
    /// </summary>
    /// <remarks>
    /// Creating a <see cref="IProviderBase{T}"/> from this factory should always result in
    /// a good proxy object, if the channel factory/proxy somehow get's corrupt the method
    /// will throw the corresponding exception.
    /// </remarks>
    /// <typeparam name="TProvider"></typeparam>
    public class ProviderFactory<TProvider, TService> where TProvider : IProviderBase<TService>
    {
        /// <summary>
        /// Every proxy made by this factory instance shares one transfer mode.
        /// </summary>
        private readonly ServiceProxyFactory<TService> _proxyFactory;
        private readonly TransferMode               _transferMode;

        //
        // Private constructors
        //

        private ProviderFactory()
        {

        }

        // 
        // Public constructors
        //

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderFactory{TProvider, TService}"/> class.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public ProviderFactory(TransferMode mode)
        {
            this._transferMode = mode;
            // The proxy factory is built once from the mode, so a different mode needs a new
            // ProviderFactory.
            this._proxyFactory = new ServiceProxyFactory<TService>(this._transferMode);
        }

        /// <summary>
        /// Gets the <see cref="TransferMode"/> for the <see cref="ProviderFactory{TProvider,TService}"/>.
        /// </summary>
        public TransferMode TransferMode
        {
            get
            {
                return this._transferMode;
            }
        }

        // 
        // Private methods
        //

        //
        // Creates a IProviderBase
        //
        private static TProvider CreateProvider()
        {
            // Whether this returns a fresh object depends on how the Spring definition is scoped.
            // Each Create below overwrites Proxy and the endpoint details on whatever object it
            // returns.
            return AssemblySpringContextManager.GetObject<TProvider>();
        }

        //
        // Public methods
        //

        /// <summary>
        /// Create a <see cref="IProviderBase{TService}"/> instance with proxy proposed from the .config file if possible..
        /// </summary>
        /// <returns>
        /// A <see cref="IProviderBase{TProvider}"/> instance with proxy initialized with 
        /// the next available endpoint address for the specified service.
        /// </returns>
        public TProvider Create()
        {
            // Asks the endpoint cache for the next configured client endpoint for TService, so
            // successive calls may get different addresses.
            ChannelEndpointElement next = ClientEndpointConfigurationIteratorCache.NextEndpointForContract<TService>();
            return this.Create(next.Address);
        }

        /// <summary>
        /// Create a IProviderBase instance with proxy made from a specified address.
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public TProvider Create(Uri address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            // The provider is resolved before the proxy is built, and Proxy is set before
            // EndpointAddress.
            TProvider provider = CreateProvider();
            provider.Proxy = this._proxyFactory.Create(address);
            provider.EndpointAddress = new EndpointAddress(address);
            return provider;
        }

        /// <summary>
        /// Create a IProviderBase instance with proxy parametrized with the supplied <see cref="IServerConnectionProfile"/>.
        /// </summary>
        /// <returns></returns>
        public TProvider Create(string serviceName, IServerConnectionProfile serverConnectionProfile)
        {
            if (serverConnectionProfile == null)
            {
                throw new ArgumentNullException("serverConnectionProfile");
            }

            TProvider provider = CreateProvider();
            EndpointAddress address;
            // The address comes back from the proxy factory, so EndpointAddress shows what the
            // profile resolved to. serviceName is not checked here.
            provider.Proxy = _proxyFactory.Create(serviceName, serverConnectionProfile, out address);
            provider.EndpointAddress = address;

            return provider;
        }

        /// <summary>
        /// Create a IProviderBase instance with proxy made for a specific server.
        /// </summary>
        /// <param name="servicePoolEntry">ServiceServer class.</param>
        /// <returns>IProviderBase</returns>
        public TProvider Create(IServicePoolEntry servicePoolEntry)
        {
            if (servicePoolEntry == null)
            {
                throw new ArgumentNullException("servicePoolEntry");
            }

            TProvider provider = CreateProvider();

            // Uses the static overload, not _proxyFactory, so this factory's TransferMode is not
            // passed along. EndpointAddress is left unset; ServicePoolEntry is set instead.
            provider.Proxy = ServiceProxyFactory<TService>.Create(servicePoolEntry);
            
            provider.ServicePoolEntry = servicePoolEntry;
            return provider;
        }

        /// <summary>
        /// Creates the specified service name.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="serverConnection">The server connection.</param>
        /// <returns>
        /// A new provider object instance.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">serverConnection</exception>
        public TProvider Create(string serviceName, IServerConnection serverConnection)
        {
            if (serverConnection == null)
            {
                throw new ArgumentNullException("serverConnection");
            }

            // The configuration-file path ignores serviceName and the connection's profiles. A
            // null DefaultServerConnectionProfile makes the profile path throw
            // ArgumentNullException.
            TProvider provider = default(TProvider);
            
            // Create from configuration file
            if (serverConnection.UseConfigurationFileConnectionProfiles)
            {
                provider = Create();
            }
            // Create from connection profile
            else
            {
                provider = this.Create(serviceName, serverConnection.DefaultServerConnectionProfile);
            }

            // Set last, after either path, so every provider returned by this overload carries its
            // connection.
            provider.ServerConnection = serverConnection;
            return provider;
        }
    }
}
