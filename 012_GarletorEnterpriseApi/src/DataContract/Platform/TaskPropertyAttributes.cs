using System;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Marks a read-write task property whose value is returned as a result of the execution.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ExecutionResultAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a write-only task property that must be given a value before the task executes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class MandatoryAttribute : Attribute
    {
    }
}
