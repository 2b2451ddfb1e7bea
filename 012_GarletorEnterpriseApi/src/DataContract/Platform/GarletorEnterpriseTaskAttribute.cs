using System;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Marks a class as a task of the platform, so the task catalogue lists it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class GarletorEnterpriseTaskAttribute : Attribute
    {
    }
}
