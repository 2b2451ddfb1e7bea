/*
 * WCF contract with one operation that returns a list of ServiceEndpointInfo items.
 */
namespace Garletor.Enterprise.Api.Services
{
    using Garletor.Enterprise.Api.DataContract.Platform;
    using System.Collections.Generic;
    using System.ServiceModel;

    [ServiceContract(Name = "IDiscoveryService")]
    public interface IDiscoveryService
    {
        [OperationContract]
        List<ServiceEndpointInfo> GetServiceEndpoints();
    }
}
