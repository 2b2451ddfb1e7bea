/*
 * Tests for the add-in framework. ConfigFileInfo turns a .paiconfig file into component
 * definitions. ComponentLoader lists the methods a class overrides from a base component type.
 * Host starts the bridge, which finds add-ins below its own folder and passes calls into them.
 * BridgeTests rebuilds the testaddins folder before each test with one good config, one disabled
 * config and one malformed config, then deletes the folder afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Pass.AddIn.Core;
using Pass.AddIn.Framework;
using PassHost;
using Xunit;

namespace Internal.Tests
{
    public class ConfigFileInfoTests
    {
        [Fact]
        public void RootIsTheFirstTopLevelAddinElementInAnyCase()
        {
            // The XML declaration and the comment before the root are skipped; "AddIn" is accepted
            // as the root even though "addin" is used elsewhere, so the root name is matched
            // without regard to case.
            string file = Configs.Write("root", "<?xml version=\"1.0\"?><!-- c --><AddIn class=\"A\" assembly=\"a.dll\" />");
            ConfigFileInfo info = new ConfigFileInfo(file);
            Assert.Equal("AddIn", info.Components[0].Name);
            Assert.IsType<AddInComponentDefinition>(info.Components[0]);
            // AddInPath is the folder that holds the config file.
            Assert.Equal(Path.GetDirectoryName(file), info.AddInPath);

            // A root other than addin throws a plain Exception even when an addin element sits
            // inside it, while a missing class attribute throws InvalidConfigFileException.
            Assert.Throws<Exception>(() => new ConfigFileInfo(Configs.Write("noroot", "<settings><addin class=\"A\" /></settings>")));
            Assert.Throws<InvalidConfigFileException>(() => new ConfigFileInfo(Configs.Write("noclass", "<addin assembly=\"a.dll\" />")));
        }

        [Fact]
        public void ChildrenFollowTheTagOrderAndOnlyTheFirstOfATagCounts()
        {
            // Components come in a fixed tag order, the root first, then parser, then
            // translations, rather than document order; the unknown tag is dropped and the second
            // parser element is ignored.
            string file = Configs.Write("order", "<addin class=\"A\"><translations class=\"T\" /><unknown class=\"U\" /><Parser class=\"P1\" /><parser class=\"P2\" /></addin>");
            ConfigFileInfo info = new ConfigFileInfo(file);
            Assert.Equal(new[] { "A", "P1", "T" }, info.Components.ConvertAll(c => c.ClassName).ToArray());
            // Definitions keep the tag as written, here "Parser", and GetDefinition matches that
            // exactly, so lower-case "parser" finds nothing even though tags are recognized
            // regardless of case.
            Assert.Null(info.GetDefinition("parser"));
            Assert.Equal("P1", info.GetDefinition("Parser").ClassName);
        }

        [Fact]
        public void EnabledUnlessNotTrueAndIsolatedOnlyWhenTrue()
        {
            AddInComponentDefinition plain = (AddInComponentDefinition)new ConfigFileInfo(Configs.Write("plain", "<addin class=\"A\" />")).Components[0];
            Assert.True(plain.Enabled);
            Assert.False(plain.Isolate);
            // "no" disables the add-in because anything but true does, and "TRUE" still turns
            // isolation on.
            AddInComponentDefinition set = (AddInComponentDefinition)new ConfigFileInfo(Configs.Write("set", "<addin class=\"A\" enabled=\"no\" isolate=\"TRUE\" />")).Components[0];
            Assert.False(set.Enabled);
            Assert.True(set.Isolate);
        }
    }

    public class ComponentLoaderTests
    {
        [Fact]
        public void ListsMethodsTheClassOrAnIntermediateClassOverrides()
        {
            // TestParser overrides ParseFile but not EditCustomFileOptions, so only the overridden
            // method is listed.
            ComponentLoader loader = new ComponentLoader(typeof(TestParser), typeof(Parser), 0);
            Assert.Contains("ParseFile", loader.ImplementationList);
            Assert.DoesNotContain("EditCustomFileOptions", loader.ImplementationList);

            // DerivedParser declares nothing, yet ParseFile is listed because TestParser, between
            // it and Parser, overrides it.
            Assert.Equal(new[] { "ParseFile" }, new ComponentLoader(typeof(DerivedParser), typeof(Parser), 0).ImplementationList);
            // TestAddIn does not derive from Parser, so nothing is implemented and the list is
            // empty.
            ComponentLoader unrelated = new ComponentLoader(typeof(TestAddIn), typeof(Parser), 0);
            Assert.False(unrelated.ImplementsBaseComponent);
            Assert.Empty(unrelated.ImplementationList);
            Assert.Throws<ArgumentException>(() => new ComponentLoader(typeof(TestParser), null, 0));
        }
    }

    public class BridgeTests : IDisposable
    {
        public BridgeTests()
        {
            // Clearing leftovers first keeps extra configs from an interrupted run out of the
            // single add-in the tests expect.
            if (Directory.Exists(Configs.Root))
            {
                Directory.Delete(Configs.Root, true);
            }
            Configs.Write("good", "<addin class=\"Internal.Tests.TestAddIn\" assembly=\"" + Configs.Assembly + "\"><parser class=\"Internal.Tests.TestParser\" /><tools class=\"Internal.Tests.TestTools\" /></addin>");
            Configs.Write("off", "<addin class=\"Internal.Tests.TestAddIn\" assembly=\"" + Configs.Assembly + "\" enabled=\"false\" />");
            // This config has no closing bracket, so detection fails on it and logs an error,
            // which the first bridge test checks.
            Configs.Write("broken", "<addin class=\"Internal.Tests.TestAddIn\"");
        }

        public void Dispose()
        {
            Directory.Delete(Configs.Root, true);
        }

        [Fact]
        public void HostEnumeratesSwitchesAndLoadsTheAddInsBelowTheBridge()
        {
            // The host is given the folder of the assembly holding AddInManager, which is the
            // folder Configs.Root lies below.
            Host host = new Host(Path.GetDirectoryName(typeof(AddInManager).Assembly.Location), new HostApplicationTools());
            host.Start();

            // Only the good config shows up: "off" is disabled and "broken" cannot be read.
            AddInEntry entry = Assert.Single(host.AddIns);
            Assert.Equal(0, entry.Index);
            Assert.Equal(Configs.Assembly, entry.Path);
            Assert.Equal(new[] { 83, 83, 83, 83, 83, 83, 83, 83, 83, 83, 0, 0, 0 }, entry.Version);
            Assert.Equal("Test add-in", entry.Init["Ident"]);
            // Implemented names are method names prefixed with PAIFN_: Initialize comes from
            // TestAddIn, ParseFile from TestParser, and Translate is absent because there is no
            // translations component.
            Assert.Contains("PAIFN_ParseFile", entry.Implemented);
            Assert.Contains("PAIFN_Initialize", entry.Implemented);
            Assert.DoesNotContain("PAIFN_Translate", entry.Implemented);
            Assert.Contains(host.Tools.Log, line => line.StartsWith("log atlogError: Error while detecting Add-Ins."));
        }

        [Fact]
        public void TaggingDataFillsTheHostsStruct()
        {
            Host host = new Host(Path.GetDirectoryName(typeof(AddInManager).Assembly.Location), new HostApplicationTools());
            host.Start();
            // The single add-in is switched to before calling into it.
            host.Switch(Assert.Single(host.AddIns));
            Dictionary<string, object> data = new Dictionary<string, object>();

            // The dictionary is handed over through Bridge.Handle; TestTools reaches it through
            // the tagging struct's pointer and writes the format 3 into it.
            Assert.Equal(0, host.Bridge.Call("PAIFN_ToolGetTaggingData", 3, host.Bridge.Handle(data)));
            Assert.Equal(3, data["Format"]);
        }

        [Fact]
        public void IndexRulesOfTheManager()
        {
            HostApplicationTools tools = new HostApplicationTools();
            CPAIApplicationTools appTools = new CPAIApplicationTools();
            // The tools object is reached by AddInManager through the IntPtr of a GCHandle
            // allocated for it.
            appTools.Attach(GCHandle.ToIntPtr(GCHandle.Alloc(tools)));
            AddInManager.SetAddInRootPath(Configs.Root);
            AddInManager.DetermineAddIns(appTools);

            // Index -1 is not disregarded; index 1 lies past the only add-in and is; index 0 keeps
            // ParseFile, which it implements, and disregards Translate, which it does not.
            Assert.False(AddInManager.DisregardMethod(-1, "Anything"));
            Assert.True(AddInManager.DisregardMethod(1, "ParseFile"));
            Assert.False(AddInManager.DisregardMethod(0, "ParseFile"));
            Assert.True(AddInManager.DisregardMethod(0, "Translate"));

            tools.Log.Clear();
            // Index -1 returns null without logging, while the out-of-range index 5 returns null
            // and logs an error.
            Assert.Null(AddInManager.RequestAddInComponent<Parser>(-1));
            Assert.Empty(tools.Log);
            Assert.Null(AddInManager.RequestAddInComponent<Parser>(5));
            Assert.Contains(tools.Log, line => line.Contains("Error while requesting Add-In Component."));
            // Index 0 has no translations component, so the request gives null, while its parser
            // comes back as a TestParser.
            Assert.Null(AddInManager.RequestAddInComponent<Pass.AddIn.Framework.Translations>(0));
            Assert.IsType<TestParser>(AddInManager.RequestAddInComponent<Parser>(0));
            Assert.Null(AddInManager.GetAddInToken(1));
        }
    }
}
