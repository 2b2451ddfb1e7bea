using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BelroTec.Api.Security;
using BelroTec.Networking;
using BelroTec.Security;
using BelroTec.Configuration;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.Providers;


namespace Garletor.Enterprise.Providers
{
    /// <summary>
    /// Defines the API for server connections.  Server connections are used
    /// to connect the client with a particular Enterprise server instance.  This class uses ServerConnectionProfile instances for
    /// logging on/off.  ServerConnectionProfiles define a set of URIs to be used to connect to the 
    /// enterprise server business and message services.
    /// </summary>
    /// <remarks>
    /// See IServerConnection documentation for base class API.
    /// This class provides the concrete implementation of ServerConnection
    /// defined by the IServerConnection interface.  It provides an
    /// implementation of the GetSchema, ReadXml and WriteXml methods
    /// for IXmlSerializable.  IXmlSerializable implementation is required
    /// by the ServerConnectionManager class to save and load server
    /// connection information to a configuration file.
    /// </remarks>
    public class ServerConnection : IServerConnection, IAbstractServerConnection, IXmlSerializable
    {
        /// <summary>
        /// The parameterless constructor picks Auto when the application has a configuration file
        /// on disk and Substitution otherwise, so a host without a config file always reads the
        /// principal cached for the default profile's endpoint.
        /// </summary>
        public ServerConnection() : this(Guid.NewGuid(), false)
        {
            ConnectionRuntimeSecurityMode = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile != null &&
                                            System.IO.File.Exists(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile)
                                                ? ConnectionRuntimeSecurityMode.Auto
                                                : ConnectionRuntimeSecurityMode.Substitution;
        }

        /// <summary>
        /// Keep-alive starts enabled at 1200 seconds (20 minutes), but no timer is created until a
        /// logon succeeds, because the timer logic also requires IsLoggedOn.
        /// </summary>
        public ServerConnection(Guid id, bool useConfigurationFileConnectionProfiles)
        {
            Id = id;
            UseConfigurationFileConnectionProfiles = useConfigurationFileConnectionProfiles;
            KeepAlive = true;
            // This assigns the property rather than the field, so the 60-second minimum check and
            // the timer evaluation both run here as well.
            KeepAliveInterval = DEFAULT_KEEP_ALIVE_INTERVAL;
        }

        private const string BusinessServiceName = "Business.svc";
        private const string StreamServiceName = "Stream.svc";

        #region Xml serialization constants

        private const string Id_Attribute = "id";
        private const string Name_Attribute = "name";
        private const string Instance_Attribute = "instance";
        private const string DefaultProfileId_Attribute = "defaultProfileId";
        /// <summary>
        /// The value is in seconds: 1200 seconds is 20 minutes, or 1,200,000 milliseconds once
        /// handed to the timer.
        /// </summary>
        private const int DEFAULT_KEEP_ALIVE_INTERVAL = 1200;
        #endregion

        #region private fields

        private int _keepAliveInterval;
        private bool _keepAlive;
        /// <summary>
        /// Null means the server has not been asked yet; once set by _getSelfRegistrationInfo it
        /// stays set for the life of this object.
        /// </summary>
        private bool? _supportsSelfRegistration;
        private GroupToken[] _selfRegistrationGroups;
        private List<IServerConnectionProfile> _serverConnectionProfiles;
        private ConnectionRuntimeSecurityMode _runtimeSecurityMode;

        #endregion

        #region IAbstractServerConnection

        /// <summary>
        /// The name of the connection.
        /// </summary>
        /// <remarks>
        /// Clients are free to edit this field. 
        /// </remarks>
        public string Name { get; set; }

        /// <summary>
        /// Uniquely identifies this connection type.  Each IServerConnection implementation must
        /// return a unique value that distinguishes it from other IServerConnection implementations.
        /// </summary>
        public string TypeName
        {
            get { return Resources.ServerConnection_TypeName; }
        }

        /// <summary>
        /// Gets the unique id of this connection.
        /// </summary>
        public Guid Id { get; private set; }

