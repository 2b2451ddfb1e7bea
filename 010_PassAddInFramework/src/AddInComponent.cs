using System;
using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Base of every add-in component. AddInDescriptor sets the host objects on each request, and
    /// raises ComponentCreated once, after the first request has set them.
    /// </summary>
    public abstract class AddInComponent : MarshalByRefObject
    {
        private CPAIApplicationTools _applicationTools = null;
        private CPAIAddIn _paiAddIn = null;
        private int _addInIndex = -1;
        private AppDomain _defaultDomain = null;

        /// <summary>
        /// Raised once per instance, when the framework has handed it the host objects.
        /// </summary>
        public event EventHandler<EventArgs> ComponentCreated;

        /// <summary>
        /// The host's application tools: logging and sending results back.
        /// </summary>
        public CPAIApplicationTools ApplicationTools
        {
            get { return _applicationTools; }
            set { _applicationTools = value; }
        }

        /// <summary>
        /// The host's object for this add-in.
        /// </summary>
        public CPAIAddIn PAIAddIn
        {
            get { return _paiAddIn; }
            set { _paiAddIn = value; }
        }

        /// <summary>
        /// The index under which the host addresses this add-in.
        /// </summary>
        public int AddInIndex
        {
            get { return _addInIndex; }
            set { _addInIndex = value; }
        }

        /// <summary>
        /// The domain the framework runs in.
        /// </summary>
        public AppDomain DefaultDomain
        {
            get { return _defaultDomain; }
            set { _defaultDomain = value; }
        }

        internal void OnComponentCreated()
        {
            EventHandler<EventArgs> handler = ComponentCreated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A component that also gets its add-in's AddIn component.
    /// </summary>
    public abstract class AddInComponentWithInstance : AddInComponent
    {
        private AddIn _addInInstance = null;

        public AddIn AddInInstance
        {
            get { return _addInInstance; }
            set { _addInInstance = value; }
        }
    }
}
