/*
 * Gives each token-check call a default that returns 0 and changes nothing, so a subclass
 * overrides only the calls it needs. GetCustomCheckOption leaves text exactly as the caller passed
 * it.
 */
using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Manages the Add-In token checks (tag tokencheck).
    /// </summary>
    public abstract class TokenCheck : AddInComponentWithInstance
    {
        public virtual uint BeginCheckTokens(CPAIResource resource, CPAITokenCheck checker)
        {
            return 0;
        }

        public virtual uint CheckToken(CPAIToken token, CPAIResource resource, CPAITokenCheck checker)
        {
            return 0;
        }

        public virtual uint EndCheckTokens(CPAIResource resource, CPAITokenCheck checker)
        {
            return 0;
        }

        public virtual uint GetCustomCheckOption(int check, ref string text)
        {
            return 0;
        }
    }
}