        #endregion

        #region IServerConnection

        /// <summary>
        /// Gets or sets the instance. The instance is the name of the Enterprise server deployment.
        /// </summary>
        public string Instance { get; set; }

        /// <summary>
        /// Flag for forcing server connections to consume connection capabilities
        /// provided by configuration files rather than connection provided by 
        /// client code.
        /// </summary>
        /// <remarks>
        /// When this flag is set, providers are created from the
        /// endpoint definitions in the configuration file instead of from the
        /// default server connection profile.
        /// </remarks>
        public bool UseConfigurationFileConnectionProfiles { get; set; }

        /// <summary>
        /// Specifies how the connection obtains the current principal.
        /// </summary>
        /// <remarks>
        /// Setting <see cref="ConnectionRuntimeSecurityMode.Service"/> turns the service identity mode
        /// of the channel factory cache off; setting <see cref="ConnectionRuntimeSecurityMode.Substitution"/>
        /// turns it on.
        /// </remarks>
        public ConnectionRuntimeSecurityMode ConnectionRuntimeSecurityMode
        {
            get { return _runtimeSecurityMode; }
            set
            {
                // The field is stored before the switch so CurrentPrincipal sees the new mode even
                // for Auto, which leaves the channel factory cache setting as it was.
                _runtimeSecurityMode = value;

                switch (value)
                {
                    case ConnectionRuntimeSecurityMode.Service:
                        WcfChannelFactoryCache.ServiceIdentityMode = false;
                    break;
                    case ConnectionRuntimeSecurityMode.Substitution:
                        WcfChannelFactoryCache.ServiceIdentityMode = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Gets the list of IServerConnectionProfiles to be used with this connection.
        /// </summary>
        public ServerConnectionProfileCollection ServerConnectionProfiles
        {
            get
            {
                if (_serverConnectionProfiles != null)
                {
                    // A new wrapper is built on every call, and the null case gives an empty
                    // collection, so callers never receive null.
                    return new ServerConnectionProfileCollection(_serverConnectionProfiles);
                }
                return new ServerConnectionProfileCollection(new List<IServerConnectionProfile>());
            }
        }
       
        /// <summary>
        /// Gets the default IServerConnectionProfile to be used when loging on.
        /// </summary>
        public IServerConnectionProfile DefaultServerConnectionProfile { get; set; }

        /// <summary>
        /// Adds an IServerConnectionProfile to the collection of profiles used with this connection.
        /// </summary>
        /// <param name="name">The name to be used for the new profile.  The name is used to identify the profile in the UI.</param>
        /// <param name="server">The hostname or IP address to be used to establish a connection to the server.</param>
        /// <param name="port">The port number to be used to establish a connection to the server.</param>
        /// <param name="useSecureConnection">the value indicating if the secure channel should be used to connect to the server</param>
        /// <param name="type">The type of connection to set up with the new profile.</param>
        /// <returns>The newly added IServerConnectionProfile.</returns>
        public IServerConnectionProfile AddServerConnectionProfile(string name, string server, int? port, bool useSecureConnection, ServerConnectionType type)
        {
            if (string.IsNullOrEmpty(name))
            {
                // The exception reports the parameter as "name" because Name_Attribute holds that
                // same string.
                throw new ArgumentNullException(Name_Attribute);
            }

            if (string.IsNullOrEmpty(server))
            {
                throw new ArgumentNullException("server");
            }

            ServerConnectionProfile newProfile = null;
            switch (type)
            {
                case ServerConnectionType.Http:
                    // HTTP profiles ignore the caller's port and always store 0; every other
                    // connection type requires a port.
                    newProfile = new ServerConnectionProfile(name, server, 0,useSecureConnection, type);
                    break;
                default:
                    if (port == null)
                    {
                        throw new ArgumentNullException("port");
                    }
                    newProfile = new ServerConnectionProfile(name, server, (int) port, useSecureConnection, type);
                    break;
            }

            if (_serverConnectionProfiles == null)
            {
                _serverConnectionProfiles = new List<IServerConnectionProfile>();
            }
            _serverConnectionProfiles.Add(newProfile);

            return newProfile;
        }

        /// <summary>
        /// Removes an IServerConnectionProfile from the collection of profiles used with "this" connection.
        /// </summary>
        /// <param name="profile">The profile to be removed.</param>
        /// <returns>True if the profile was successfully removed.  False otherwise.</returns>
        public bool RemoveServerConnectionProfile(IServerConnectionProfile profile)
        {
            // Returns false, rather than throwing, for a null profile or when no profile was ever
            // added.
            return profile != null && _serverConnectionProfiles != null && _serverConnectionProfiles.Remove(profile);
        }

        /// <summary>
        /// Throws when no default profile is set, so CurrentPrincipal in Substitution mode, or in
        /// Auto mode without client identity handling, throws instead of returning null.
        /// </summary>
        private IGarletorPrincipal GetCachedPrincipalForDefaultProfile()
        {
            if (DefaultServerConnectionProfile == null)
            {
                throw new InvalidOperationException(Resources.ErrorNullDefaultServerConnectionProfile);
            }
            return GarletorIdentitySingleUserClientMessageInspector.GetPrincipalForService(this.DefaultServerConnectionProfile.CachedEndpointUri);
        }

        /// <summary>
        /// Gets the current GarletorPrincipal used by this connection.
        /// </summary>
        /// <remarks>
        /// In <see cref="ConnectionRuntimeSecurityMode.Service"/> mode the principal of the current thread is returned.
        /// In <see cref="ConnectionRuntimeSecurityMode.Substitution"/> mode the principal cached for the endpoint
        /// of the default server connection profile is returned.
        /// In <see cref="ConnectionRuntimeSecurityMode.Auto"/> mode the configured identity mode decides which of the two is used.
        /// </remarks>
        public IGarletorPrincipal CurrentPrincipal
        {
            get
            {
                switch (_runtimeSecurityMode)
                {
                    case ConnectionRuntimeSecurityMode.Service :
                        return Thread.CurrentPrincipal as IGarletorPrincipal;

                    case ConnectionRuntimeSecurityMode.Substitution :
                        return GetCachedPrincipalForDefaultProfile();

                    case ConnectionRuntimeSecurityMode.Auto :
                        // Auto mode uses the thread principal only when a runtime section exists
                        // and its identity mode is ClientIdentityManageHandle; otherwise it falls
                        // back to the cached principal.
                        if (BelroTecConfiguration.RuntimeSection != null  && BelroTecConfiguration.RuntimeSection.SecurityElement.IdentityMode == SecurityElement.GarletorSecurityMode.ClientIdentityManageHandle)
                        {
                            return Thread.CurrentPrincipal as IGarletorPrincipal;    
                        }
                        else
                        {
                            return GetCachedPrincipalForDefaultProfile();
                        }
                }
                // Reached only for a mode not handled above.
                return null;
            }
        }

        /// <summary>
        /// Gets the current GarletorIdentity for this connection.
        /// </summary>
        public IGarletorIdentity CurrentIdentity
        {
            get
            {
                if (CurrentPrincipal == null)
                {
                    return null;
                }

                // CurrentPrincipal is evaluated again here, so in the cached-principal modes the
                // lookup happens twice per call.
                return (IGarletorIdentity)CurrentPrincipal.Identity;
            }
        }

        /// <summary>
        /// Gets the name of the authenticated user.
        /// </summary>
        public string CurrentUserName
        {
            get
            {
                if (CurrentIdentity == null)
                {
                    return null;
                }
                return CurrentIdentity.Name;
            }
        }

        /// <summary>
        /// Logon to server.
        /// </summary>
        /// <param name="userName">The name of the user.</param>
        /// <param name="password">The password of the user.</param>
        public void LogOn(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullException("userName");
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException("password");
            }

            // The provider is disposed before the principal is checked, so success is decided from
            // the principal that the logon left behind, not from a return value.
            using (IUserManagerProvider provider = CreateInstanceProvider<IUserManagerProvider>())
            {
                provider.LogOn(Instance, userName, password);
            }

            // When the call returns but no authenticated identity results, IsLoggedOn stays
            // unchanged, no event fires and no timer starts.
            if(CurrentPrincipal != null && CurrentIdentity != null && 
               CurrentIdentity.IsAuthenticated)
            {
                IsLoggedOn = true;
                EventHandler handler = LoggedOn;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
                // This must follow IsLoggedOn = true, because the timer is only created for a
                // logged-on connection.
                EvaluateCurrentKeepAliveTimerSettings();
            }
        }

        /// <summary>
        /// Perform connection logon given the state of the connection
        /// </summary>
        public void LogOn()
        {
            // This overload sends only the instance, so it relies on credentials already held by
            // the provider or its channel.
            using (IUserManagerProvider provider = CreateInstanceProvider<IUserManagerProvider>())
            {
                provider.LogOn(Instance);
            }

            if (CurrentPrincipal != null && CurrentIdentity != null &&
                CurrentIdentity.IsAuthenticated)
            {
                IsLoggedOn = true;
                EventHandler handler = LoggedOn;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
                EvaluateCurrentKeepAliveTimerSettings();
            }
        }

        /// <summary>
        /// Refreshes the permissions for the current user.  This method will obtain the latest set 
        /// of permissions from the server and reconstruct the current identity and principal.
        /// </summary>
        public void RefreshPermissions()
        {
            // Does nothing when not logged on.
            if (IsLoggedOn)
            {
                using (var provider = CreateInstanceProvider<IUserManagerProvider>())
                {
                    GarletorPrincipal principal = new GarletorPrincipal(CurrentIdentity, provider.GetUserPermissions(provider.CurrentIdentity.Guid, true));

                    // The new principal goes wherever CurrentPrincipal would look for it: either
                    // bound to the service address or set on the calling thread.
                    if (WcfChannelFactoryCache.ServiceIdentityMode)
                    {
                        GarletorIdentitySingleUserClientMessageInspector.AddServicePrincipalBinding(provider.ToAddress, principal);
                    }
                    else
                    {
                        Thread.CurrentPrincipal = principal;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the client is logged onto the server.
        /// </summary>
        public bool IsLoggedOn { get; private set; }

        /// <summary>
        /// Log off from the server.
        /// </summary>
        public void LogOff()
        {
            using (IUserManagerProvider provider = CreateInstanceProvider<IUserManagerProvider>())
            {
                provider.LogOff();
            }

            // The local state is cleared only after the server call returns; if LogOff throws,
            // IsLoggedOn stays true and the timer keeps running.
            IsLoggedOn = false;

            EventHandler handler = LoggedOff;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            CancelKeepAlive();
        }

        /// <summary>
        /// Creates an IStreamProvider instance of the given type.
        /// </summary>
        /// <typeparam name="T">The interface type of the provider.</typeparam>
        /// <returns>An instance of the given provider type.</returns>
        public T CreateStreamProvider<T>() where T : Garletor.Enterprise.Api.Providers.IStreamProvider
        {
            T provider= default(T);

            // When configuration-file profiles are in use, DefaultServerConnectionProfile is not
            // used at all.
            if (UseConfigurationFileConnectionProfiles)
            {
                provider = StreamProviderFactory.Create<T>();
            }
            else
            {
                provider = StreamProviderFactory.Create<T>(StreamServiceName, DefaultServerConnectionProfile);
            }

        
            return provider;
        }

        /// <summary>
        /// Creates an IProvider instance of the given type.
        /// </summary>
        /// <typeparam name="T">The interface type of the provider.</typeparam>
        /// <returns>An instance of the given provider type.</returns>
        public T CreateInstanceProvider<T>() where T : IInstanceProvider
        {
            T provider = default(T);

            if (UseConfigurationFileConnectionProfiles)
            {
                provider = MessageProviderFactory.Create<T>();
            }
            else
            {
                provider = MessageProviderFactory.Create<T>(BusinessServiceName, DefaultServerConnectionProfile);
            }

            if(provider != null)
            {
                // Every provider this connection creates reports expiry back here, so an expired
                // logon on any call clears IsLoggedOn and stops the keep-alive timer.
                provider.LogOnExpired += LogOnExpiredEventHandler;
            }

            return provider;
        }

        public virtual void LogOnExpiredEventHandler(object sender, EventArgs e)
        {
            IsLoggedOn = false;
            EventHandler handler = LogOnExpired;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            CancelKeepAlive();
        }

        #endregion

        #region Logon expiration and Keep Alive Support

        /// <summary>
        /// Client logon expired event.
        /// </summary>
        public event EventHandler LogOnExpired;

        /// <summary>
        /// Client loged off event.
        /// </summary>
        public event EventHandler LoggedOff;

        /// <summary>
        /// Client logged on event.
        /// </summary>
        public event EventHandler LoggedOn;

        private Timer KeepAliveTimer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not the client should attempt
        /// to keep alive the logged on session with server, based on the 
        /// <see cref="KeepAliveInterval"/> property.
        /// </summary>
        public bool KeepAlive
        {
            get { return _keepAlive; }
            set
            {
                _keepAlive = value;
                EvaluateCurrentKeepAliveTimerSettings();
            }
        }

        /// <summary>
        /// The interval at which the client should call the Ping method
        /// if the logon should be kept alive. Value is in seconds.
        /// Default value is 20 minutes.
        /// </summary>
        public int KeepAliveInterval
        {
            get { return _keepAliveInterval; }
            set
            {
                // Values under 60 seconds are rejected, and KeepAliveIntervalMilliseconds
                // therefore never falls below 60,000.
                if (value < 60)
                {
                    throw new ArgumentOutOfRangeException("KeepAliveInterval", string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.KeepAliveTooShort, value));
                }

                _keepAliveInterval = value;
                EvaluateCurrentKeepAliveTimerSettings();
            }
        }

        /// <summary>
        /// Gets the keep alive interval in terms of milliseconds.
        /// </summary>
        public int KeepAliveIntervalMilliseconds
        {
            // Overflows int above about 2,147,483 seconds; for example, 1200 gives 1,200,000.
            get { return KeepAliveInterval * 1000; }
        }

        /// <summary>
        /// This runs from both setters and after logon, so changing the interval while logged on
        /// reschedules the running timer.
        /// </summary>
        private void EvaluateCurrentKeepAliveTimerSettings()
        {
            if (!KeepAlive)
            {
                CancelKeepAlive();
                return;
            }

            if (IsLoggedOn)
            {
                if (KeepAliveTimer == null)
                {
                    // A new timer waits one full interval before its first ping.
                    KeepAliveTimer = new Timer(RequestKeepAlive, null, KeepAliveIntervalMilliseconds, KeepAliveIntervalMilliseconds);
                }
                else
                {
                    // An existing timer is rescheduled with a due time of 0, so it pings
                    // immediately and then once per interval.
                    KeepAliveTimer.Change(0, KeepAliveIntervalMilliseconds);
                }
            }
        }

        private void CancelKeepAlive()
        {
            if (KeepAliveTimer != null)
            {
                // The timer is stopped before disposal; a callback that is already running can
                // still finish after this.
                KeepAliveTimer.Change(Timeout.Infinite, Timeout.Infinite);
                KeepAliveTimer.Dispose();
                KeepAliveTimer = null;
            }
        }

        /// <summary>
        /// This runs on a thread-pool thread; exceptions are swallowed so a failed ping cannot end
        /// the process. Expiry is still reported through the provider's LogOnExpired event.
        /// </summary>
        private void RequestKeepAlive(object state)
        {
            try
            {
                Ping();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Server Ping.  Pings server to determine if server is available or
        /// not.  Also used to keep alive logon session with server if desired.
        /// YOU SHOULD NOT HAVE TO CALL THIS METHOD.  Setting KeepAlive to true
        /// before logging on will automatically call this method at an interval
        /// that client can set using KeepAliveInterval property.
        /// </summary>
        public void Ping()
        {
            using (IObjectProvider provider = CreateInstanceProvider<IObjectProvider>())
            {
                provider.KeepAlive();
            }
        }
        #endregion

        /// <summary>
        /// Returns a boolean flag that determines whether the other connection is
        /// compatible with the current connection. A connection is compatible if it
        /// is a server connection for the same instance and each of its profiles
        /// matches, by server, a profile of the current connection.
        /// </summary>
        /// <param name="other">the server connection to query.</param>
        /// <returns>True if the other connection is compatible; false otherwise.</returns>
        public bool IsCompatibleWith(IAbstractServerConnection other)
        {
            IServerConnection connection = other as IServerConnection;

            if (connection == null)
            {
                return false;
            }

            if (connection.Instance != this.Instance)
            {
                return false;
            }
            
            // The check runs one way only: each of the other connection's profiles must match a
            // local one by server, but extra local profiles are allowed. A connection with no
            // profiles is therefore compatible with any connection on the same instance.
            return ContainsProfiles(this, other.ServerConnectionProfiles);
        }

        private static bool ContainsProfiles(IAbstractServerConnection serverConnection, IEnumerable<IServerConnectionProfile> profiles)
        {
            foreach (IServerConnectionProfile profile in profiles)
            {
                bool contains = false;
                foreach (IServerConnectionProfile serverProfile in serverConnection.ServerConnectionProfiles)
                {
                    // The loop keeps going after a match; only whether some match exists matters.
                    if (profile.Equals(serverProfile, ServerConnectionProfileComparison.Server))
                    {
                        contains = true;
                    }
                }

                if (!contains) return false;
            }
            return true;
        }

        /// <summary>
        /// Method used to determine if the Enterprise server is configured for self registration.
        /// </summary>
        /// <returns>
        /// The <c>SupportsSelfRegistration</c> property value will be <c>true</c> if the Enterprise server is 
        /// configured to support self registration, <c>false</c> otherwise.
        /// </returns>
        /// <remarks>
        /// If a connection is not established with the Enterprise server when this method is called, the 
        /// method will establish the connection internally.
        /// </remarks>
        public bool SupportsSelfRegistration
        {
            get
            {
                _getSelfRegistrationInfo();
                // Never null at this point, because _getSelfRegistrationInfo either sets it or
                // throws.
                return _supportsSelfRegistration.Value;
            }
        }

        /// <summary>
        /// Method used to get the self registration groups from the Enterprise server.
        /// </summary>
        /// <returns>
        /// The list of self registration groups in the form of a <c>GroupToken</c> array.  This array
        /// is empty if there no self registration groups configured in the Enterprise server.
        /// </returns>
        /// <remarks>
        /// If a connection is not established with the Enterprise server when this method is called, the 
        /// method will establish the connection internally.
        /// </remarks>
        public GroupToken[] GetSelfRegistrationGroups()
        {
            _getSelfRegistrationInfo();
            return _selfRegistrationGroups;
        }

        /// <summary>
        /// Performs a self registration for the specified user with the specified group.
        /// </summary>
        /// <param name="user">The newly created user to add.</param>
        /// <param name="group">The group the user should belong to.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <c>user</c> is <c>null</c>.  
        /// Thrown when <c>group</c> is <c>null</c>.
        /// </exception>
        /// <remarks>
        /// The <c>parent</c> property of the new user does not need to be set prior to calling this method.  The
        /// method uses the given group to set the user's parent as well as the organization id.
        /// 
        /// <br />
        /// 
        /// If a connection is not established with the Enterprise server when this method is called, the 
        /// method will establish the connection internally.
        /// </remarks>
        public void RegisterUser(IUser user, GroupToken group)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            // The parent and organization are taken from the group only when no parent is set; a
            // parent supplied by the caller is kept along with its organization id.
            if (user.ParentId.Equals(Guid.Empty))
            {
                user.ParentId = group.OrganizationId;
                user.OrganizationId = group.OrganizationId;
            }

            using (IUserManagerProvider provider = CreateInstanceProvider<IUserManagerProvider>())
            {
                provider.RegisterUser(this.Instance, user.Entity, group.Id);
            }
        }

        /// <summary>
        /// Internal method for retrieving self registration information from the server.
        /// </summary>

        private void _getSelfRegistrationInfo()
        {
            // The result is cached after the first successful call, so later server changes are
            // not seen. A failed call leaves it unset, so it is retried next time.
            if (!_supportsSelfRegistration.HasValue)
            {
                using (IUserManagerProvider provider = this.CreateInstanceProvider<IUserManagerProvider>())
                {
                    _selfRegistrationGroups = provider.GetSelfRegistrationGroups(this.Instance);

                    // Self-registration support is derived from the group list alone: one or more
                    // groups means true.
                    if (_selfRegistrationGroups.Length > 0)
                    {
                        _supportsSelfRegistration = true;
                    }
                    else
                    {
                        _supportsSelfRegistration = false;
                    }
                }
            }
        }

        #region IXmlSerializable implementation for configuration file serialization

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            Guid defaultProfileId = Guid.Empty;

            // Profiles and the default are reset before reading, so loading replaces the previous
            // state rather than merging with it.
            _serverConnectionProfiles = new List<IServerConnectionProfile>();
            DefaultServerConnectionProfile = null;

            // The loop checks the current node before calling Read, so a reader already positioned
            // on ServerConnection handles that element's attributes first.
            do
            {
                if (reader.IsStartElement("ServerConnection"))
                {
                    // Throws when the id attribute is missing or is not a valid Guid.
                    Id = new Guid(reader.GetAttribute(Id_Attribute));
                    Name = reader.GetAttribute(Name_Attribute);
                    Instance = reader.GetAttribute(Instance_Attribute);
                    string defaultId = reader.GetAttribute(DefaultProfileId_Attribute);
                    if (!string.IsNullOrEmpty(defaultId))
                    {
                        defaultProfileId = new Guid(defaultId);
                    }
                }
                else if (reader.IsStartElement("ServerConnectionProfile"))
                {
                    IServerConnectionProfile newProfile = ServerConnectionFactory.CreateServerConnectionProfile();
                    ((IXmlSerializable)newProfile).ReadXml(reader.ReadSubtree());
                    // The subtree reader is used up on the profile element, and the outer Read
                    // then moves past it.
                    _serverConnectionProfiles.Add(newProfile);
                }
            }
            while (reader.Read());

            // The default is matched by profile id after all profiles are read; with no match or
            // no attribute, the default stays null.
            if (defaultProfileId != Guid.Empty)
            {
                foreach (IServerConnectionProfile ict in _serverConnectionProfiles)
                {
                    if (ict.Id == defaultProfileId)
                    {
                        DefaultServerConnectionProfile = ict;
                    }
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("ServerConnection");

            writer.WriteAttributeString(Id_Attribute, Id.ToString());

            // Name and Instance are written as attributes, so ReadXml reads them back from the
            // element's attributes.
            writer.WriteAttributeString(Name_Attribute, Name);
            writer.WriteAttributeString(Instance_Attribute, Instance);

            if (DefaultServerConnectionProfile != null)
            {
                // Only the profile id is stored; ReadXml resolves it against the profiles written
                // below.
                writer.WriteAttributeString(DefaultProfileId_Attribute, DefaultServerConnectionProfile.Id.ToString());
            }

            if (_serverConnectionProfiles != null)
            {
                foreach (IServerConnectionProfile serverConnection in _serverConnectionProfiles)
                {
                    ((IXmlSerializable)serverConnection).WriteXml(writer);
                }
            }

            writer.WriteEndElement();
        }
        #endregion
    }
}
