using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Manages the Add-In spell checking (tag spelling).
    /// </summary>
    public abstract class Spelling : AddInComponentWithInstance
    {
        public virtual uint GetSpellCheckData(int langid, CPAISpellCheckData data)
        {
            return 0;
        }
    }
}
