using System;
using System.Linq;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Api.Entities.Platform;
using System.ServiceModel;
using log4net;
using Garletor.Enterprise.Api.Connection;

namespace Garletor.Enterprise.Providers
{
    /// <summary>
    /// Base for service providers that own a proxy of type T. Disposing the provider closes and
    /// releases the proxy, and the address can come from an explicit endpoint or a service pool
    /// entry.
    /// </summary>
    public abstract class ProviderBase<T> : IProviderBase<T>, IDisposable where T : class
    {
        #region Variable definitions

        private readonly ILog _logger = LogManager.GetLogger(typeof(ProviderBase<T>));

        #endregion

        #region Private members

        private bool _disposed = false;
        private bool _throwExceptionOnFault = true;

        private T _proxy;
        private EndpointAddress _endpointAddress;
        private IServicePoolEntry _servicePoolEntry;
        private IServerConnection _serverConnection;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor for the ProviderBase class
        /// </summary>
        protected ProviderBase()
        {
        }

        /// <summary>
        /// This destructor will run only if the <code>Dispose</code> method does not get called.
        /// </summary>
        ~ProviderBase()
        {
            // Runs with disposing false, so the finalizer never touches the proxy, which may
            // already have been finalized itself.
            Dispose(false);
        }

        #endregion
        
        #region Implement IDisposable Members

        /// <summary>
        /// Implements IDisposable.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!_disposed)
            {
                // Managed cleanup runs only on an explicit Dispose. The finalizer path only sets
                // the disposed flag.
                if (disposing)
                {
                    // Release all managed resources.
                    // Closing and disposing of the proxy connection.
                    if (Proxy != null && Proxy is ICommunicationObject)
                    {
						// Only a channel that is opening or opened gets closed. Created, closing,
						// closed and faulted channels are left alone because Close is not valid on
						// them.
						switch (((ICommunicationObject)Proxy).State)
						{
							case CommunicationState.Opening:
							case CommunicationState.Opened:
                            ((ICommunicationObject)Proxy).Close();
								break;
							case CommunicationState.Created:
							case CommunicationState.Closing:
							case CommunicationState.Closed:
							case CommunicationState.Faulted:
                        break;
						}
                        // Clearing Proxy here means the IDisposable branch below never runs for a
                        // communication object. It only applies to proxies that are not
                        // ICommunicationObject.
                        Proxy = null;
                    }
                    if (Proxy != null && Proxy is IDisposable)
                    {
                        ((IDisposable)Proxy).Dispose();
                        Proxy = null;
                    }
                }

                // Set whether or not disposing is true, so a second call does nothing.
                _disposed = true;
            }
        }

        /// <summary>
        /// Implementation of the IDisposable interface.
        /// </summary>
        public virtual void Dispose()
        {
            // Suppressing finalization after a full dispose stops the finalizer from running
            // Dispose(false) later.
            Dispose(true);
            // Take yourself off the Finalization queue to prevent finalization code from executing a second time.			
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The implemented Proxy for the Service
        /// </summary>
        public T Proxy
        {
            get => _proxy;
            set => _proxy = value;
        }

        /// <summary>
        /// Gets/Sets a value indicating that when a Fault is returned it should be thrown (default is true).
        /// 
        /// If <code>true</code>, a Fault will be thrown.
        /// If <code>false</code>, Providers will not throw Faults.
        /// </summary>
        public bool ThrowExceptionOnFault
        {
            get => _throwExceptionOnFault;
            set => _throwExceptionOnFault = value;
        }

        /// <summary>
        /// Gets the IContextChannel if Proxy is hooked to a EndpointAddress
        /// </summary>
        public IContextChannel ContextChannel
        {
            get
            {
                if (Proxy == null)
                {
                    return null;
                }
                // Returns null when the proxy does not implement IContextChannel.
                return Proxy as IContextChannel;
            }
        }
        #endregion

        #region IProviderBase Members

        /// <summary>
        /// The addressing mechanism
        /// </summary>
        public EndpointAddress EndpointAddress
        {
            get => _endpointAddress;
            set => _endpointAddress = value;
        }

        /// <summary>
        /// The dynamic entry used to acquire the service endpoint address
        /// </summary>
        public IServicePoolEntry ServicePoolEntry
        {
            get => _servicePoolEntry;
            set => _servicePoolEntry = value;
        }

        /// <summary>
        /// The server connection used by the provider
        /// </summary>
        public IServerConnection ServerConnection
        {
            get => _serverConnection;
            set => _serverConnection = value;
        }

        /// <summary>
        /// Indicates that the proxy is auto-connecting based on a service pool entry
        /// </summary>
        public bool IsServicePoolActivated => ServicePoolEntry != null;

        /// <summary>
        /// Indicates that the proxy is configured with a manually supplied endpoint address
        /// </summary>
        public bool IsAddressActivated => EndpointAddress != null;

        /// <summary>
        /// Returns the communication address
        /// </summary>
        public Uri ToAddress
        {
            get
            {
                // A proxy that is not a communication object yields null even if an address is
                // configured.
                if (IsCommunicationObject)
                {
                    // An explicit EndpointAddress takes priority over the service pool entry when
                    // both are set.
                    if (IsAddressActivated)
                    {
                        return EndpointAddress.Uri;
                    }
                    if (IsServicePoolActivated)
                    {
                        return ServicePoolEntry.ClientEndpointAddress;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Indicates that we are communicating via WCF address
        /// </summary>
        public bool IsCommunicationObject => Proxy != null && Proxy is ICommunicationObject;

        #endregion
    }
}
