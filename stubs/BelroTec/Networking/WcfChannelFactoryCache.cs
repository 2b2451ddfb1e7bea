// Stand-in for the platform library BelroTec.Networking: a cache of WCF channel factories by
// endpoint address, and a round-robin over the client endpoints of the application's config file.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;

namespace BelroTec.Networking
{
    /// <summary>Channel factories kept by endpoint address.</summary>
    public static class WcfChannelFactoryCache
    {
        private static readonly Dictionary<Uri, ChannelFactory> _factories = new Dictionary<Uri, ChannelFactory>();
        private static readonly Dictionary<string, ChannelFactory> _configuredFactories = new Dictionary<string, ChannelFactory>(StringComparer.Ordinal);

        /// <summary>When true, each service address carries its own principal instead of the thread's.</summary>
        public static bool ServiceIdentityMode { get; set; }

        /// <summary>Starts the cache anew: with clear set, every cached factory is closed and dropped.</summary>
        public static void Refresh(bool clear)
        {
            if (!clear)
            {
                return;
            }
            lock (_factories)
            {
                foreach (ChannelFactory factory in _factories.Values)
                {
                    factory.Abort();
                }
                _factories.Clear();
            }
            lock (_configuredFactories)
            {
                foreach (ChannelFactory factory in _configuredFactories.Values)
                {
                    factory.Abort();
                }
                _configuredFactories.Clear();
            }
        }

        public static bool Contains(EndpointAddress address)
        {
            lock (_factories)
            {
                return address != null && _factories.ContainsKey(address.Uri);
            }
        }

        /// <summary>Makes a channel factory for the address; kept for later channels when addToCache is set.</summary>
        public static ChannelFactory<T> CreateFactory<T>(EndpointAddress address, Binding binding, IEndpointBehavior[] behaviors, bool addToCache)
        {
            var factory = new ChannelFactory<T>(binding, address);
            if (behaviors != null)
            {
                foreach (var behavior in behaviors)
                {
                    factory.Endpoint.Behaviors.Add(behavior);
                }
            }
            if (addToCache)
            {
                lock (_factories)
                {
                    _factories[address.Uri] = factory;
                }
            }
            return factory;
        }

        /// <summary>A channel from the cached factory of the address.</summary>
        public static T CreateChannel<T>(EndpointAddress address)
        {
            ChannelFactory factory;
            lock (_factories)
            {
                if (!_factories.TryGetValue(address.Uri, out factory))
                {
                    throw new InvalidOperationException("No channel factory is cached for " + address.Uri);
                }
            }
            return ((ChannelFactory<T>)factory).CreateChannel();
        }

        /// <summary>A channel for a client endpoint of the config file, by its name.</summary>
        public static T CreateChannel<T>(string endpointConfigurationName)
        {
            ChannelFactory factory;
            lock (_configuredFactories)
            {
                if (!_configuredFactories.TryGetValue(endpointConfigurationName, out factory))
                {
                    factory = new ChannelFactory<T>(endpointConfigurationName);
                    _configuredFactories.Add(endpointConfigurationName, factory);
                }
            }
            return ((ChannelFactory<T>)factory).CreateChannel();
        }

        /// <summary>The address of a client endpoint of the config file, or null.</summary>
        public static EndpointAddress GetAddressForEndpointConfigurationName(string endpointConfigurationName)
        {
            var endpoint = ClientEndpointConfigurationIteratorCache.Endpoints.FirstOrDefault(e => e.Name == endpointConfigurationName);
            return endpoint == null ? null : new EndpointAddress(endpoint.Address);
        }

        /// <summary>The cached addresses on the host whose last path segment is the service name (e.g. "Business.svc").</summary>
        public static EndpointAddress[] GetEndpointAddresses(string host, string serviceName)
        {
            lock (_factories)
            {
                return _factories.Keys
                    .Where(u => string.Equals(u.Host, host, StringComparison.OrdinalIgnoreCase)
                                && string.Equals(u.Segments.Last().TrimEnd('/'), serviceName, StringComparison.OrdinalIgnoreCase))
                    .Select(u => new EndpointAddress(u))
                    .ToArray();
            }
        }
    }

    /// <summary>Hands out the config file's client endpoints of a contract in turn.</summary>
    public static class ClientEndpointConfigurationIteratorCache
    {
        private static readonly Dictionary<Type, int> _next = new Dictionary<Type, int>();

        internal static IEnumerable<ChannelEndpointElement> Endpoints
        {
            get
            {
                var client = ConfigurationManager.GetSection("system.serviceModel/client") as ClientSection;
                return client == null ? Enumerable.Empty<ChannelEndpointElement>() : client.Endpoints.Cast<ChannelEndpointElement>();
            }
        }

        public static ChannelEndpointElement NextEndpointForContract<T>()
        {
            var endpoints = Endpoints.Where(e => e.Contract == typeof(T).FullName || e.Contract == typeof(T).Name).ToList();
            if (endpoints.Count == 0)
            {
                throw new InvalidOperationException("No client endpoint is configured for " + typeof(T).FullName);
            }
            lock (_next)
            {
                int next;
                _next.TryGetValue(typeof(T), out next);
                _next[typeof(T)] = next + 1;
                return endpoints[next % endpoints.Count];
            }
        }

        public static string NextNameForContract<T>()
        {
            return NextEndpointForContract<T>().Name;
        }
    }
}
