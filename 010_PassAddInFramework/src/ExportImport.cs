using Microsoft.Win32;
using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Manages the Add-In export and import (tag exportimport).
    /// </summary>
    public abstract class ExportImport : AddInComponentWithInstance
    {
        public virtual int GetExpImpData(CExpImpData data)
        {
            return 0;
        }

        public virtual int Import(string filename, RegistryKey datakey, CPAIImport import)
        {
            return 0;
        }
    }
}
