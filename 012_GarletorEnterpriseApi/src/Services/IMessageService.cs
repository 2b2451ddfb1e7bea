/*
 * WCF contract whose operations take raw Message values, so any body shape passes through, and the
 * Action set on each operation routes an incoming message to it. ProtectionLevel.None means the
 * contract requires no signing or encryption of its messages.
 */
namespace Garletor.Enterprise.Api.Services
{
    using Garletor.Enterprise.Api.Platform;
    using System;
    using System.Net.Security;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    [ServiceContract(Name = "IMessageService", Namespace = "http://www.platform.example/messaging", ProtectionLevel = ProtectionLevel.None)]
    public interface IMessageService
    {

        /// <summary>
        /// Only Execute and Query declare PlatformServiceFault, so only they have typed faults of
        /// that kind in their contract. The void operations are not marked IsOneWay, so callers
        /// still wait for an empty reply.
        /// </summary>
        [OperationContract(Action = "urn:Execute")]
        [FaultContract(typeof(PlatformServiceFault))]
        void Execute(Message message);

        [OperationContract(Action = "urn:Queue")]
        void Queue(Message message);

        [OperationContract(Action = "urn:Callback")]
        void Callback(Message message);

        [OperationContract(Action = "urn:Fault")]
        void Fault(Message message);

        [OperationContract(Action = "urn:Query", ReplyAction = "urn:QueryResponse")]
        [FaultContract(typeof(PlatformServiceFault))]
        Message Query(Message message);
    }
}
