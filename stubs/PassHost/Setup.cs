// Part of the host stand-in: the host's "set up" of an add-in. It calls PAIFN_Setup on the add-in,
// which shows its setup dialog and returns when the dialog is closed; the host passes no registry
// key.
using System;
using System.Collections.Generic;

namespace PassHost
{
    public static class Setup
    {
        /// <summary>setup [--addin name]: the add-in by name, or the first that has a setup.</summary>
        public static int Run(Host host, List<string> args)
        {
            host.Find("PAIFN_Setup", Parsing.Option(args, "--addin"));
            int result = host.Bridge.Call("PAIFN_Setup", IntPtr.Zero);
            host.Bridge.Call("PAIFN_Exit");
            Console.WriteLine("setup: result {0}", result);
            return result;
        }
    }
}
