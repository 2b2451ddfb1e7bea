/*
 * Produces an IExecutableTask on demand and carries a settable Guid.
 */
namespace Garletor.Enterprise.Api.Platform
{
    using System;

    public interface ITaskActivator
    {
        IExecutableTask Activate();

        Guid UniqueId { get; set; }
    }
}
