/*
 * Plumbing shared by the provider interfaces: the WCF endpoint address and context channel, a
 * server connection, a service pool entry, the contract proxy of type T, and a
 * ThrowExceptionOnFault switch.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using Garletor.Enterprise.Api.Connection;
    using Garletor.Enterprise.Api.Entities.Platform;
    using System;
    using System.ServiceModel;

    public interface IProviderBase<T>: IDisposable
    {
        bool IsAddressActivated { get; }

        bool IsCommunicationObject { get; }

        bool IsServicePoolActivated { get; }

        EndpointAddress EndpointAddress { get; set; }

        IContextChannel ContextChannel { get; }

        IServerConnection ServerConnection { get; set; }

        IServicePoolEntry ServicePoolEntry { get; set; }

        /// <summary>
        /// Message providers bind T to IMessageService and stream providers bind it to
        /// IStreamService.
        /// </summary>
        T Proxy { get; set; }

        Boolean ThrowExceptionOnFault { get; set; }

        Uri ToAddress { get; }
    }
}
