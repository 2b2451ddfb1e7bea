/*
 * Attribute for a task class that records whether its instances may run at the same time and the
 * maximum number of instances. Both values come from the constructor and can be changed later
 * through the properties. It can appear once per class and is inherited by derived task classes.
 */
using System;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Whether instances of a task may run at the same time, and how many at most.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class GarletorTaskConcurrencyAttribute : Attribute
    {
        private bool _supportsConcurrency;
        private int _maximumInstances;

        /// <summary>
        /// maximumInstances is stored as given with no range check, so zero or negative values pass
        /// through unchanged.
        /// </summary>
        public GarletorTaskConcurrencyAttribute(bool supportsConcurrency, int maximumInstances)
        {
            this._supportsConcurrency = supportsConcurrency;
            this._maximumInstances = maximumInstances;
        }

        public bool SupportsConcurrency
        {
            get
            {
                return this._supportsConcurrency;
            }
            set
            {
                this._supportsConcurrency = value;
            }
        }

        /// <summary>
        /// Nothing here ties this value to SupportsConcurrency; the two are stored and read
        /// independently.
        /// </summary>
        public int MaximumInstances
        {
            get
            {
                return this._maximumInstances;
            }
            set
            {
                this._maximumInstances = value;
            }
        }
    }
}
