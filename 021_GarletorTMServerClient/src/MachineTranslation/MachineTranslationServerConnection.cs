using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;

using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Factories;

using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.LanguagePlatform.ETSConnector;

namespace Garletor.TMServer.Client.MachineTranslation
{
    /// <summary>
    ///MachineTranslationServerConnection class, used to connect to ETS server
    /// </summary>
    public class MachineTranslationServerConnection
        : IMachineTranslationServerConnection, IAbstractServerConnection, IXmlSerializable
    {
        #region Private Members

        const string Id_Attribute = "id";
        const string Name_Attribute = "name";
        const string DefaultProfileId_Attribute = "defaultProfileId";

        string _name;
        Guid _id;
        List<IServerConnectionProfile> _serverConnectionProfiles;
        IServerConnectionProfile _defaultServerConnectionProfile;

        bool _isLoggedIn;
        string _username;
        string _password;

        #endregion

        #region Constructor
        public MachineTranslationServerConnection()
        {
            // A fresh identity for each new connection; ReadXml replaces it with the stored id.
            _id = Guid.NewGuid();
        }
        #endregion

        #region IAbstractServerConnection Members

        public event EventHandler LoggedOff;

        public event EventHandler LoggedOn;

        public event EventHandler LogOnExpired;


        /// <summary>
        /// Returns or sets the name of this server connection
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Returns the type name for this server connection
        /// </summary>
        public string TypeName
        {
            get { return Resources.MachineTranslation_ServerConnection; }
        }

        /// <summary>
        /// Returns the guid of this server connection
        /// </summary>
        public Guid Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Returns all the server connection profiles (endpoints) for the server
        /// associated with this connection
        /// </summary>
        public ServerConnectionProfileCollection ServerConnectionProfiles
        {
            get
            {
                // Each read returns a new collection around the same backing list.
                if (_serverConnectionProfiles != null)
                    return new ServerConnectionProfileCollection(_serverConnectionProfiles);
                return new ServerConnectionProfileCollection(null);
            }
        }

        /// <summary>
        /// Returns or sets the default server connection
        /// </summary>
        public IServerConnectionProfile DefaultServerConnectionProfile
        {
            get
            {
                return _defaultServerConnectionProfile;
            }
            set
            {
                _defaultServerConnectionProfile = value;
            }
        }

        /// <summary>
        /// Adds a server connection profile for the specified connection
        /// </summary>
        /// <param name="name"> Server connection name</param>
        /// <param name="server"> hostname or IP address of the server</param>
        /// <param name="port"> Port of the specified RESTful or Web service on the specified server</param>
        /// <param name="useSecureConnection">Does the service use or require SSL</param>
        /// <param name="type">Server connection type</param>
        /// <returns>Server connection profile object/interface or an exception if the
        /// parameters are invalid</returns>
        public IServerConnectionProfile AddServerConnectionProfile(string name, string server, int? port, bool useSecureConnection, ServerConnectionType type)
        {
            // Empty strings are rejected too, still reported as ArgumentNullException.
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            if (string.IsNullOrEmpty(server)) throw new ArgumentNullException("server");

            IServerConnectionProfile profile = ServerConnectionFactory.CreateServerConnectionProfile();
            switch (type)
            {
                case ServerConnectionType.Standard:
                // Any unlisted connection type is handled like Standard and requires a port.
                default:
                    {
                        if (!port.HasValue) throw new ArgumentNullException("port");
                        profile.Name = name;
                        profile.Server = server;
                        profile.Port = port.Value;
                        profile.UseSecureConnection = useSecureConnection;
                        profile.ServerConnectionType = type;
                        break;
                    }
                case ServerConnectionType.Default:
                    {
                        profile.Name = name;
                        profile.Server = server;
                        // Default profiles carry port 0 instead of a caller value, so the port
                        // argument is ignored here.
                        profile.Port = 0;
                        profile.UseSecureConnection = useSecureConnection;
                        profile.ServerConnectionType = type;
                        break;
                    }
            }


            // The list is created lazily; adding a profile never makes it the default profile.
            if (_serverConnectionProfiles == null)
            {
                _serverConnectionProfiles = new List<IServerConnectionProfile>();
            }

            _serverConnectionProfiles.Add(profile);

            return profile;
        }

        /// <summary>
        /// Removes the specified server connection profile from this connection
        /// </summary>
        /// <param name="profile">Profile to remove from the connection </param>
        /// <returns>True if removed, false if the profile could not be found</returns>
        public bool RemoveServerConnectionProfile(IServerConnectionProfile profile)
        {
            if (profile == null) return false;
            if (_serverConnectionProfiles == null) return false;
            // Removing the default profile from the list does not clear
            // DefaultServerConnectionProfile.
            return _serverConnectionProfiles.Remove(profile);
        }

        /// <summary>
        /// Logon to the specified server
        /// </summary>
        /// <param name="userName">User name to login with</param>
        /// <param name="password">Password for the specified user name.</param>
        public void LogOn(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName)) throw new ArgumentNullException("userName");
            if (string.IsNullOrEmpty(password)) throw new ArgumentNullException("password");
            // Credentials are stored before the server check, so they remain set even if the check
            // fails or throws.
            _username = userName;
            _password = password;

