using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Receives the host's project and token events (tag events).
    /// </summary>
    public abstract class Events : AddInComponentWithInstance
    {
        public virtual uint OnProjectEvent(PassoloEvent passoloEvent, CPAIProject project)
        {
            return 0;
        }

        public virtual uint OnTokenEvent(PassoloEvent passoloEvent, CPAIProject project, CPAIToken token)
        {
            return 0;
        }
    }
}
