/*
 * Holds the settings for reaching one server (name, host, port, protocol and a secure flag) under
 * a Guid identity, and builds the discovery service address from them. Identity and hashing rest
 * on the Guid alone. The two-argument Equals can instead compare only the fields that decide where
 * a connection goes. WriteXml and ReadXml round-trip the values as attributes of a single
 * ServerConnectionProfile element; ReadXml assigns the fields directly, so no setter checks run on
 * that path.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Garletor.Enterprise.Api.Connection;

namespace Garletor.Enterprise.Providers
{
    public class ServerConnectionProfile : IServerConnectionProfile, IXmlSerializable
    {
        #region Private Attributes

        /// <summary>
        /// These attribute names are shared by WriteXml and ReadXml. Name_Attribute and
        /// Server_Attribute also serve as the parameter names in the constructor's exceptions, and
        /// Port_Attribute does the same in the Port range exception.
        /// </summary>
        private const string Id_Attribute = "id";
        private const string Name_Attribute = "name";
        private const string Type_Attribute = "type";
        private const string Server_Attribute = "server";
        private const string Port_Attribute = "port";
        private const string UseSecureConnection_Attribute = "useSecureConnection";

        private string _name;
        private Guid _id;
        private ServerConnectionType _serverConnectionType;
        private string _server;
        private int _port;
        private bool _useSecureConnection;

        #endregion


        #region Constructors
        /// <summary>
        /// Each parameterless instance gets a fresh Guid, so two such profiles never compare equal
        /// by Equals, even with identical settings.
        /// </summary>
        public ServerConnectionProfile()
            : this(Guid.NewGuid()) {}

        /// <summary>
        /// Only the Id is set here; Name and Server stay null and Port stays 0 until they are
        /// assigned or read from XML.
        /// </summary>
        public ServerConnectionProfile(Guid id)
        {
            _id = id;
        }

        public ServerConnectionProfile(string name, string server, int port, bool useSecureConnection, ServerConnectionType type)
            : this(Guid.NewGuid(), name, server, port, useSecureConnection, type)
        {
        }

        public ServerConnectionProfile(Guid id, string name, string server, int port, bool useSecureConnection, ServerConnectionType type)
        {
            // Name and server are checked before any assignment, so a bad argument leaves no
            // partly filled instance. The port range is checked afterwards, by the Port setter.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(Name_Attribute);
            }
            if (String.IsNullOrEmpty(server))
            {
                throw new ArgumentNullException(Server_Attribute);
            }

            Id = id;
            Name = name;
            Server = server;
            Port = port;
            UseSecureConnection = useSecureConnection;
            ServerConnectionType = type;
        }
        #endregion

        #region IServerConnectionProfile Members

        /// <summary>
        /// The profile configuration name for the server connection
        /// </summary>
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// The unique identifier for this instance
        /// </summary>
        public Guid Id
        {
            get => _id;
            internal set => _id = value;
        }

        /// <summary>
        /// The ServerConnectionType that enumerates the what protocol is used to connect to the server: 
        /// Pipe, TCP, HTTP
        /// </summary>
        public ServerConnectionType ServerConnectionType
        {
            get => _serverConnectionType;
            set => _serverConnectionType = value;
        }

        /// <summary>
        /// The server address such as "localhost" or "10.20.3.125"
        /// </summary>
        public string Server
        {
            get => _server;
            set => _server = value;
        }

        /// <summary>
        /// A value between 1-65535. 
        /// This value is minor for Pipe connections, is 808 by default for Tcp connections, and 80 by default for Http connections.
        /// </summary>
        public int Port
        {
            get => _port;
            set
            {
                // Accepts 0 through 65535, although the message says 1. For example, 70000 throws
                // and 0 is stored.
                if (value < 0 || value > UInt16.MaxValue)
                {
                    throw new ArgumentOutOfRangeException(Port_Attribute, value, String.Format(CultureInfo.CurrentCulture, "Port must be between 1-{0}", UInt16.MaxValue));
                }
                _port = value;
            }
        }

        /// <summary>
        /// Indicates that the profile should be used as a secure connection
        /// </summary>
        public bool UseSecureConnection
        {
            get => _useSecureConnection;
            set => _useSecureConnection = value;
        }

        /// <summary>
        /// The Uri that requests will be sent for discovery
        /// </summary>
        public Uri DiscoveryServiceUri
        {
            get
            {
                switch (ServerConnectionType)
                {
                    case ServerConnectionType.Pipe:
                        //net.pipe://localhost/PlatformServices/Discovery.svc
                        return new Uri(string.Format(CultureInfo.InvariantCulture, "net.pipe://{0}/PlatformServices/Discovery.svc", Server));

                    case ServerConnectionType.Tcp:
                        //net.tcp://<server>:<port>/PlatformServices/Discovery.svc
                        return new Uri(string.Format(CultureInfo.InvariantCulture, "net.tcp://{0}:{1}/PlatformServices/Discovery.svc", Server, Port));

                    case ServerConnectionType.Http:
                        //http://<server>:80/PlatformServices/Discovery.svc
                        return new Uri(string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/PlatformServices/Discovery.svc", Server, Port));

                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// The cached service endpoint URI
        /// </summary>
        public Uri CachedEndpointUri { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Two profiles are equal only when their Guids match, whatever their name, server or port.
        /// GetHashCode uses the same Guid, so hashed collections stay consistent with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ServerConnectionProfile;
            
            if (other == null)
            {
                return false;
            }
            return (Id == other.Id);
        }

        public bool Equals(IServerConnectionProfile profile, ServerConnectionProfileComparison comparison)
        {
            switch (comparison)
            {
                case ServerConnectionProfileComparison.Default:
                    // Delegates to the override, which returns false for any
                    // IServerConnectionProfile that is not a ServerConnectionProfile.
                    return Equals(profile);
                case ServerConnectionProfileComparison.Endpoint:
                    // Compares the server name ignoring case, so "LocalHost" matches "localhost",
                    // together with port, protocol and secure flag; Name and Id are ignored. A
                    // null profile throws here when its Port is read.
                    return (profile.Port == Port) && (String.Equals(profile.Server, Server, StringComparison.OrdinalIgnoreCase))&& (profile.ServerConnectionType == ServerConnectionType) && (profile.UseSecureConnection == UseSecureConnection);
                default:
                    throw new ArgumentException("Unexpected ServerConnectionProfileComparison value: " + comparison);
            }
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion

        #region IXmlSerializable Methods

        public XmlSchema GetSchema()
        {
            return null;
        }
        
        public void ReadXml(XmlReader reader)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }

            
            // Reads forward until the reader runs out of nodes, taking values from every
            // ServerConnectionProfile start element. If several such elements appear, the last one
            // wins, and the reader ends past the input.
            do 
            {
                if(reader.IsStartElement("ServerConnectionProfile"))
                {
            
                    // A missing id attribute makes the Guid constructor throw, and a missing type
                    // attribute makes Enum.Parse throw. Fields read before the failure keep their
                    // new values.
                    _id = new Guid(reader.GetAttribute(Id_Attribute));
                    _name = reader.GetAttribute(Name_Attribute);
                    _server = reader.GetAttribute(Server_Attribute);
                    _serverConnectionType = (ServerConnectionType)Enum.Parse(typeof(ServerConnectionType),reader.GetAttribute(Type_Attribute));
                    // Written straight to the field, bypassing the Port setter's range check. An
                    // absent port attribute converts to 0.
                    _port = Convert.ToInt32(reader.GetAttribute(Port_Attribute),CultureInfo.InvariantCulture);
                    // Only the exact text "1" counts as true, matching what WriteXml emits; "true"
                    // or a missing attribute reads as false.
                    _useSecureConnection = ("1" == reader.GetAttribute(UseSecureConnection_Attribute));
                }
                
            } while (reader.Read());
        }
        
        public void WriteXml(XmlWriter writer)
        {
            if (null == writer)
            {
                throw new ArgumentNullException("writer");
            }

            // Emits one element with every value as an attribute. Port is formatted in the
            // invariant culture so that ReadXml's invariant parse reads it back unchanged.
            writer.WriteStartElement("ServerConnectionProfile");
            writer.WriteAttributeString(Id_Attribute, Id.ToString());
            writer.WriteAttributeString(Name_Attribute, Name);
            writer.WriteAttributeString(Server_Attribute, Server);
            writer.WriteAttributeString(Type_Attribute, ServerConnectionType.ToString());
            writer.WriteAttributeString(Port_Attribute, Port.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString(UseSecureConnection_Attribute, (UseSecureConnection == true) ? "1" : "0");

            writer.WriteEndElement();
        }
        
        #endregion
    }
}
