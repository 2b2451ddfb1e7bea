using System;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Api.Entities.Platform
{
    /// <summary>
    /// Describes a service pool entry as a client endpoint plus a response endpoint. The nullable
    /// members can be unset, so callers must check for null.
    /// </summary>
    public interface IServicePoolEntry
    {
        /// <summary>
        /// Returns true if the contract types match.
        /// </summary>
        bool ClientContractEquals(string contractType);

        /// <summary>
        /// Returns true if the contract types match.
        /// </summary>
        bool ClientContractEquals(Type contractType);

        Uri ClientEndpointAddress { get; set; }
        string ClientEndpointContract { get; set; }
        string ClientEndpointName { get; set; }
        /// <summary>
        /// Nullable, so null means no machine application is set.
        /// </summary>
        Guid? ClientMachineApplicationGuid { get; set; }
        Uri ResponseEndpointAddress { get; set; }
        string ResponseEndpointContract { get; set; }
        string ResponseEndpointName { get; set; }
        GARLETORServiceType? GarletorServiceType { get; set; }
        Guid? ServiceMachineApplicationGuid { get; set; }
    }
}
