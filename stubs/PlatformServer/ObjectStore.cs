// Part of the enterprise/TM server stand-in: the platform objects of an instance - its
// organization, its users, and the TM containers and TMs of the TM store - and the object queries
// the client sends (getgenericinstancedata, ceaf.getobjectids), answered in the object model's own
// XML (GarletorEnterpriseObjectModel).
using System;
using System.Collections.Generic;
using System.Linq;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;

namespace PlatformServer
{
    internal sealed class ObjectStore
    {
        private readonly UserDirectory _users;
        private readonly TranslationMemoryStore _memories;

        public ObjectStore(UserDirectory users, TranslationMemoryStore memories)
        {
            _users = users;
            _memories = memories;
        }

        /// <summary>Every object of the instance, in a new collection.</summary>
        public ICeafObjectCollection GetAll()
        {
            ICeafObjectCollection all = CeafManagers.ObjectModelManager.CreateCeafObjectCollection();
            Guid org = _users.OrganizationId;
            ICeafObject organization = Create(all, "org", org, org, org);
            organization.SetProperty("objName", _users.Instance);
            organization.SetProperty("orgAllowAnon", false);
            foreach (UserAccount account in _users.Users)
            {
                ICeafObject user = Create(all, "usr", account.UniqueId, org, org);
                user.SetProperty("objName", account.Name);
                user.SetProperty("usrUsername", account.Name);
                user.SetProperty("usrEnabled", true);
            }
            _memories.AddObjects(all);
            return all;
        }

        /// <summary>Adds an object to a collection.</summary>
        public static ICeafObject Create(ICeafObjectCollection collection, string objectType, Guid id, Guid parentId, Guid organizationId)
        {
            ICeafObject item = collection.CreateObject(objectType, false, false);
            item.UniqueId = id;
            item.ParentGuid = parentId;
            item.OrganizationGuid = organizationId;
            collection.Add(item);
            return item;
        }

        /// <summary>
        /// The objects a query asks for: of each object type named, the objects with the ids given,
        /// or with none given, those of the query's organization.
        /// </summary>
        public ICeafObjectCollection Query(ICeafQuery query)
        {
            ICeafObjectCollection all = GetAll();
            var wanted = new List<ICeafObject>();
            foreach (ICeafObjectType type in query.ObjectTypes.Values)
            {
                Guid[] ids = type.ObjectIds ?? new Guid[0];
                wanted.AddRange(all.GetObjects(type.ObjectType).Where(o => ids.Length > 0
                    ? ids.Contains(o.UniqueId)
                    : o.OrganizationGuid == query.OrganizationId || query.OrganizationId == Guid.Empty));
            }
            return CeafManagers.ObjectModelManager.CreateCeafObjectCollection(Copy(all, wanted));
        }

        /// <summary>
        /// The ids of the objects of the query's type below its parent: its children, or with the
        /// scope IncludeSubGroups, all its descendants.
        /// </summary>
        public Guid[] GetObjectIds(ICeafQuery query)
        {
            ICeafObjectCollection all = GetAll();
            var ids = new List<Guid>();
            foreach (ICeafObjectType type in query.ObjectTypes.Values)
            {
                ids.AddRange(all.GetObjects(type.ObjectType)
                    .Where(o => query.SearchScope == SearchScope.IncludeSubGroups ? IsBelow(all, o, query.ParentId) : o.ParentGuid == query.ParentId)
                    .Select(o => o.UniqueId));
            }
            return ids.ToArray();
        }

        private static bool IsBelow(ICeafObjectCollection all, ICeafObject item, Guid ancestor)
        {
            for (int depth = 0; item != null && depth < 32; depth++)
            {
                if (item.ParentGuid == ancestor)
                {
                    return true;
                }
                item = item.ParentGuid == item.UniqueId ? null : all.GetObject(item.ParentGuid);
            }
            return false;
        }

        /// <summary>The XML of a collection holding only the given objects.</summary>
        private static string Copy(ICeafObjectCollection all, List<ICeafObject> wanted)
        {
            foreach (Guid id in all.Select(o => o.UniqueId).Except(wanted.Select(o => o.UniqueId)).ToList())
            {
                all.Remove(id);
            }
            return all.ToXml();
        }
    }
}
