using System;
using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Provides data to attach to PAI created objects.
    /// </summary>
    /// <typeparam name="T">The PAI object to attach data to.</typeparam>
    public abstract class DataAttachment<T> where T : CPAIWrapperBase
    {
        private T _item = null;

        /// <summary>
        /// Retrieves the attached item.
        /// </summary>
        protected T Item
        {
            get { return _item; }
        }

        /// <summary>
        /// Attaches a property.
        /// </summary>
        /// <param name="item">The PAI object to attach the data to.</param>
        public void Attach(T item)
        {
            // Later calls are ignored once attached. Passing null leaves the attachment
            // unattached.
            if (!IsAttached)
            {
                _item = item;
            }
        }

        /// <summary>
        /// Determines whether a PAI object has already been attached to the instance.
        /// </summary>
        public bool IsAttached
        {
            get { return (_item != null); }
        }

        /// <summary>
        /// Sets a property.
        /// </summary>
        /// <param name="property">The property name.</param>
        /// <param name="value">THe property value.</param>
        protected abstract void SetProperty(string property, string value);

        /// <summary>
        /// Sets a property.
        /// </summary>
        /// <param name="property">The property name.</param>
        /// <param name="value">The property value.</param>
        protected abstract void SetProperty(string property, int value);

        /// <summary>
        /// Retrieves a property.
        /// </summary>
        /// <param name="property">The name of the property.</param>
        protected abstract object GetProperty(string property);
    }

    /// <summary>
    /// Attaches a property to a PAI resource.
    /// </summary>
    public class ResourceAttachment : DataAttachment<CPAIResource>
    {
        /// <summary>
        /// These overrides dereference Item, so calling them before Attach throws a
        /// NullReferenceException.
        /// </summary>
        protected override void SetProperty(string property, string value)
        {
            Item.SetProperty(property, value);
        }

        protected override object GetProperty(string property)
        {
            return Item.GetProperty(property);
        }

        protected override void SetProperty(string property, int value)
        {
            Item.SetProperty(property, value);
        }
    }

    /// <summary>
    /// Attaches a property to a PAI token.
    /// </summary>
    public class PslTokenAttachment : DataAttachment<CPAIToken>
    {
        protected override void SetProperty(string property, string value)
        {
            Item.SetProperty(property, value);
        }

        protected override object GetProperty(string property)
        {
            // Tokens read the property with PropSelectionType.Array, while resources use the
            // single-argument form.
            return Item.GetProperty(property, PropSelectionType.Array);
        }

        protected override void SetProperty(string property, int value)
        {
            Item.SetProperty(property, value);
        }
    }
}
