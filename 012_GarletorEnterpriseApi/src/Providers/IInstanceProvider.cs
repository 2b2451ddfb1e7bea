/*
 * A message provider bound to a named instance. It logs on either by instance name alone or with a
 * user name and password, and offers logoff, keep-alive, archive and garbage-collection calls per
 * instance. It exposes read-only identity, principal, object-model manager and query manager.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using BelroTec.Api.Security;
    using Garletor.Enterprise.Api.ObjectModel;
    using Garletor.Enterprise.Api.Services;
    using System;

    public interface IInstanceProvider : IMessageProvider, IProviderBase<IMessageService>, IDisposable
    {
        ICeafObjectModelManager CeafObjectModelManager { get; }

        ICeafQueryManager CeafQueryManager { get; }

        IGarletorIdentity CurrentIdentity { get; }

        IGarletorPrincipal CurrentPrincipal { get; }

        /// <summary>
        /// The event carries plain EventArgs, so handlers receive no extra data with it.
        /// </summary>
        event EventHandler<EventArgs> LogOnExpired;

        void Archive(string instance);

        void GarbageCollection(string instance);

        void KeepAlive();

        void LogOff();

        void LogOn(string instance);

        void LogOn(string instance, string userName, string password);
    }
}
