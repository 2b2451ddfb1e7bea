/*
 * Attaches a single Required flag to a class for reflection to read; it applies once per class and
 * is inherited by subclasses.
 */
using System;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Task instance info attribute. 
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class GarletorTaskInstanceInfoAttribute : Attribute
    {
        private bool _required;

        /// <summary>
        /// Keeping the parameterless constructor private forces usages to pass the flag, as in
        /// [GarletorTaskInstanceInfo(true)].
        /// </summary>
        private GarletorTaskInstanceInfoAttribute()
        {

        }

        public GarletorTaskInstanceInfoAttribute(bool required)
        {
            this._required = required;
        }

        public bool Required
        {
            get
            {
                return this._required;
            }
            set
            {
                this._required = value;
            }
        }
    }
}
