/*
 * An instance provider that also accepts scheduling callbacks carrying an IActivity.
 * IManagementServiceProvider declares the same SchedulingCallback signature, so a class
 * implementing both interfaces satisfies both with one public method.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using Garletor.Enterprise.Api.Connection;
    using Garletor.Enterprise.Api.Entities.Platform;
    using Garletor.Enterprise.Api.Platform;
    using Garletor.Enterprise.Api.Services;
    using System;

    public interface IBusinessMessageProvider : IInstanceProvider, IMessageProvider, IProviderBase<IMessageService>, IDisposable
    {
        void SchedulingCallback(IActivity callbackPayload);
    }
}
