// Part of the enterprise/TM server stand-in: the TM containers and server-based TMs of the data
// folder, and the garletor.tm.* handlers (TMServerApi's TMMessageHandlers) that a client of
// server-based TMs sends: list TMs (by organization, id, container, name), search segments, search
// text, add units, count units. Each container is a folder <data folder>/containers/<container>,
// each TM a file <TM name>.tm in it: a file of the language platform's file-based TM store, which
// keeps the units and searches them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryImpl;
using Garletor.TMServer.Api;
using Garletor.TMServer.Entities;
using Garletor.TMServer.Entities.ObjectModel;

namespace PlatformServer
{
    internal sealed class TranslationMemoryStore
    {
        private const string ContainerType = "garletor.tmserver.tmct";
        private const string MemoryType = "garletor.tmserver.tm";

        private readonly string _folder;
        private readonly Guid _organizationId;
        private readonly Dictionary<string, API> _stores = new Dictionary<string, API>(StringComparer.OrdinalIgnoreCase);

        public TranslationMemoryStore(string dataFolder, Guid organizationId)
        {
            _folder = Path.Combine(dataFolder, "containers");
            _organizationId = organizationId;
        }

        private sealed class Memory
        {
            public string Container;
            public Guid ContainerId;
            public API Store;
            public TranslationMemorySetup Setup;
        }

        /// <summary>The TMs of the data folder as they are now.</summary>
        private List<Memory> GetMemories()
        {
            var memories = new List<Memory>();
            if (!Directory.Exists(_folder))
            {
                return memories;
            }
            foreach (string container in Directory.GetDirectories(_folder).OrderBy(d => d, StringComparer.Ordinal))
            {
                foreach (string file in Directory.GetFiles(container, "*.tm").OrderBy(f => f, StringComparer.Ordinal))
                {
                    API store;
                    lock (_stores)
                    {
                        if (!_stores.TryGetValue(file, out store))
                        {
                            store = new API(new Dictionary<string, string> { { "file", file } });
                            _stores.Add(file, store);
                        }
                    }
                    string name = Path.GetFileName(container);
                    memories.Add(new Memory { Container = name, ContainerId = ContainerId(name), Store = store, Setup = store.GetTranslationMemories(null, false)[0] });
                }
            }
            return memories;
        }

        private static Guid ContainerId(string name)
        {
            return UserDirectory.StableGuid("tmct:" + name.ToLowerInvariant());
        }

        /// <summary>Adds the containers and TMs to the instance's objects.</summary>
        public void AddObjects(ICeafObjectCollection all)
        {
            if (Directory.Exists(_folder))
            {
                foreach (string container in Directory.GetDirectories(_folder))
                {
                    AddContainer(all, Path.GetFileName(container));
                }
            }
            foreach (Memory memory in GetMemories())
            {
                AddMemory(all, memory);
            }
        }

        private ICeafObject AddContainer(ICeafObjectCollection collection, string name)
        {
            ICeafObject container = ObjectStore.Create(collection, ContainerType, ContainerId(name), _organizationId, _organizationId);
            container.SetProperty("objName", name);
            container.SetProperty("tmctDbName", name);
            return container;
        }

        private ICeafObject AddMemory(ICeafObjectCollection collection, Memory memory)
        {
            ICeafObject tm = ObjectStore.Create(collection, MemoryType, memory.Setup.ResourceId.Guid, _organizationId, _organizationId);
            tm.SetProperty("objName", memory.Setup.Name);
            if (!string.IsNullOrEmpty(memory.Setup.Description))
            {
                tm.SetProperty("objDesc", memory.Setup.Description);
            }
            tm.SetProperty("tuCount", memory.Store.GetTuCount(null, memory.Setup.ResourceId));
            tm.SetRelatedObjectId("tmContainer", memory.ContainerId);
            return tm;
        }

        /// <summary>What the client knows a server TM by: its setup, with the TM, its container and its organization as objects.</summary>
        private CeafTranslationMemorySetup ToSetup(Memory memory)
        {
            new TMSecurityContext(_organizationId, MemoryType, memory.Setup.ResourceId.Guid).AssertPermission("view");
            var setup = new CeafTranslationMemorySetup
            {
                OrganizationId = _organizationId,
                ContainerHostId = _organizationId,
                ContainerId = memory.ContainerId,
                TranslationMemorySetup = memory.Setup
            };
            AddMemory(setup.CeafObjects, memory);
            AddContainer(setup.CeafObjects, memory.Container);
            ObjectStore.Create(setup.CeafObjects, "org", _organizationId, _organizationId, _organizationId);
            return setup;
        }

