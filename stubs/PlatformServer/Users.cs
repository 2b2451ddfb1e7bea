// Part of the enterprise/TM server stand-in: the users of an instance, read from a users file, and
// the authentication and authorization plug-ins through which the platform's identity classes
// (BelroTecSecurity) check a log-on and read a user's permissions.
//
// Users file: one user a line, "<name> <password> [<role> ...]" separated by blanks; a role (view,
// add, edit, delete) is granted on every object type the server keeps; no role given means "view".
// Empty lines and lines starting with '#' are skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using BelroTec.Api.Security;

namespace PlatformServer
{
    /// <summary>One user of the users file.</summary>
    public sealed class UserAccount
    {
        public string Name;
        public string Password;
        public Guid UniqueId;
        public int Id;
        public string[] Roles;
    }

    /// <summary>The users of one instance, in one organization.</summary>
    public sealed class UserDirectory
    {
        /// <summary>The object types whose permissions a user's roles grant.</summary>
        public static readonly string[] ObjectTypes = { "org", "usr", "garletor.tmserver.tmct", "garletor.tmserver.tm" };

        private static readonly Dictionary<string, UserDirectory> _instances = new Dictionary<string, UserDirectory>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<string, UserAccount> _users = new Dictionary<string, UserAccount>(StringComparer.OrdinalIgnoreCase);

        public UserDirectory(string instance, string usersFile)
        {
            Instance = instance;
            OrganizationId = StableGuid("org:" + instance);
            Timestamp = File.GetLastWriteTimeUtc(usersFile).Ticks;
            foreach (string line in File.ReadAllLines(usersFile, Encoding.UTF8))
            {
                string[] fields = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length < 2 || fields[0].StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                _users[fields[0]] = new UserAccount
                {
                    Name = fields[0],
                    Password = fields[1],
                    UniqueId = StableGuid("usr:" + instance + "/" + fields[0].ToLowerInvariant()),
                    Id = _users.Count + 1,
                    Roles = fields.Length > 2 ? fields.Skip(2).Select(r => r.ToLowerInvariant()).ToArray() : new[] { "view" }
                };
            }
        }

        public string Instance { get; private set; }

        public Guid OrganizationId { get; private set; }

        /// <summary>When the users file was written: the time of every user's permissions.</summary>
        public long Timestamp { get; private set; }

        public IEnumerable<UserAccount> Users
        {
            get { return _users.Values; }
        }

        /// <summary>Makes the users answer the plug-ins for their instance.</summary>
        public void Register()
        {
            lock (_instances)
            {
                _instances[Instance] = this;
            }
        }

        public void Unregister()
        {
            lock (_instances)
            {
                _instances.Remove(Instance);
            }
        }

        public static UserDirectory Get(string instance)
        {
            lock (_instances)
            {
                UserDirectory directory;
                if (instance == null || !_instances.TryGetValue(instance, out directory))
                {
                    throw new InvalidOperationException("No instance named '" + instance + "' is served.");
                }
                return directory;
            }
        }

        public UserAccount Find(string name)
        {
            UserAccount account;
            return name != null && _users.TryGetValue(name, out account) ? account : null;
        }

        public UserAccount Find(Guid id)
        {
            return _users.Values.FirstOrDefault(u => u.UniqueId == id);
        }

        /// <summary>The user's permissions document (the schema BelroTecSecurity's Roles.xsd gives).</summary>
        public string GetPermissionsXml(Guid userId)
        {
            UserAccount account = Find(userId);
            if (account == null)
            {
                throw new ArgumentException("No user has the id " + userId + ".");
            }
            var doc = new XmlDocument();
            XmlElement org = (XmlElement)doc.AppendChild(doc.CreateElement("Data"))
                .AppendChild(doc.CreateElement("Usr"))
                .AppendChild(doc.CreateElement("Org"));
            org.SetAttribute("id", "1");
            org.SetAttribute("guid", OrganizationId.ToString().ToUpperInvariant());
            int pid = 0;
            foreach (string objectType in ObjectTypes)
            {
                XmlElement type = (XmlElement)org.AppendChild(doc.CreateElement("ObjType"));
                type.SetAttribute("type", objectType);
                foreach (string role in account.Roles)
                {
                    XmlElement permission = (XmlElement)type.AppendChild(doc.CreateElement("Pid"));
                    permission.SetAttribute("pid", (++pid).ToString(CultureInfo.InvariantCulture));
                    permission.SetAttribute("role", role);
                }
            }
            return doc.OuterXml;
        }

        /// <summary>An id that stays the same for the same name from one start to the next.</summary>
        public static Guid StableGuid(string name)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name)));
            }
        }
    }

    /// <summary>
    /// The authentication, user-info and authorization plug-ins of the platform's identity classes,
    /// answered from the users file of the instance asked for.
    /// </summary>
    public sealed class UserPlugIns : IAuthenticationManager, IAuthorizationManager
    {
        public IAuthenticationPlugIn GetAuthenticationPlugIn(string instance, string userName)
        {
            return new PlugIn(UserDirectory.Get(instance));
        }

        public IUserInfoPlugIn GetUserInfoPlugIn(string instance)
        {
            return new PlugIn(UserDirectory.Get(instance));
        }

        public IAuthorizationInfoPlugIn GetAuthorizationInfoPlugIn(string instance)
        {
            return new PlugIn(UserDirectory.Get(instance));
        }

        private sealed class PlugIn : IAuthenticationPlugIn, IUserInfoPlugIn, IAuthorizationInfoPlugIn
        {
            private readonly UserDirectory _directory;
            private UserAccount _account;

            public PlugIn(UserDirectory directory)
            {
                _directory = directory;
            }

            public string AuthenticationType
            {
                get { return "Garletor CEAF"; }
            }

            public bool Authenticate(string userName, string password)
            {
                UserAccount account = _directory.Find(userName);
                return account != null && account.Password == password;
            }

            public void GetUserInfo(string userName)
            {
                _account = _directory.Find(userName);
            }

            public string Name { get { return _account.Name; } }
            public Guid UniqueId { get { return _account.UniqueId; } }
            public int Id { get { return _account.Id; } }
            public string Locale { get { return "en-US"; } }
            public Guid ParentGuid { get { return _directory.OrganizationId; } }
            public int PermissionsChecksum { get { return _directory.GetPermissionsXml(_account.UniqueId).GetHashCode(); } }
            public long PermissionsTimestamp { get { return _directory.Timestamp; } }

            public string GetPermissions(IGarletorIdentity identity)
            {
                return _directory.GetPermissionsXml(identity.Guid);
            }

            public bool IsInOrganization(string instance, Guid organizationId, Guid objectId)
            {
                return organizationId == _directory.OrganizationId;
            }
        }
    }
}
