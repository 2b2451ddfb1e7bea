using System;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Entities.Platform;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Api.Services;

namespace Garletor.Enterprise.Api.Factories
{
    /// <summary>
    /// A factory class for creating service proxies for the <see cref="IMessageService"></see> service contract.
    /// </summary>
    public static class MessageProviderFactory
    {
        /// <overloads>
        /// Creates a service proxy for the <see cref="IMessageService"></see> service contract.
        /// </overloads>        
        /// <summary>
        /// Overloaded. Creates a service proxy for the <see cref="IMessageService"></see> service contract using the binding/endpoint information given by the application/user configuration file.
        /// </summary>
        /// <typeparam name="T">T must inherit from <see cref="IMessageProvider"/>.</typeparam>
        /// <returns>A service proxy for the <see cref="IMessageService"></see> service contract.</returns>
        public static T Create<T>()
            where T : IMessageProvider
        {
            // Every overload in this class asks ProviderFactory for TransferMode.Buffered.
            // StreamProviderFactory is the Streamed counterpart, so keep the two classes in step
            // when adding an overload.
            var factory = new ProviderFactory<T, IMessageService>(System.ServiceModel.TransferMode.Buffered);
            // No address or name is passed here, so the endpoint comes from the application or
            // user configuration file alone.
            return factory.Create();
        }

        /// <overloads>
        /// Creates a service proxy for the <see cref="IMessageService"></see> service contract.
        /// </overloads>        
        /// <summary>
        /// Overloaded. Creates a service proxy for the <see cref="IMessageService"></see> service contract by using the given URI address.
        /// </summary>
        /// <typeparam name="T">T must inherit from <see cref="IMessageProvider"/>.</typeparam>
        /// <param name="address">A <see cref="Uri"></see> of a service that implements the <see cref="IMessageService"></see> service contract.</param>
        /// <returns>A service proxy for the <see cref="IMessageService"></see> service contract.</returns>
        public static T Create<T>(Uri address)
            where T : IMessageProvider
        {
            // A new ProviderFactory is built on every call; this class keeps nothing between
            // calls.
            var factory = new ProviderFactory<T, IMessageService>(System.ServiceModel.TransferMode.Buffered);
            // This class does not check address for null; it is forwarded unchanged.
            return factory.Create(address);
        }

        /// <overloads>
        /// Creates a service proxy for the <see cref="IMessageService"></see> service contract.
        /// </overloads>        
        /// <summary>
        /// Overloaded. Creates a service proxy for the <see cref="IMessageService"></see> service contract by using the information in the given <see cref="IServicePoolEntry"/>.
        /// </summary>
        /// <typeparam name="T">T must inherit from <see cref="IMessageProvider"/>.</typeparam>
        /// <param name="servicePoolEntry">A <see cref="IServicePoolEntry"/> containing the service connection information.</param>
        /// <returns>A service proxy for the <see cref="IMessageService"></see> service contract.</returns>
        public static T Create<T>(IServicePoolEntry servicePoolEntry)
            where T : IMessageProvider
        {
            // Buffered, like the other overloads, so a proxy built from a pool entry behaves the
            // same as one built from an address.
            var factory = new ProviderFactory<T, IMessageService>(System.ServiceModel.TransferMode.Buffered);            
            // servicePoolEntry is forwarded without a null check in this class.
            return factory.Create(servicePoolEntry);
        }

        /// <overloads>
        /// Creates a service proxy for the <see cref="IMessageService"></see> service contract.
        /// </overloads>        
        /// <summary>
        /// Overloaded. Creates a service proxy for the <see cref="IMessageService"></see> service contract by using the serviceName and connection profile given.
        /// </summary>
        /// <typeparam name="T">T must inherit from <see cref="IMessageProvider"/>.</typeparam>
        /// <param name="serviceName">The service name to be used for the request in GARLETOR Platform Server 
        /// that will look for the associated <see cref="IServicePoolEntry"/> information needed to forward the next request.</param>
        /// <param name="serverConnection">A valid <see cref="IServerConnection"/>.</param>
        /// <returns>A service proxy for the <see cref="IMessageService"></see> service contract.</returns>
        public static T Create<T>(string serviceName, IServerConnection serverConnection) where T : IMessageProvider
        {
            // Buffered here too, matching the profile-based overload below.
            var factory = new ProviderFactory<T, IMessageService>(System.ServiceModel.TransferMode.Buffered);            
            // serviceName and serverConnection are forwarded without validation in this class.
            return factory.Create(serviceName, serverConnection);
        }
        
        /// <overloads>
        /// Creates a service proxy for the <see cref="IMessageService"></see> service contract.
        /// </overloads>        
        /// <summary>
        /// Overloaded. Creates a service proxy for the <see cref="IMessageService"></see> service contract using the given server connection profile and service/feature name..
        /// </summary>
        /// <typeparam name="T">T must inherit from <see cref="IMessageProvider"/>.</typeparam>
        /// <param name="serviceName">The service name to be used for the request in GARLETOR Platform Server 
        /// that will look for the associated <see cref="IServicePoolEntry"/> information needed to forward the next request.</param>
        /// <param name="serverConnectionProfile">A valid <see cref="IServerConnectionProfile"/>.</param>
        /// <returns>A service proxy for the <see cref="IMessageService"></see> service contract.</returns>
        public static T Create<T>(string serviceName, IServerConnectionProfile serverConnectionProfile) where T : IMessageProvider
        {
            // Buffered, as in every overload of this class.
            var factory = new ProviderFactory<T, IMessageService>(System.ServiceModel.TransferMode.Buffered);
            // serviceName is not checked here; an unknown name surfaces from the lookup further
            // down.
            return factory.Create(serviceName, serverConnectionProfile);
        }
    }
}