        /// <summary>The TM a request names, after checking that the user holds the role on it.</summary>
        private Memory Find(TMToken token, string role)
        {
            token.SecurityContext.AssertPermission(role);
            Memory memory = GetMemories().FirstOrDefault(m => m.Setup.ResourceId.Guid == token.TranslationMemoryGuid);
            if (memory == null)
            {
                throw new ArgumentException("No TM has the id " + token.TranslationMemoryGuid + ".");
            }
            return memory;
        }

        private List<CeafTranslationMemorySetup> Select(ObjectQueryFilter filter, Func<Memory, bool> match)
        {
            return GetMemories()
                .Where(m => filter.ByOrganizationId == _organizationId && match(m))
                .Select(ToSetup)
                .ToList();
        }

        public void AddHandlers(IDictionary<string, Func<Message, object>> handlers)
        {
            handlers.Add(TMMessageHandlers.GetTranslationMemoriesByOrganization, m => Select(m.GetBody<ObjectQueryFilter>(), tm => true));
            handlers.Add(TMMessageHandlers.GetTranslationMemoriesById, m =>
            {
                var filter = m.GetBody<ObjectQueryFilter>();
                return Select(filter, tm => tm.Setup.ResourceId.Guid == filter.ByObjectId);
            });
            handlers.Add(TMMessageHandlers.GetTranslationMemoriesByContainer, m =>
            {
                var filter = m.GetBody<ObjectQueryFilter>();
                return Select(filter, tm => tm.ContainerId == filter.ByObjectId);
            });
            handlers.Add(TMMessageHandlers.GetTranslationMemoriesByName, m =>
            {
                var filter = m.GetBody<ObjectQueryFilter>();
                return Select(filter, tm => (filter.StringFilters ?? new string[0]).Contains(tm.Setup.Name, StringComparer.OrdinalIgnoreCase));
            });
            handlers.Add(TMMessageHandlers.SearchSegments, m =>
            {
                var search = m.GetBody<TMSegmentSearch>();
                Memory tm = Find(search, "view");
                return new TMSearchResultsCollection { Items = search.Segments.Select(s => tm.Store.SearchSegment(null, tm.Setup.ResourceId, search.Settings, s)).ToArray() };
            });
            handlers.Add(TMMessageHandlers.SearchText, m =>
            {
                var search = m.GetBody<TMSegmentSearch>();
                Memory tm = Find(search, "view");
                return new TMSearchResultsCollection { Items = new[] { tm.Store.SearchText(null, tm.Setup.ResourceId, search.Settings, search.Text) } };
            });
            handlers.Add(TMMessageHandlers.AddTranslationUnits, m =>
            {
                var import = m.GetBody<TMTranslationUnitImport>();
                Memory tm = Find(import, "add");
                return new TMImportResultCollection { Items = tm.Store.AddTranslationUnits(null, tm.Setup.ResourceId, import.Items, import.ImportSettings) };
            });
            handlers.Add(TMMessageHandlers.GetTranslationUnitCount, m =>
            {
                Memory tm = Find(m.GetBody<TMToken>(), "view");
                return new TMOperationReport { Count = tm.Store.GetTuCount(null, tm.Setup.ResourceId), Success = true };
            });
        }

        /// <summary>
        /// Makes a TM in a container of a data folder, with the units of a file of
        /// "source&lt;TAB&gt;target" lines; returns the number of units added.
        /// </summary>
        public static int Create(string dataFolder, string container, string name, string sourceCulture, string targetCulture, string unitsFile)
        {
            string folder = Path.Combine(dataFolder, "containers", container);
            Directory.CreateDirectory(folder);
            var store = new API(new Dictionary<string, string> { { "file", Path.Combine(folder, name + ".tm") }, { "create", "true" } });
            store.CreateSchema(null);
            CultureInfo source = CultureInfo.GetCultureInfo(sourceCulture);
            CultureInfo target = CultureInfo.GetCultureInfo(targetCulture);
            PersistentObjectToken id = store.CreateTranslationMemory(null, new TranslationMemorySetup { Name = name, LanguageDirection = new LanguagePair(source, target) });
            if (unitsFile == null)
            {
                return 0;
            }
            var units = new List<TranslationUnit>();
            foreach (string line in File.ReadAllLines(unitsFile, Encoding.UTF8))
            {
                string[] fields = line.Split('\t');
                if (fields.Length >= 2)
                {
                    units.Add(new TranslationUnit(Segment(source, fields[0]), Segment(target, fields[1])));
                }
            }
            return store.AddTranslationUnits(null, id, units.ToArray(), new ImportSettings()).Count(r => r.Action != Garletor.LanguagePlatform.TranslationMemory.Action.Error);
        }

        private static Segment Segment(CultureInfo culture, string text)
        {
            var segment = new Segment(culture);
            segment.Add(text);
            return segment;
        }
    }
}
