/*
 * Hosts the message service operations as a WCF service and forwards each incoming message to a
 * provider. Every operation rejects a null message and gets a new IMessageProvider from
 * MessageProviderFactory. It forwards the message to the matching method, and the using block
 * disposes the provider afterwards, so no provider is shared between calls. Fault also requires
 * the message to be a fault.
 */
namespace Garletor.Enterprise.Providers
{
    using System;
    using System.IO;
    using System.ServiceModel;
    using Garletor.Enterprise.Api.Providers;
    using Garletor.Enterprise.Api.Services;
    using Garletor.Enterprise.Api.Factories;
    using BelroTec.Networking;
    using System.ServiceModel.Channels;

    /// <summary>
    /// One service instance serves all calls and may run them concurrently, so the setup in the
    /// constructor happens once for the host, and the methods keep no instance state.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MessageServiceProxy : IMessageService
    {
        public MessageServiceProxy()
        {
            // Reads the loaded assembly's configuration file to setup log4net
            log4net.Config.XmlConfigurator.Configure(new FileInfo(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));

            // Initialize channel factory facility
            WcfChannelFactoryCache.Refresh(true);
        }

        public Message Query(Message message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            using (IMessageProvider provider = MessageProviderFactory.Create<IMessageProvider>())
            {
                return provider.Query(message);
            }
        }

        public void Queue(Message message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            using (IMessageProvider provider = MessageProviderFactory.Create<IMessageProvider>())
            {
                provider.Queue(message);
            }
        }

        public void Callback(Message message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            using (IMessageProvider provider = MessageProviderFactory.Create<IMessageProvider>())
            {
                provider.Callback(message);
            }
        }

        public void Execute(Message message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            using (IMessageProvider provider = MessageProviderFactory.Create<IMessageProvider>())
            {
                provider.Execute(message);
            }
        }

        public void Fault(Message message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            // CompareTo(false) == 0 holds when IsFault is false. Such a message is refused with
            // InvalidOperationException before any provider is created.
            if (message.IsFault.CompareTo(false) == 0)
            {
                throw new InvalidOperationException("IsFault == False.");
            }

            using (IMessageProvider provider = MessageProviderFactory.Create<IMessageProvider>())
            {
                provider.Fault(message);
            }            
        }
    }
}
