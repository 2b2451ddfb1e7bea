// Part of the host stand-in: the host's side of starting add-ins. It hands the bridge its
// application tools, enumerates the add-ins, switches to each, reads its interface version, hands
// it the add-in object and asks which PAIFN functions it implements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Pass.AddIn.Core;

namespace PassHost
{
    /// <summary>The host's application tools: everything an add-in sends back is printed.</summary>
    public partial class HostApplicationTools : IApplicationToolsHost
    {
        public readonly List<string> Log = new List<string>();

        public void WriteLog(string text, ATLogType type)
        {
            Print(string.Format("log {0}: {1}", type, text));
        }

        /// <summary>
        /// Answers that come later have no end mark: waits until nothing has come for
        /// afterAnswer since the last line, or for beforeAnswer while none has come yet (30
        /// seconds at most).
        /// </summary>
        public void WaitForResults(TimeSpan beforeAnswer, TimeSpan afterAnswer)
        {
            int first = Log.Count;
            int count = first;
            DateTime quiet = DateTime.Now;
            DateTime end = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < end && DateTime.Now - quiet < (count == first ? beforeAnswer : afterAnswer))
            {
                if (Log.Count != count)
                {
                    count = Log.Count;
                    quiet = DateTime.Now;
                }
                Thread.Sleep(50);
            }
        }

        public void Print(string line)
        {
            lock (Log)
            {
                Log.Add(line);
                Console.WriteLine(line);
            }
        }
    }

    /// <summary>What the host knows of one add-in.</summary>
    public class AddInEntry
    {
        public int Index;
        public string Path;
        public int[] Version = new int[13];
        public Dictionary<string, object> Init = new Dictionary<string, object>();
        public List<string> Implemented = new List<string>();

        public bool Implements(string function)
        {
            return Implemented.Contains(function);
        }
    }

    public class Host
    {
        /// <summary>The entry points that every add-in has; they are not asked about.</summary>
        private static readonly string[] FrameworkEntries = { "PAIFN_DisregardFunction", "PAIFN_EnumAddIns", "PAIFN_LoadAddIn", "PAIFN_SwitchAddIn" };

        public readonly string Folder;
        public readonly Bridge Bridge;
        public readonly HostApplicationTools Tools;
        public readonly IntPtr ToolsPtr;
        public readonly List<AddInEntry> AddIns = new List<AddInEntry>();

        public Host(string folder, HostApplicationTools tools)
        {
            Folder = folder;
            Bridge = new Bridge(folder);
            Tools = tools;
            ToolsPtr = Bridge.Handle(tools);
        }

        /// <summary>Starts every add-in below the bridge, as the host does at its start.</summary>
        public void Start()
        {
            // The application tools go in first, with no add-in selected, so that enumeration
            // can log.
            Bridge.Call("PAIFN_SwitchAddIn", uint.MaxValue);
            Bridge.Call("PAIFN_Initialize", IntPtr.Zero, ToolsPtr, IntPtr.Zero);
            IntPtr info = Marshal.AllocHGlobal(4 + 300 * 2);
            try
            {
                for (int i = 0; Bridge.Call("PAIFN_EnumAddIns", i, info) == 0; i++)
                {
                    AddInEntry entry = new AddInEntry();
                    entry.Index = Marshal.ReadInt32(info);
                    entry.Path = Marshal.PtrToStringUni(info + 4);
                    AddIns.Add(entry);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(info);
            }
            List<string> entryPoints = Bridge.EntryPoints();
            foreach (AddInEntry entry in AddIns)
            {
                Load(entry, entryPoints);
            }
        }

        private void Load(AddInEntry entry, List<string> entryPoints)
        {
            Switch(entry);
            IntPtr version = Marshal.AllocHGlobal(13 * 4);
            Bridge.Call("PAIFN_LoadAddIn", version);
            Marshal.Copy(version, entry.Version, 0, 13);
            Marshal.FreeHGlobal(version);

            string dataFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(entry.Path), "data");
            Bridge.Call("PAIFN_Initialize", Bridge.Handle(entry.Init), ToolsPtr, Bridge.Handle(new HostAddIn(dataFolder)));

            foreach (string function in entryPoints)
            {
                if (Array.IndexOf(FrameworkEntries, function) >= 0)
                {
                    continue;
                }
                IntPtr name = Bridge.String(function);
                IntPtr disregard = Marshal.AllocHGlobal(4);
                Marshal.WriteInt32(disregard, 1);
                Bridge.Call("PAIFN_DisregardFunction", name, disregard);
                if (Marshal.ReadInt32(disregard) == 0)
                {
                    entry.Implemented.Add(function);
                }
                Marshal.FreeHGlobal(disregard);
                Marshal.FreeHGlobal(name);
            }
        }

        public void Switch(AddInEntry entry)
        {
            Bridge.Call("PAIFN_SwitchAddIn", (uint)entry.Index);
        }

        /// <summary>
        /// The add-in that implements a function; with a name given, the one whose assembly or
        /// ident holds it.
        /// </summary>
        public AddInEntry Find(string function, string name)
        {
            foreach (AddInEntry entry in AddIns)
            {
                if (!entry.Implements(function))
                {
                    continue;
                }
                if (name == null || entry.Path.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0
                    || (entry.Init.ContainsKey("Ident") && ((string)entry.Init["Ident"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    Switch(entry);
                    return entry;
                }
            }
            throw new InvalidOperationException("No add-in implements " + function + (name == null ? "" : " with the name " + name));
        }
    }

    /// <summary>The host's object for one add-in.</summary>
    public partial class HostAddIn
    {
        public readonly string DataFolder;

        public HostAddIn(string dataFolder)
        {
            DataFolder = dataFolder;
        }
    }
}
