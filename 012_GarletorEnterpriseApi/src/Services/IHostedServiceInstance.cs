/*
 * Names a hosted service instance and links it to a machine application by Guid.
 */
namespace Garletor.Enterprise.Api.Services
{
    using System;

    public interface IHostedServiceInstance
    {
        string InstanceName { get; set; }

        Guid MachineApplicationGuid { get; set; }
    }
}
