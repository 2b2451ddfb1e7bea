using System;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace BelroTec.Security
{
    /// <summary>
    /// Factory class for creating channels for WCF services.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class GarletorIdentityChannelFactory<T>
    {
        /// <summary>
        /// Streamed mode receive buffer size.
        /// </summary>
        private const int MAXRECEIVEDMESSAGESIZE_STREAMED = 67108864;

        /// <summary>
        /// Buffered mode receive buffer size.
        /// </summary>
        private const int MAXRECEIVEDMESSAGESIZE_BUFFERED = 10240000;

        /// <summary>
        /// Stream mode send/receive chunk size.
        /// </summary>
        private const int READERQUOTAS_MAXBYTESPERREAD_STREAMED = Int32.MaxValue;

        /// <summary>
        /// Buffered mode send chunk size.
        /// </summary>
        private const int READERQUOTAS_MAXSTRINGCONTENTLENGTH_BUFFERED = 1024000;

        /// <summary>
        /// Buffered mode receive chunk size.
        /// </summary>
        private const int READERQUOTAS_MAXARRAYLENGTH_BUFFERED = 1024000;

        /// <summary>
        /// The URI scheme is upper-cased with the invariant culture before it is compared with
        /// these constants, so the scheme's case does not matter.
        /// </summary>
        private const string ENDPOINTADDRESSSCHEME_TCP = "NET.TCP";

        private const string ENDPOINTADDRESSSCHEME_NAMEDPIPE = "NET.PIPE";

        private const string ENDPOINTADDRESSSCHEME_HTTP = "HTTP";

        private const string ENDPOINTADDRESSSCHEME_HTTPS = "HTTPS";

        /// <summary>
        /// Constructor.
        /// </summary>
        public GarletorIdentityChannelFactory() { }

        /// <summary>
        /// Creates a channel.
        /// </summary>
        /// <remarks>
        /// Creates a new channel that uses a binding that is based on the protocol of the
        /// specified endpoint address.
        /// </remarks>
        /// <param name="endpointAddress">The end point address of the service</param>
        /// <returns>The channel created</returns>
        public virtual T CreateChannel(string endpointAddress)
        {
            if (endpointAddress == null)
                throw new ArgumentNullException("endpointAddress");

            // new Uri throws UriFormatException for relative or malformed strings.
            return CreateChannel(new Uri(endpointAddress));
        }

        /// <summary>
        /// Creates a channel.
        /// </summary>
        /// <remarks>
        /// Creates a new channel that uses a binding that is based on the protocol of the
        /// specified endpoint address.
        /// </remarks>
        /// <param name="endpointAddress">The end point address of the service</param>
        /// <returns>The channel created</returns>
        public virtual T CreateChannel(Uri endpointAddress)
        {
            // Defaults to buffered transfer, and the factory is not added to the cache.
            return CreateChannel(endpointAddress, TransferMode.Buffered);
        }

        /// <summary>
        /// Creates a channel.
        /// </summary>
        /// <remarks>
        /// Creates a new channel that uses a binding that is based on the protocol of the
        /// specified endpoint address.
        /// </remarks>
        /// <param name="endpointAddress">The end point address of the service</param>
        /// <param name="mode">The transfer mode to use</param>
        /// <returns>The channel created</returns>
        public virtual T CreateChannel(Uri endpointAddress, TransferMode mode)
        {
            return CreateChannel(endpointAddress, mode, false);
        }

        /// <summary>
        /// Creates a channel.
        /// </summary>
        /// <remarks>
        /// Creates a new channel that uses a binding that is based on the protocol of the
        /// specified endpoint address.
        /// </remarks>
        /// <param name="endpointAddress">The end point address of the service</param>
        /// <param name="mode">The transfer mode to use</param>
        /// <param name="addToCache">Whether or not to add the channel factory to the cache</param>
        /// <returns>The channel created</returns>
        public virtual T CreateChannel(Uri endpointAddress, TransferMode mode, bool addToCache)
        {
            if (endpointAddress == null)
                throw new ArgumentNullException("endpointAddress");

            // A scheme that matches none of the cases returns default(T), which is null for
            // interface types, instead of throwing.
            switch (endpointAddress.Scheme.ToUpperInvariant())
            {
                case ENDPOINTADDRESSSCHEME_TCP:
                    return _createNetTcpChannel(new EndpointAddress(endpointAddress), mode, addToCache);

                case ENDPOINTADDRESSSCHEME_NAMEDPIPE:
                    return _createNetNamedPipeChannel(new EndpointAddress(endpointAddress), mode, addToCache);

                case ENDPOINTADDRESSSCHEME_HTTP:
                    // HTTP and HTTPS always use buffered quotas and ignore mode. HTTP gets
                    // SecurityMode.None, and HTTPS gets transport security.
                    return _createWSHttpChannel(new EndpointAddress(endpointAddress), addToCache);

                case ENDPOINTADDRESSSCHEME_HTTPS:
                    return _createWSHttpChannel(new EndpointAddress(endpointAddress), SecurityMode.Transport, addToCache);
            }

            return default(T);
        }

        /// <summary>
        /// Creates a channel.
        /// </summary>
        /// <remarks>
        /// Creates a new channel that uses the given binding and end point address.
        /// </remarks>
        /// <param name="endpointAddress">The end point address of the service</param>
        /// <param name="binding">The binding to use</param>
        /// <param name="addToCache">If the channel factory is to be added to the cache</param>
        /// <returns>The channel created</returns>
        public virtual T CreateChannel(Uri endpointAddress, Binding binding, bool addToCache)
        {
            // The scheme dispatch is skipped, and the caller's binding is used as given.
            return _createGarletorIdentityChannel(new EndpointAddress(endpointAddress), binding, addToCache);
        }

        /// <summary>
        /// Creates a new named pipes channel.
        /// </summary>
        /// <param name="endpointAddress">The end point address of the service</param>
        /// <param name="mode">The transfer mode to use</param>
        /// <param name="addToCache">Whether or not to add the channel factory to the cache</param>
        /// <returns>The channel created</returns>
        static T _createNetNamedPipeChannel(EndpointAddress endpointAddress, TransferMode mode, bool addToCache)
        {
            NetNamedPipeBinding binding = new NetNamedPipeBinding();

            // The named pipe binding is set to no security and no message protection.
            binding.Security.Mode = NetNamedPipeSecurityMode.None;
            binding.Security.Transport.ProtectionLevel = ProtectionLevel.None;

            // StreamedRequest jumps to the Streamed case. All three streamed modes set the
            // transfer mode, allow messages of 64 MiB (67108864 = 64*1024*1024), and put no limit
            // on bytes per read. Buffered mode allows arrays and strings of 1024000 and messages
            // of 10240000 bytes.
            switch (mode)
            {
                case TransferMode.Streamed:
                case TransferMode.StreamedResponse:

                    binding.TransferMode = mode;
                    binding.ReaderQuotas.MaxBytesPerRead = READERQUOTAS_MAXBYTESPERREAD_STREAMED;
                    binding.MaxReceivedMessageSize = MAXRECEIVEDMESSAGESIZE_STREAMED;

                    break;

                case TransferMode.StreamedRequest:
                    goto case TransferMode.Streamed;

                default:

                    binding.ReaderQuotas.MaxArrayLength = READERQUOTAS_MAXARRAYLENGTH_BUFFERED;
                    binding.ReaderQuotas.MaxStringContentLength = READERQUOTAS_MAXSTRINGCONTENTLENGTH_BUFFERED;
                    binding.MaxReceivedMessageSize = MAXRECEIVEDMESSAGESIZE_BUFFERED;

                    break;
            }

            return _createGarletorIdentityChannel(endpointAddress, binding, addToCache);
        }

        /// <summary>
        /// Creates a new net.tcp channel.
        /// </summary>
        /// <param name="endpointAddress">The end point address of the service</param>
        /// <param name="mode">The transfer mode to use</param>
        /// <param name="addToCache">Whether or not to add the channel factory to the cache</param>
        /// <returns>The channel created</returns>
        static T _createNetTcpChannel(EndpointAddress endpointAddress, TransferMode mode, bool addToCache)
        {
            NetTcpBinding binding = new NetTcpBinding();

            binding.Security.Mode = SecurityMode.None;
            binding.Security.Transport.ProtectionLevel = ProtectionLevel.EncryptAndSign;

            // These quotas match the named pipe binding, so both transports accept the same
            // message sizes.
            switch (mode)
            {
                case TransferMode.Streamed:
                case TransferMode.StreamedResponse:

                    binding.TransferMode = mode;
                    binding.ReaderQuotas.MaxBytesPerRead = READERQUOTAS_MAXBYTESPERREAD_STREAMED;
                    binding.MaxReceivedMessageSize = MAXRECEIVEDMESSAGESIZE_STREAMED;

                    break;

                case TransferMode.StreamedRequest:
                    goto case TransferMode.Streamed;

                default:

                    binding.ReaderQuotas.MaxArrayLength = READERQUOTAS_MAXARRAYLENGTH_BUFFERED;
                    binding.ReaderQuotas.MaxStringContentLength = READERQUOTAS_MAXSTRINGCONTENTLENGTH_BUFFERED;
                    binding.MaxReceivedMessageSize = MAXRECEIVEDMESSAGESIZE_BUFFERED;

                    break;
            }

            return _createGarletorIdentityChannel(endpointAddress, binding, addToCache);
        }

        /// <summary>
        /// Creates a new WS HTTP channel with the given security mode.
        /// </summary>
        /// <param name="endpointAddress">The end point address of the service</param>
        /// <param name="securityMode">The security mode to use</param>
        /// <param name="addToCache">Whether or not to add the channel factory to the cache</param>
        /// <returns>The channel created</returns>
        static T _createWSHttpChannel(EndpointAddress endpointAddress, SecurityMode securityMode, bool addToCache)
        {
            WSHttpBinding binding = new WSHttpBinding();

            binding.Security.Mode = securityMode;
            // Array and string quotas here use the 10240000 message limit, not the 1024000 reader
            // quotas of the TCP and pipe bindings.
            binding.ReaderQuotas.MaxArrayLength = MAXRECEIVEDMESSAGESIZE_BUFFERED;
            binding.ReaderQuotas.MaxStringContentLength = MAXRECEIVEDMESSAGESIZE_BUFFERED;
            binding.MaxReceivedMessageSize = MAXRECEIVEDMESSAGESIZE_BUFFERED;

            return _createGarletorIdentityChannel(endpointAddress, binding, addToCache);
        }

        /// <summary>
        /// Creates a new WS HTTP channel without security.
        /// </summary>
        /// <param name="endpointAddress">The end point address of the service</param>
        /// <param name="addToCache">Whether or not to add the channel factory to the cache</param>
        /// <returns>The channel created</returns>
        static T _createWSHttpChannel(EndpointAddress endpointAddress, bool addToCache)
        {
            return _createWSHttpChannel(endpointAddress, SecurityMode.None, addToCache);
        }

        /// <summary>
        /// Creates the actual channel based on the endpoint address and the binding passed in.
        /// </summary>
        /// <param name="endpointAddress">The end point address of the service</param>
        /// <param name="binding">The binding to use</param>
        /// <param name="addToCache">Whether or not to add the channel factory to the cache</param>
        /// <returns>The channel created</returns>
        static T _createGarletorIdentityChannel(EndpointAddress endpointAddress, Binding binding, bool addToCache)
        {
            if (endpointAddress == null)
            {
                throw new ArgumentNullException("endpointAddress");
            }

            if (binding == null)
            {
                throw new ArgumentNullException("binding");
            }

            // A factory already cached for this address wins, and the binding, mode and behaviours
            // passed in are then ignored.
            if(BelroTec.Networking.WcfChannelFactoryCache.Contains(endpointAddress))
            {
                return BelroTec.Networking.WcfChannelFactoryCache.CreateChannel<T>(endpointAddress);
            }

            // ServiceIdentityMode selects the single-user behaviour. Otherwise the behaviour that
            // adds the sid header inspector is used.
            var endPointBehaviors = BelroTec.Networking.WcfChannelFactoryCache.ServiceIdentityMode
                ? new System.ServiceModel.Description.IEndpointBehavior[]
                    { new GarletorIdentitySingleUserClientEndpointBehaviour() }
                : new System.ServiceModel.Description.IEndpointBehavior[]
                    { new GarletorIdentityClientEndpointBehavior() };

            var channelFactory = BelroTec.Networking.WcfChannelFactoryCache.CreateFactory<T>(endpointAddress, binding, endPointBehaviors, addToCache);

            // If no factory is created, default(T) is returned instead of a channel.
            return channelFactory != null ? channelFactory.CreateChannel() : default(T);
        }
    };
}
