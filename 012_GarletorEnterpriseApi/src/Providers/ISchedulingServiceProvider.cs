/*
 * Schedules work in three ways, each with a callback Uri: from an IActivity, from a named activity
 * plus an ITaskActivator, or from an event name, a Guid and activator XML. TaskCallback takes an
 * IActivity in return.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using Garletor.Enterprise.Api.Platform;
    using Garletor.Enterprise.Api.Services;
    using System;

    public interface ISchedulingServiceProvider : IMessageProvider, IProviderBase<IMessageService>, IDisposable
    {
        void Schedule(IActivity activity, Uri callbackUri);

        void Schedule(string instanceActivityName, ITaskActivator activator, Uri callbackUri);

        void Schedule(string eventName, Guid eventUniqueId, Uri callbackUri, string activatorXml);

        void TaskCallback(IActivity activity);
    }
}
