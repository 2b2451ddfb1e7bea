/*
 * Attaches a TaskThreadModel value to a class for reflection to read; it applies once per class
 * and is inherited by subclasses.
 */
using System;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class GarletorTaskThreadModelAttribute : Attribute
    {
        private TaskThreadModel _model;

        /// <summary>
        /// This form leaves the model at the enum's zero value unless the TaskThreadModel named
        /// property is given in the attribute usage.
        /// </summary>
        public GarletorTaskThreadModelAttribute()
        {

        }

        public GarletorTaskThreadModelAttribute(TaskThreadModel taskThreadModel)
        {
            this._model = taskThreadModel;
        }

        public TaskThreadModel TaskThreadModel
        {
            get
            {
                return this._model;
            }
            set
            {
                this._model = value;
            }
        }
    }
}
