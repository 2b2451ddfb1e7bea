using System;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// The task file item batching attribute determines how task item files are batched.
    /// If all items in a file are sent in the same batch or each item is sent in its own batch.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class GarletorTaskFileBatchingAttribute : Attribute
    {
        /// <summary>
        /// The parameterless constructor leaves the mode at ItemBatchMode's default. Because
        /// Inherited is true, subclasses take this mode unless they declare their own.
        /// </summary>
        private ItemBatchMode _mode;

        public GarletorTaskFileBatchingAttribute()
        {

        }

        public GarletorTaskFileBatchingAttribute(ItemBatchMode mode)
        {
            this._mode = mode;
        }

        public ItemBatchMode BatchMode
        {
            get
            {
                return this._mode;
            }
            set
            {
                this._mode = value;
            }
        }

    }
}
