namespace BelroTec.Security
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Security;
    using System.Security.Principal;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using log4net;

    using BelroTec.Api.Security;
    using BelroTec.Configuration.Spring;

    /// <summary>
    /// Custom identity type for GARLETOR CEAF.
    /// <para>
    /// This class uses an <see cref="AuthenticationTicket"/> to keep information about the user.
    /// The <see cref="AuthenticationTicket"/> is encrypted and kept as the identity's ticket.
    /// When decrypting the <see cref="AuthenticationTicket"/> the information about the user
    /// is restored.
    /// </para>
    /// </summary>
    [XmlSchemaProvider("GarletorIdentitySchema", IsAny=true)]
    public sealed class GarletorIdentity : IGarletorIdentity, IXmlSerializable
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(GarletorIdentity));

        // Ticket timeout is 30 mins.
        private const int _timeout = 30;
        private string _name;
        private string _instance;
        private Guid _userGuid;
        private int _userId;
        private string _locale;
        private Guid _parentGuid;
        private bool _authenticated;
        private string _authenticationType;
        private string _encryptedTicket;
        private bool _passwordExpired;
        private int _permissionsChecksum;
        private long _permissionsTimestamp;
        private AuthenticationTicket _ticket;

        /// <summary>
        /// Creates an GarletorIdentity from a xml string.
        /// </summary>
        /// <param name="xmlData">The xml string to get data from.</param>
        /// <param name="decrypt">Tells if the identity should be decrypted.</param>
        /// <returns>GarletorIdentity.</returns>
        public static GarletorIdentity Create(string xmlData, bool decrypt)
        {
            var temp = new GarletorIdentity();
            using (var xmlreader = XmlReader.Create(new StringReader(xmlData)))
            {
                temp.ReadXml(xmlreader);
            }

            if (decrypt)
            {
                return new GarletorIdentity(temp.Ticket, true);
            }

            return temp;
        }

        /// <summary>
        /// Creates an GarletorIdentity from another IGarletorIdentity.
        /// </summary>
        /// <param name="identity">The IGarletorIdentity to get data from.</param>
        /// <returns>GarletorIdentity.</returns>
        /// <exception cref="ArgumentNullException"><para>The parameter <paramref name="identity"/> is null.</para></exception>
        internal static GarletorIdentity Create(Api.Security.IGarletorIdentity identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException("identity");
            }

            return new GarletorIdentity(identity);
        }

        /// <summary>
        /// Creates an GarletorIdentity from an XmlReader.
        /// </summary>
        /// <param name="reader">The XmlReader to get the data from.</param>
        /// <param name="decrypt">Tells if the identity should be decrypted.</param>
        /// <returns>GarletorIdentity.</returns>
        /// <exception cref="ArgumentNullException"><para>The parameter <paramref name="reader"/> is null.</para></exception>
        public static GarletorIdentity Create(XmlReader reader, bool decrypt)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            var temp = new GarletorIdentity();
            temp.ReadXml(reader);

            if (decrypt)
            {
                return new GarletorIdentity(temp.Ticket, true);
            }

            return temp;
        }

        private GarletorIdentity()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GarletorIdentity class.
        /// </summary>
        /// <param name="encryptedTicket">A string representing an encrypted authentication ticket.</param>
        /// <param name="decrypt">If true, the specified ticket will be decrypted and checked.</param>
        [System.Security.Permissions.StrongNameIdentityPermission(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey="002400000480000094000000060200000024000052534131000400000100010013f795cf308f1cb7b368d9dec675d92d677449fe6849aca68a1400e21445c2d01e7e5994b9f2b01306a5208c750e9f7beedc3efac831f003f9a55b391048e7ad665a4c5a8efafc09b636db82394a47285ea8aef41109c693801d167945027381708f96533cc31fc4de1e12bfd440c6c06d0bd712629b1906336e69993bc084c0")]
        public GarletorIdentity(string encryptedTicket, bool decrypt)
        {
            if (!decrypt)
            {
                _encryptedTicket = encryptedTicket;
                _authenticationType = "Unknown";
                _name = "Unknown";
                return;
            }

            var tempTicket = _decryptAuthenticationTicket(encryptedTicket);
            if (!tempTicket.Expired && !_passwordExpired && tempTicket.UserData.Split('|').Length == 8)
            {
                _authenticated = true;
                _ticket = _createAuthenticationTicket(
                    tempTicket.Version,
                    _userGuid,
                    _name,
                    DateTime.Now,
                    _timeout,
                    this._createAuthenticationTicketUserData());

                _log.DebugFormat("Created a new authentication ticket. Old ticket expired at [{0}]. New one expires at [{1}].", 
                    tempTicket.ExpirationDate, 
                    _ticket.ExpirationDate);
            }
            else if (!tempTicket.Expired)
            {
                _ticket = tempTicket;
            }
            else if (tempTicket.Expired)
            {
                _log.DebugFormat("Previous authentication ticket expired at [{0}].",
                    tempTicket.ExpirationDate);

                _ticket = _createAuthenticationTicket(null, Guid.Empty, "", null, 0, null);
            }

            _encryptedTicket = Authentication.Encrypt(_ticket);
        }

        /// <summary>
        /// Initializes a new instance of the GarletorIdentity class.
        /// </summary>
        /// <param name="encryptedTicket">A string representing an encrypted authentication ticket.</param>
        /// <param name="timeout">Override the old timeout.</param>
        /// <exception cref="ArgumentOutOfRangeException"><para>The parameter <paramref name="timeout"/> is invalid.</para></exception>
        [System.Security.Permissions.StrongNameIdentityPermission(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey="002400000480000094000000060200000024000052534131000400000100010013f795cf308f1cb7b368d9dec675d92d677449fe6849aca68a1400e21445c2d01e7e5994b9f2b01306a5208c750e9f7beedc3efac831f003f9a55b391048e7ad665a4c5a8efafc09b636db82394a47285ea8aef41109c693801d167945027381708f96533cc31fc4de1e12bfd440c6c06d0bd712629b1906336e69993bc084c0")]
        public GarletorIdentity(string encryptedTicket, int timeout)
        {
            if (timeout < 0)
            {
                throw new ArgumentOutOfRangeException("timeout", timeout, "timeout cannot be less than 0");
            }

            var tempTicket = _decryptAuthenticationTicket(encryptedTicket);
            if (!tempTicket.Expired && !_passwordExpired && tempTicket.UserData.Split('|').Length == 8)
            {
                _authenticated = true;
                _ticket = _createAuthenticationTicket(
                    tempTicket.Version,
                    _userGuid,
                    _name,
                    DateTime.Now,
                    timeout,
                    this._createAuthenticationTicketUserData());

                _log.DebugFormat("Created a new authentication ticket. Old ticket expired at [{0}]. New one expires at [{1}].",
                    tempTicket.ExpirationDate,
                    _ticket.ExpirationDate);
            }
            else if (!tempTicket.Expired)
            {
                _ticket = tempTicket;
            }
            else if (tempTicket.Expired)
            {
                _log.DebugFormat("Previous authentication ticket expired at [{0}].",
                    tempTicket.ExpirationDate);

                _ticket = _createAuthenticationTicket(null, Guid.Empty, "", null, 0, null);
            }

            _encryptedTicket = Authentication.Encrypt(_ticket);
        }

        /// <summary>
        /// Initializes a new instance of the GarletorIdentity class.
        /// </summary>
        /// <param name="encryptedTicket">A string representing an encrypted authentication ticket.</param>
        public GarletorIdentity(string encryptedTicket)
            : this(encryptedTicket, false)
        {
        }

        /// <summary>
        /// Initializes an GarletorIdentity from an IGarletorIdentity
        /// </summary>
        /// <param name="identity">The IGarletorIdentity to initialize from.</param>
        private GarletorIdentity(Api.Security.IGarletorIdentity identity)
        {
            _authenticationType = identity.AuthenticationType;
            _userGuid = identity.Guid;
            _userId = identity.Id;
            _instance = identity.Instance;
            _authenticated = identity.IsAuthenticated;
            _locale = identity.Locale;
            _name = identity.Name;
            _parentGuid = identity.ParentGuid;
            _passwordExpired = identity.PasswordExpired;
            _encryptedTicket = identity.Ticket;
            _permissionsChecksum = identity.PermissionsChecksum;
            _permissionsTimestamp = identity.PermissionsTimestamp;
        }

        /// <summary>
        /// Initializes a new instance of the GarletorIdentity class.
        /// </summary>
        /// <param name="credentials">The credentials used for the identity.</param>
        /// <exception cref="ArgumentNullException"><para>The parameter <paramref name="credentials"/> is null.</para></exception>
        public GarletorIdentity(GarletorCredential credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            try
            {
                var manager = AssemblySpringContextManager.GetObject<IAuthenticationManager>();
                var plugIn = manager.GetAuthenticationPlugIn(credentials.Instance, credentials.UserName);
                
                _instance = credentials.Instance;
                _authenticationType = plugIn.AuthenticationType;

                if (plugIn.Authenticate(credentials.UserName, credentials.Password))
                {
                    var info = manager.GetUserInfoPlugIn(credentials.Instance);

                    info.GetUserInfo(credentials.UserName);
                    _name = info.Name;
                    _userGuid = info.UniqueId;
                    _userId = info.Id;
                    _locale = info.Locale;
                    _parentGuid = info.ParentGuid;
                    _authenticated = true;
                    _permissionsChecksum = info.PermissionsChecksum;
                    _permissionsTimestamp = info.PermissionsTimestamp;
                    _ticket = _createAuthenticationTicket(1, _userGuid, _name, DateTime.Now, _timeout, _createAuthenticationTicketUserData()); 
                }
            }
            catch (SecurityException ex)
            {
                if (ex.PermissionState == "expired" && _authenticationType == "Garletor CEAF")
                {
                    _passwordExpired = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex);
            }
            finally
            {
                if (!_authenticated)
                {
                    _ticket =
                        _createAuthenticationTicket(
                            1, 
                            Guid.Empty, 
                            "Unknown",
                            DateTime.Now,
                            _timeout,
                            string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}", _instance, _authenticationType, _passwordExpired));
                }

                _encryptedTicket = Authentication.Encrypt(_ticket);
            }
        }

        /// <summary>
        /// Decrypts an encrypted ticket.
        /// </summary>
        private AuthenticationTicket _decryptAuthenticationTicket(string encryptedTicket)
        {
            var tempTicket = Authentication.Decrypt(encryptedTicket);

            this._processAuthenticationTicketUserData(tempTicket.UserData.Split('|'));
            _userGuid = tempTicket.Id;
            _name = tempTicket.Name;

            return tempTicket;
        }

        /// <summary>
        /// Creates an authentication tikcet.
        /// </summary>
        /// <param name="name">Name of the user.</param>
        /// <exception cref="ArgumentNullException"><para>The parameter <paramref name="name"/> is null.</para></exception>
        /// <exception cref="ArgumentOutOfRangeException"><para>The parameter <paramref name="timeout"/> is invalid.</para></exception>
        private static AuthenticationTicket _createAuthenticationTicket(int? version, Guid userId, string name, DateTime? issueDate, int timeout, string userData)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (timeout < 0)
            {
                throw new ArgumentOutOfRangeException("timeout", timeout, "timeout cannot be less than 0");
            }

            if (version != null && issueDate != null && userData != null)
            {
                return new AuthenticationTicket(version.Value, userId, name, issueDate.Value, issueDate.Value.AddMinutes(timeout), userData);
            }

            return new AuthenticationTicket(userId, name, timeout);
        }
        
        /// <summary>
        /// Processes the user data of the authentication ticket. Sets real information about the user.
        /// </summary>
        private void _processAuthenticationTicketUserData(string[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (data.Length == 8)
            {
                _instance = data[0];
                _userId = int.Parse(data[1], CultureInfo.InvariantCulture);
                _locale = data[2];
                _parentGuid = new Guid(data[3]);
                _authenticationType = data[4];
                _passwordExpired = bool.Parse(data[5]);
                _permissionsChecksum = int.Parse(data[6], CultureInfo.InvariantCulture);
                _permissionsTimestamp = long.Parse(data[7], CultureInfo.InvariantCulture);
            }
            else  if (data.Length == 3)
            {
                _instance = data[0];
                _authenticationType = data[1];
                _passwordExpired = bool.Parse(data[2]);
            }
        }

        /// <summary>
        /// Creates the user data section of the authentication ticket.
        /// </summary>
        private string _createAuthenticationTicketUserData()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}",
                _instance,
                _userId,
                _locale,
                _parentGuid,
                _authenticationType,
                _passwordExpired,
                _permissionsChecksum,
                _permissionsTimestamp);
        }

        /// <summary>
        /// Gets the type of authentication that was used.
        /// </summary>
        /// <returns>A string containing the name of the authentication used.</returns>
        public string AuthenticationType
        {
            get { return _authenticationType; }
        }

        /// <summary>
        /// Gets a System.Boolean value indicating whether the user's logon was authenticated.
        /// </summary>
        /// <returns>true if the user was authenticated; otherwise, false.</returns>
        public bool IsAuthenticated
        {
            get { return _authenticated; }
        }

        /// <summary>
        /// Gets the name of the current IGarletorIdentity.
        /// </summary>
        /// <returns>The name of the user on whose behalf the code is running.</returns>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the flag representing if password has expired.
        /// </summary>
        public bool PasswordExpired
        {
            get { return _passwordExpired; }
        }

        /// <summary>
        /// Gets the checksum of the permission list for the user.
        /// </summary>
        public int PermissionsChecksum
        {
            get { return _permissionsChecksum; }
            set { _permissionsChecksum = value; }
        }

        /// <summary>
        /// Gets the newest timestamp of the permissions for the user.
        /// </summary>
        public long PermissionsTimestamp
        {
            get { return _permissionsTimestamp; }
            set { _permissionsTimestamp = value; }
        }

        /// <summary>
        /// Gets the instance of the GARLETOR CEAF.
        /// </summary>
        public string Instance
        {
            get { return _instance; }
        }
        
        /// <summary>
        /// Gets the GUID of the user.
        /// </summary>
        public Guid Guid
        {
            get { return _userGuid; }
        }

        /// <summary>
        /// Gets the encrypted ticket for the identity.
        /// </summary>
        public string Ticket
        {
            get { return _encryptedTicket; }
        }

        /// <summary>
        /// Gets the identifier of the user.
        /// </summary>
        public int Id
        {
            get { return _userId; }
        }

        /// <summary>
        /// Gets the locale of the user.
        /// </summary>
        public string Locale
        {
            get { return _locale; }
        }

        /// <summary>
        /// Gets the GUID of the parent.
        /// </summary>
        public Guid ParentGuid
        {
            get { return _parentGuid; }
        }

        #region IXmlSerializable Members
        /// <summary>
        /// Get the schema (required by interface)
        /// </summary>
        /// <returns>Null.</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Read from an Xml source.
        /// </summary>
        /// <param name="reader">XmlReader containg the Xml data to be read.</param>
        /// <exception cref="ArgumentNullException"><para>The parameter <paramref name="reader"/> is null.</para></exception>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            do
            {
                if (reader.IsStartElement("GarletorIdentity"))
                {
                    _instance = reader.GetAttribute("instance");
                    _authenticationType = reader.GetAttribute("authType");
                    _passwordExpired = (reader.GetAttribute("pwdExpired") == "1");

                    if (reader.GetAttribute("authenticated") != null)
                    {
                        _authenticated = true;
                        _name = reader.GetAttribute("name");
                        _userId = int.Parse(reader.GetAttribute("id"), CultureInfo.InvariantCulture);
                        _locale = reader.GetAttribute("locale");
                        _parentGuid = new Guid(reader.GetAttribute("parentGuid"));
                        _userGuid = new Guid(reader.GetAttribute("guid"));
                    }

                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "GarletorIdentity")
                        {
                            reader.Read();
                            return;
                        }

                        if (reader.IsStartElement("Ticket"))
                        {
                            _encryptedTicket = reader.ReadString();
                        }
                    }
                }
            } 
            while (reader.Read());
        }

        public static XmlQualifiedName GarletorIdentitySchema(XmlSchemaSet xs)
        {
            return null;
        }

        /// <summary>
        /// Write to an Xml target
        /// </summary>
        /// <param name="writer">XmlWriter to use as output.</param>
        /// <exception cref="ArgumentNullException"><para>The parameter <paramref name="writer"/> is null.</para></exception>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("GarletorIdentity");
            writer.WriteAttributeString("instance", _instance);
            writer.WriteAttributeString("authType", _authenticationType);

            if (_passwordExpired)
            {
                writer.WriteAttributeString("pwdExpired", "1");
            }

            if (_authenticated)
            {
                writer.WriteAttributeString("name", _name);
                writer.WriteAttributeString("id", _userId.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("locale", _locale);
                writer.WriteAttributeString("parentGuid", _parentGuid.ToString());
                writer.WriteAttributeString("guid", _userGuid.ToString());
                writer.WriteAttributeString("authenticated", "1");
            }

            writer.WriteStartElement("Ticket");
            writer.WriteString(_encryptedTicket);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Returns an xml representing this object.
        /// </summary>
        /// <returns>String representing this object as an xml.</returns>
        public string ToXml()
        {
            var sb = new StringBuilder();
            var settings = new XmlWriterSettings { Encoding = Encoding.UTF8 };
            using (var writer = XmlWriter.Create(sb, settings))
            {
                writer.WriteStartDocument();
                WriteXml(writer);
                writer.WriteEndDocument();
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Creates an execution ticket with effectively no expiration date.
        /// </summary>
        /// <exception cref="SecurityException"><para>The identity is not authenticated (its ticket expired or its log-on failed).</para></exception>
        [System.Security.Permissions.StrongNameIdentityPermission(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey="002400000480000094000000060200000024000052534131000400000100010013f795cf308f1cb7b368d9dec675d92d677449fe6849aca68a1400e21445c2d01e7e5994b9f2b01306a5208c750e9f7beedc3efac831f003f9a55b391048e7ad665a4c5a8efafc09b636db82394a47285ea8aef41109c693801d167945027381708f96533cc31fc4de1e12bfd440c6c06d0bd712629b1906336e69993bc084c0")]
        public string CreateExecutionTicket()
        {
            if (_ticket == null)
            {
                // Built without decrypting (from a ticket, xml or another identity): the ticket itself tells the user.
                return new GarletorIdentity(_encryptedTicket, true).CreateExecutionTicket();
            }

            if (!_authenticated)
            {
                throw new SecurityException("An execution ticket needs an authenticated identity.");
            }

            var executionTicket = new AuthenticationTicket(_ticket.Version, _userGuid, _name, DateTime.Now, new DateTime(3000, 12, 25), _createAuthenticationTicketUserData());           
            _log.Debug("Created an expiry free execution ticket.");
            return Authentication.Encrypt(executionTicket);
        }
    }
}
