/*
 * Resolves an assembly request by probing file names built from the requested simple name, first
 * through the probe paths and then through the native loader if one is set. Names that fail every
 * attempt are cached, so later requests for them return null at once.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;

internal partial class AssemblyResolver
{
    private System.Collections.Hashtable failedNames;

    private StringCollection probePaths;

    private unsafe NativeLoader* nativeLoader;

    public unsafe Assembly ResolveAssembly(object sender, ResolveEventArgs args)
    {
        new AssemblyName();
        string text = args.Name;
        string text2 = text;
        if (this.failedNames.ContainsKey(text))
        {
            return null;
        }
        int num = text.IndexOf(',');
        if (num >= 0)
        {
            text2 = text.Substring(0, num) + ".dll";
        }
        Assembly assembly = this.LoadFromProbePaths(text2);
        if (assembly != null)
        {
            return assembly;
        }
        if (num < 0)
        {
            this.failedNames[text] = null;
            return null;
        }
        // num equals the simple name's length, so this cuts "Foo.dll" back to "Foo" before adding
        // ".exe".
        text2 = text2.Substring(0, num) + ".exe";
        assembly = this.LoadFromProbePaths(text2);
        if (assembly != null)
        {
            return assembly;
        }
        // The native loader tries the .exe name first and then goes back to the .dll name.
        if (this.nativeLoader != null)
        {
            assembly = this.LoadFromNativeLoader(text2);
            if (assembly != null)
            {
                return assembly;
            }
            text2 = text2.Substring(0, num) + ".dll";
            assembly = this.LoadFromNativeLoader(text2);
            if (assembly != null)
            {
                return assembly;
            }
        }
        this.failedNames[text] = null;
        return null;
    }
}
