/*
 * Components loaded by the add-in tests: an add-in whose Initialize sets its ident, a parser that
 * overrides only ParseFile, tools that write into a dictionary reached through the tagging struct,
 * and a parser subclass that adds nothing. Configs writes config files for them below the bridge's
 * folder. The tests share that folder and AddInManager's static members, so the assembly turns off
 * test parallelization.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Pass.AddIn.Core;
using Pass.AddIn.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Internal.Tests
{
    public class TestAddIn : AddIn
    {
        public override int Initialize(CPAIInit init, CPAIApplicationTools apptools, CPAIAddIn addin)
        {
            // The bridge test reads this value back through the add-in entry's Init["Ident"].
            init.Ident = "Test add-in";
            return 0;
        }
    }

    public class TestParser : Parser
    {
        public override long ParseFile(string filename, enmParsingTypes action, CPAICustomFile customFile)
        {
            return 0;
        }
    }

    /// <summary>Fills the host's tagging struct it is handed with the format.</summary>
    public class TestTools : Tools
    {
        /// <summary>
        /// GetPtr returns the IntPtr of the GCHandle made by the host's Bridge.Handle, and its
        /// Target is the test's dictionary.
        /// </summary>
        public override uint GetTaggingData(int tagFormat, ref CPAITagging tagging)
        {
            ((IDictionary<string, object>)GCHandle.FromIntPtr(tagging.GetPtr()).Target)["Format"] = tagFormat;
            return 0;
        }
    }

    /// <summary>Overrides ParseFile through an intermediate class only.</summary>
    public class DerivedParser : TestParser
    {
    }

    /// <summary>Writes add-in config files below the bridge's folder, as an install does.</summary>
    public static class Configs
    {
        /// <summary>
        /// Root lies below the folder of the assembly holding AddInManager, which is where the host
        /// and the manager look for add-ins.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetDirectoryName(typeof(AddInManager).Assembly.Location), "testaddins");

        public static string Write(string folder, string xml)
        {
            string dir = Path.Combine(Root, folder);
            Directory.CreateDirectory(dir);
            // Each file takes its folder's name plus the .paiconfig extension.
            string file = Path.Combine(dir, folder + ".paiconfig");
            File.WriteAllText(file, xml);
            return file;
        }

        /// <summary>
        /// The location of this test assembly, which the configs put in their assembly attribute so
        /// the test classes here can be loaded.
        /// </summary>
        public static string Assembly
        {
            get { return typeof(TestAddIn).Assembly.Location; }
        }
    }
}
