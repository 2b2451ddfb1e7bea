using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using BelroTec.Configuration;
using BelroTec.Networking;
using BelroTec.Security;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.DataContract.Platform;
using Garletor.Enterprise.Api.Entities.Platform;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Services;

namespace Garletor.Enterprise.Api.Factories
{
    /// <summary>
    /// Builds client channels for contract T, either from configuration names, pool entries,
    /// discovery, or raw addresses. Only the instance overloads use the stored transfer mode; the
    /// static ones ignore it.
    /// </summary>
    internal class ServiceProxyFactory<T>
    {
        private readonly TransferMode _transferMode;

        /// <summary>
        /// Blocks construction without a transfer mode, because the instance Create overloads
        /// depend on _transferMode.
        /// </summary>
        private ServiceProxyFactory()
        {
        }

        public ServiceProxyFactory(TransferMode mode)
        {
            _transferMode = mode;
        }

        public TransferMode TransferMode
        {
            get { return _transferMode; }
        }
        
        /// <summary>
        /// Static, so no transfer mode applies; the configuration name is supplied by
        /// ClientEndpointConfigurationIteratorCache for contract T.
        /// </summary>
        public static T Create()
        {
            return Create(ClientEndpointConfigurationIteratorCache.NextNameForContract<T>());
        }

        public static T Create(string clientEndpointConfigurationName)
        {
            // An empty name is rejected with ArgumentNullException as well, not only null.
            if (string.IsNullOrEmpty(clientEndpointConfigurationName))
            {
                throw new ArgumentNullException("clientEndpointConfigurationName");
            }

            // The address is checked first so that a missing configuration fails with a message
            // naming it rather than inside channel creation.
            var address = WcfChannelFactoryCache.GetAddressForEndpointConfigurationName(clientEndpointConfigurationName);
            if (address == null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorEndpointAddressForConfigurationNotFound, clientEndpointConfigurationName));
            }

