using Microsoft.Win32;
using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// The add-in itself (tag addin). Each add-in has exactly one; the other components reach it
    /// through AddInComponentWithInstance.
    /// </summary>
    public abstract class AddIn : AddInComponent
    {
        /// <summary>
        /// Called once the host has created its add-in object; fills the identification the host
        /// shows.
        /// </summary>
        /// <returns>Returns S_OK if successful.</returns>
        public virtual int Initialize(CPAIInit init, CPAIApplicationTools apptools, CPAIAddIn addin)
        {
            return 0;
        }

        public virtual int LoadAddIn()
        {
            return 0;
        }

        /// <summary>
        /// Shows the add-in's setup.
        /// </summary>
        public virtual int Setup(RegistryKey datakey)
        {
            return 0;
        }

        /// <summary>
        /// Returns the text of an error code that the add-in returned.
        /// </summary>
        public virtual int GetErrorText(long err, ref string text)
        {
            return 0;
        }

        public virtual int Exit()
        {
            return 0;
        }

        public virtual int ExportSettings(string path, enmExpSettingsReasons reason)
        {
            return 0;
        }

        public virtual int ImportSettings(string path, enmExpSettingsReasons reason)
        {
            return 0;
        }

        /// <summary>
        /// Aborts the asynchronous function started under the cookie.
        /// </summary>
        public virtual int AbortFunction(int cookie)
        {
            return 0;
        }
    }
}
