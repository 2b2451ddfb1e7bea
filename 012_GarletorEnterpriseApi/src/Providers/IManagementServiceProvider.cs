/*
 * A message provider for machine-level control. It returns a string of installed versions for a
 * machine name, accepts scheduling callbacks and applies service control to a MachineApplication.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using Garletor.Enterprise.Api.Connection;
    using Garletor.Enterprise.Api.DataContract.Platform;
    using Garletor.Enterprise.Api.Entities.Platform;
    using Garletor.Enterprise.Api.Platform;
    using Garletor.Enterprise.Api.Services;
    using System;

    public interface IManagementServiceProvider : IMessageProvider, IProviderBase<IMessageService>, IDisposable
    {
        string InstalledVersions(string machineName);

        void SchedulingCallback(IActivity callbackPayload);

        void ServiceControl(MachineApplication mApp);
    }
}