            _isLoggedIn = false;
            // Requires a default profile; with none set this throws before any event is raised.
            ETSServiceProxy etsProxy = new ETSServiceProxy(new ETSConnectionParameters(this.DefaultServerConnectionProfile.Server,
                this.DefaultServerConnectionProfile.Port, _username, _password));

            _isLoggedIn = etsProxy.IsAlive();

            // LoggedOn is raised even when IsAlive returned false, so handlers should check
            // IsLoggedOn.
            if (LoggedOn != null) LoggedOn(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true if the current server connection is logged on.
        /// </summary>
        public bool IsLoggedOn
        {
            get { return _isLoggedIn; }
        }

        /// <summary>
        /// Logs off the current server connection
        /// </summary>
        public void LogOff()
        {
            _isLoggedIn = false;
            if (LoggedOff != null) LoggedOff(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true if the specified server connection is compatible with
        /// this connection. Returns false otherwise
        /// </summary>
        public bool IsCompatibleWith(IAbstractServerConnection other)
        {
            IMachineTranslationServerConnection otherMTServerConnection = other as IMachineTranslationServerConnection;
            if (otherMTServerConnection == null) return false;
            // Compatible means every profile of the other connection has a matching endpoint here;
            // extra profiles on this side are allowed.
            return ContainsProfiles(this, other.ServerConnectionProfiles);
        }

        private static bool ContainsProfiles(IAbstractServerConnection serverConnection, IEnumerable<IServerConnectionProfile> profiles)
        {
            bool foundProfile;
            // An empty profile set is trivially contained, so a connection with no profiles is
            // compatible with any MT connection.
            foreach (IServerConnectionProfile thisProfile in profiles)
            {
                foundProfile = false;
                foreach (IServerConnectionProfile profile in serverConnection.ServerConnectionProfiles)
                {
                    // The inner loop keeps going after a match; only whether one was found
                    // matters.
                    if (thisProfile.Equals(profile, ServerConnectionProfileComparison.CompatibleServerEndpoints))
                    {
                        foundProfile = true;
                    }
                }

                if (!foundProfile) return false;
            }
            return true;
        }

        /// <summary>
        /// This method returns a string containing the Username for the most
        /// recently logged in user
        /// </summary>
        public string CurrentUserName
        {
            get { return _username; }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader");

            // Guid.Empty means no default; it is never looked up as a profile id.
            Guid defaultProfileId = Guid.Empty;
            // Existing profiles and the default are discarded before reading, so a load replaces
            // state instead of merging.
            _serverConnectionProfiles = new List<IServerConnectionProfile>();
            _defaultServerConnectionProfile = null;

            // The reader is walked to its end, so ServerConnection and profile elements are found
            // at any depth.
            do
            {
                if (reader.IsStartElement("ServerConnection"))
                {
                    // A missing id attribute makes the Guid constructor throw on null input.
                    _id = new Guid(reader.GetAttribute(Id_Attribute));
                    _name = reader.GetAttribute(Name_Attribute);
                    string defProxyProfileID = reader.GetAttribute(DefaultProfileId_Attribute);
                    if (!string.IsNullOrEmpty(defProxyProfileID))
                    {
                        defaultProfileId = new Guid(defProxyProfileID);
                    }
                }
                else if (reader.IsStartElement("ServerConnectionProfile"))
                {
                    IServerConnectionProfile profile = ServerConnectionFactory.CreateServerConnectionProfile();
                    // The subtree reader confines the profile to its own element; the outer reader
                    // then continues with the following nodes.
                    profile.ReadXml(reader.ReadSubtree());
                    _serverConnectionProfiles.Add(profile);
                }
            }
            while (reader.Read());

            if (defaultProfileId != Guid.Empty)
            {
                // If no stored profile has the saved id, the default stays null.
                foreach (IServerConnectionProfile profile in _serverConnectionProfiles)
                {
                    if (profile.Id == defaultProfileId)
                    {
                        _defaultServerConnectionProfile = profile;
                    }
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null) throw new ArgumentNullException("writer");

            // Profiles are written inside ServerConnection, in list order, matching the layout
            // ReadXml expects.
            writer.WriteStartElement("ServerConnection");

            writer.WriteAttributeString(Id_Attribute, Id.ToString());
            writer.WriteAttributeString(Name_Attribute, Name);
            if (DefaultServerConnectionProfile != null)
            {
                // Only the default's id is saved; ReadXml relinks it to the profile with that id.
                writer.WriteAttributeString(DefaultProfileId_Attribute, DefaultServerConnectionProfile.Id.ToString());
            }

            if (_serverConnectionProfiles != null)
            {
                foreach (IServerConnectionProfile profile in _serverConnectionProfiles)
                {
                    profile.WriteXml(writer);
                }
            }

            writer.WriteEndElement();
        }

        #endregion

        #region IMachineTranslationServerConnection Members

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                _username = value;
            }
        }
        #endregion


        public void LogOn()
        {
            // Logon always needs a user name and password; this overload always throws.
            throw new NotImplementedException("Anonymous login not implemented!");
        }
    }
}