            return WcfChannelFactoryCache.CreateChannel<T>(clientEndpointConfigurationName);
        }

        /// <summary>
        /// Looks the endpoint up in the cache, runs discovery once on a miss, then retries. It
        /// throws if the endpoint is still missing. As a side effect it stores the chosen URI on
        /// the profile.
        /// </summary>
        public T Create(string serviceName, IServerConnectionProfile serverConnectionProfile, out EndpointAddress endpointAddress)
        {
            if(serverConnectionProfile == null)
            {
                throw new ArgumentNullException("serverConnectionProfile");
            }

            // find address from cached wcf endpoints
            endpointAddress = _getEndpointFromCache(serviceName, serverConnectionProfile);
            // Every cache miss costs one round trip to the discovery service before the retry.
            if(endpointAddress == null)
            {
                // discover Platform services and cache them into memory
                DiscoverServices(serverConnectionProfile);
                // try to find endpoint address again, now that the Platform services are discovered and cached in memory
                endpointAddress = _getEndpointFromCache(serviceName, serverConnectionProfile);
                if(endpointAddress == null)
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorEndpointAddressForConfigurationNotFound, serviceName));
                }
            }

            // Set before the channel is created, so the profile keeps this URI even if
            // CreateChannel throws.
            serverConnectionProfile.CachedEndpointUri = endpointAddress.Uri;
            var factory = new GarletorIdentityChannelFactory<T>();
            // The stored transfer mode is always passed here, unlike Create(Uri), which passes it
            // only for Streamed.
            return factory.CreateChannel(endpointAddress.Uri, this.TransferMode);
        }

        /// <summary>
        /// Search for a particular SS service client endpoint in the in-memory cache, which was populated during discovery phase.
        /// </summary>
        /// <param name="serviceName">The service endpoint name to search for the endpoint.</param>
        /// <param name="serverConnectionProfile">The server connection profile, which contains the discovery endpoint URI.</param>
        /// <returns>The <see cref="EndpointAddress"/> that corresponds to the service endpoint or null if not found.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings", MessageId = "System.StringComparison.#op(System.String,System.String)", Justification = "Value passed is actually an URI scheme i.e. http, https")]
        private static EndpointAddress _getEndpointFromCache(string serviceName, IServerConnectionProfile serverConnectionProfile)
        {
            // initiall try to find the endpoint in the in-memory cache
            var endpointAddresses = WcfChannelFactoryCache.GetEndpointAddresses(serverConnectionProfile.DiscoveryServiceUri.Host, serviceName);

            // fist, check if there is only one, if so, then we will use that one, since we adhere to the design principle, where one service name (ie. streaming) can be mapped to one and only one feature endpoint type (ie. webhttp, wshttp, etc)
            if(endpointAddresses.Length == 1)
            {
                // One match is used as is, whatever its scheme.
                return endpointAddresses[0];
            }
            // second case, where we have found either HTTP and HTTPs addresses.  In this case, honour the connection profile URI scheme contract (i.e. use HTTPs whenever a connection profile hasbeen setup to use HTTPS).
            else if(endpointAddresses.Length > 1)
            {
                // Single throws InvalidOperationException when no address, or more than one, has
                // the scheme of the discovery URI.
                return endpointAddresses.Single(ep => ep.Uri.Scheme.Equals(serverConnectionProfile.DiscoveryServiceUri.Scheme, StringComparison.OrdinalIgnoreCase));
            }

            // A null return here is what makes the caller run discovery.
            return null;            
        }

        /// <summary>
        /// Create a client proxy using the client endpoint name of the given <see cref="IServicePoolEntry"/>.
        /// </summary>
        /// <param name="servicePoolEntry">The <see cref="IServicePoolEntry"/> from where the client endpoint name will be obtained.</param>
        /// <returns>A client proxy for the specified client endpoint.</returns>
        public static T Create(IServicePoolEntry servicePoolEntry)
        {
            if(servicePoolEntry == null)
            {
                throw new ArgumentNullException("servicePoolEntry");
            }
            // ClientEndpointName is passed on unchecked.
            return WcfChannelFactoryCache.CreateChannel<T>(servicePoolEntry.ClientEndpointName);
        }

        /// <summary>
        /// Create a client proxy for the given address, using the in-memory cache when it already holds the endpoint.
        /// </summary>
        /// <param name="address">The <see cref="Uri"/> address which the client will use to create a client proxy.</param>
        /// <returns>A client proxy for the given address.</returns>
        public T Create(Uri address)
        {
            if(address == null)
            {
                throw new ArgumentNullException("address");
            }

            // The cache is keyed by EndpointAddress, so the Uri is wrapped before lookup.
            var ep = new EndpointAddress(address);
            // A cached entry is reused as is, even if it was created with a different transfer
            // mode from this instance.
            if (WcfChannelFactoryCache.Contains(ep))
            {
                return WcfChannelFactoryCache.CreateChannel<T>(ep);
            }
            
            var factory = new GarletorIdentityChannelFactory<T>();
            // Only Streamed passes the mode on. Buffered, StreamedRequest and StreamedResponse all
            // fall through to the single-argument overload.
            switch (TransferMode)
            {
                case TransferMode.Streamed:
                    return factory.CreateChannel(address, TransferMode);
            }
            return factory.CreateChannel(address);
        }

        /// <summary>
        /// Discover all the platform services exposed by the GARLETOR Enterprise Server end of the connection profile and populate the <see cref="WcfChannelFactoryCache"/> for fast retrieval.
        /// </summary>
        /// <param name="serverConnectionProfile">The server connection profile POCO which contains the URL to the discovery service.</param>
        private static void DiscoverServices(IServerConnectionProfile serverConnectionProfile)
        {            
            // Its scheme filters the reported endpoints, and its host replaces theirs.
            var svcUri = serverConnectionProfile.DiscoveryServiceUri;
            var discoverySvcFactory = new GarletorIdentityChannelFactory<IDiscoveryService>();
            var discoverySvc = discoverySvcFactory.CreateChannel(svcUri);

            // get all the endpoints exposed by the server's discovery service
            var svcEndpoints = discoverySvc.GetServiceEndpoints();
            
            // Endpoints whose scheme differs from the discovery URI are skipped, so an HTTPS
            // profile never registers HTTP endpoints.
            foreach(var endpoint in svcEndpoints)
            {                
                // lets only register the endpoints which matches the discovery service's scheme, (ie. HTTP or HTTPS)
                if (svcUri.Scheme.Equals(endpoint.ServiceUri.Scheme, StringComparison.OrdinalIgnoreCase))
                {
                    // reconstruct the full URI using the host name
                    var uri = string.Format(CultureInfo.InvariantCulture, "{0}://{1}", endpoint.ServiceUri.Scheme, svcUri.Host);
                    // For http and https, Uri.Port reports the default port when none is written,
                    // so the port is normally appended explicitly. The check drops only -1.
                    if (endpoint.ServiceUri.Port > 0)
                    {
                        uri += string.Format(CultureInfo.InvariantCulture, ":{0}", endpoint.ServiceUri.Port);
                    } 
                    // The reported host is discarded; only scheme, port and path-and-query of the
                    // reported endpoint survive.
                    uri += endpoint.ServiceUri.PathAndQuery;
                    
                    // get an assembly for the service contract type
                    var assembly = ServiceConfigurationReader.GetAssemblyForTypeName(endpoint.ServiceContract);
                    
                    // get the type and dynamically invoke the channel factory method CreateChannel
                    var type = assembly.GetType(endpoint.ServiceContract, true, true);                    

                    // Reflection is needed because the contract type is known only at runtime from
                    // the discovery response.
                    var channelFactoryGenericType = typeof(GarletorIdentityChannelFactory<>);
                    var channelFactoryInstanceType = channelFactoryGenericType.MakeGenericType(new Type[] { type });
                    var newChannelFactoryInstance = Activator.CreateInstance(channelFactoryInstanceType);
                    if (newChannelFactoryInstance == null)
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Activation failed for GarletorIdentityChannelFactory<T>, where service contract T = {0}.", endpoint.ServiceContract));
                    }

                    // invoke the CreateChannel(Uri, TransferMode, bool) method
                    var methodCreateChannel = newChannelFactoryInstance.GetType().GetMethod("CreateChannel", new[] { typeof(Uri), typeof(TransferMode), typeof(bool) });
                    // The returned channel is discarded. The retry in Create relies on this call
                    // leaving the endpoint findable through WcfChannelFactoryCache.
                    methodCreateChannel.Invoke(newChannelFactoryInstance, new object[] { new Uri(uri), endpoint.TransferMode, true });                    
                }
            }
        }
    }
}
