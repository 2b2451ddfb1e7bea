/*
 * Attribute for a task class that holds the name and description it is shown under. Both are set
 * by the constructor and can be changed through the properties. Because Inherited is false,
 * derived classes do not pick it up.
 */
using System;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// The name and description under which a task is shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class GarletorTaskDescriptionAttribute : Attribute
    {
        private string _name;
        private string _description;

        /// <summary>
        /// Neither argument is checked, so a null name or description is kept as null.
        /// </summary>
        public GarletorTaskDescriptionAttribute(string name, string description)
        {
            this._name = name;
            this._description = description;
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                this._description = value;
            }
        }
    }
}
