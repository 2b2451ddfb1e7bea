/*
 * A message provider that sends an IActivity payload to an execution service named by its Uri.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using Garletor.Enterprise.Api.Platform;
    using Garletor.Enterprise.Api.Services;
    using System;

    public interface IExecutionServiceProvider : IMessageProvider, IProviderBase<IMessageService>, IDisposable
    {
        void Dispatch(Uri executionService, IActivity payload);
    }
}
