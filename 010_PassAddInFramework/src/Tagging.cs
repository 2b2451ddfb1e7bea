using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Manages the Add-In tagging (tag tagging). A null result tells the host that nothing was
    /// tagged.
    /// </summary>
    public abstract class Tagging : AddInComponentWithInstance
    {
        public virtual string TagString(string str, enmTagReasons reason, int flags)
        {
            return null;
        }

        public virtual string UntagString(string taggedStr, enmTagReasons reason, int flags)
        {
            return null;
        }
    }
}
