/*
 * Holds the code, reason and PlatformServiceFault detail of a service fault and builds a
 * FaultException of that detail type, the type that IMessageService's Execute and Query declare as
 * fault contracts.
 */
namespace Garletor.Enterprise.Api.Platform
{
    using System.ServiceModel;

    public interface IFaultMessageInfo
    {
        FaultCode FaultCode { get; }

        FaultException<PlatformServiceFault> CreateFaultException();

        FaultReason FaultReason { get; }

        PlatformServiceFault FaultDetail { get; }
    }
}
