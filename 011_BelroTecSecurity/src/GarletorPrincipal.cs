using System.Xml.Serialization;

namespace BelroTec.Security
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Security.Permissions;
    using System.Security.Principal;
    using System.Threading;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Xml.XPath;

    using log4net;
    using BelroTec.Api.Security;
    using BelroTec.Configuration.Spring;
    using BelroTec.Security.Schemas;

    public sealed class GarletorPrincipal : IGarletorPrincipal
    {
        private static ILog _log = LogManager.GetLogger(typeof(GarletorPrincipal));

        // private store of the identity
        private IGarletorIdentity _identity;

        // the roles information
        private XPathNavigator _xmlRolesNavigator;

        // the roles consolidated document
        private IXPathNavigable _xmlRoles;

        // the xml reader settings with the roles schema in
        private static XmlReaderSettings _rolesSettings;

        // authorization store plug-in
        private IAuthorizationInfoPlugIn _authorizationPlugIn;

        public GarletorPrincipal()
        {
        }

        /// <summary>
        /// principal object
        /// </summary>
        /// <param name="identity"></param>
        public GarletorPrincipal(IGarletorIdentity identity)
        {
            if (null == identity)
            {
                throw new ArgumentNullException("identity");
            }

            // get the plugin reference
            _authorizationPlugIn = GetAuthorizationInfoPlugIn(identity.Instance);

            // set the sections
            _initialize(identity, _authorizationPlugIn.GetPermissions(identity));
        }

        /// <summary>
        /// principal object
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="xmlRoles"></param>
        public GarletorPrincipal(IGarletorIdentity identity, string xmlRoles)
        {
            if (null == identity)
            {
                throw new ArgumentNullException("identity");
            }
            if (String.IsNullOrEmpty(xmlRoles))
            {
                // An empty string is rejected here as well as null, since it cannot hold a roles
                // document.
                throw new ArgumentNullException("xmlRoles");
            }

            // set the sections
            _initialize(identity, xmlRoles);
        }

        /// <summary>
        /// allows the identity to be reset
        /// </summary>
        /// <param name="identity"></param>
        [StrongNameIdentityPermission(SecurityAction.LinkDemand,
            PublicKey =
                "002400000480000094000000060200000024000052534131000400000100010013f795cf308f1cb7b368d9dec675d92d677449fe6849aca68a1400e21445c2d01e7e5994b9f2b01306a5208c750e9f7beedc3efac831f003f9a55b391048e7ad665a4c5a8efafc09b636db82394a47285ea8aef41109c693801d167945027381708f96533cc31fc4de1e12bfd440c6c06d0bd712629b1906336e69993bc084c0"
            )]
        public void SetNewIdentity(IGarletorIdentity identity)
        {
            if (null == identity)
            {
                throw new ArgumentNullException("identity");
            }

            // set the private reference
            _identity = identity;
        }

        public static IGarletorPrincipal CurrentPrincipal
        {
            get
            {
                // Returns null when the thread principal is of another type, not an exception.
                if (((Thread.CurrentPrincipal as IGarletorPrincipal) != null))
                {
                    return Thread.CurrentPrincipal as IGarletorPrincipal;
                }

                return null;
            }
        }


        public static IGarletorIdentity CurrentIdentity
        {
            get
            {
                if (((Thread.CurrentPrincipal as IGarletorPrincipal) != null))
                {
                    // Yields null if the principal is a GarletorPrincipal but its identity is of
                    // another type.
                    return Thread.CurrentPrincipal.Identity as IGarletorIdentity;
                }

                return null;
            }
        }

        /// <summary>
        /// roles accessor
        /// </summary>
        public XPathNavigator Roles
        {
            get { return _xmlRolesNavigator; }
        }


        /// <summary>
        /// determines if a user is in a role
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="objectType"></param>
        /// <param name="role"></param>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public bool IsInRole(Guid organizationId, string objectType, string role, Guid objectId)
        {
            // A restriction is only consulted once the role itself is held, so a missing role
            // returns false without touching the plug-in.
            if (IsInRole(organizationId, objectType, role))
            {
                // check the restriction policy for the role
                if (_isRoleRestricted(organizationId, objectType, role))
                {
                    // check objectId is not empty
                    if (Guid.Empty.Equals(objectId))
                    {
                        // A restricted role cannot be granted without an object to check, so an
                        // empty guid fails rather than returning false.
                        throw new ArgumentNullException("objectId");
                    }

                    // get the plugin reference
                    if (null == _authorizationPlugIn)
                    {
                        // The plug-in is resolved lazily here because the constructor taking a
                        // roles string never sets it.
                        _authorizationPlugIn = GetAuthorizationInfoPlugIn(_identity.Instance);
                    }

                    // check the organization-object inclusion policy
                    if (_authorizationPlugIn.IsInOrganization(_identity.Instance, organizationId, objectId))
                    {
                        return true;
                    }

                    // restriction policy denied access
                    return false;
                }

                // role is not restricted
                return true;
            }

            // not in role
            return false;
        }


        /// <summary>
        /// determines if a user is in a role
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="objectType"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        public bool IsInRole(Guid organizationId, string objectType, string role)
        {
            // validate params
            if (Guid.Empty.Equals(organizationId))
            {
                throw new ArgumentNullException("organizationId");
            }
            if (String.IsNullOrEmpty(objectType))
            {
                throw new ArgumentNullException("objectType");
            }
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentNullException("role");
            }
            // The guid is upper-cased and the role lower-cased to match the stored form; the
            // objectType is matched as given, so its case must agree with the document.
            if (_xmlRolesNavigator.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, RolesXpath.HasRoleByOrganizationUniqueId, organizationId.ToString().ToUpper(CultureInfo.InvariantCulture), objectType, role.ToLower(CultureInfo.InvariantCulture))) != null)
            {
                // is in role
                return true;
            }

            // not in role
            return false;
        }


        public IIdentity Identity
        {
            get { return _identity; }
        }

        /// <summary>
        /// determines if a user is in a role
        /// </summary>
        /// <param name="role"> </param>
        /// <returns></returns>
        public bool IsInRole(string role)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentNullException("role");
            }

            // splits up <<organizationId>>\<<objectId>>\<<objectType>>\<<role>>
            string[] securityData = role.Split('\\');

            // 4 data entries
            if (securityData.Length == 4)
            {
                // A section that is not a valid guid makes the Guid constructor throw a
                // FormatException.
                var organizationId = new Guid(securityData[0]);
                var objectId = new Guid(securityData[1]);
                string objectType = securityData[2];
                string role2 = securityData[3];

                // The four-part form goes through the restriction check; the three-part form does
                // not.
                return IsInRole(organizationId, objectType, role2, objectId);
            }
            // 3 entries
            else if (securityData.Length == 3)
            {
                var organizationId = new Guid(securityData[0]);
                string objectType = securityData[1];
                string role2 = securityData[2];

                return IsInRole(organizationId, objectType, role2);
            }
            else
            {
                throw new InvalidOperationException("incorrect number of data sections in role.");
            }
        }

        /// <summary>
        /// builds a roles xpath with IGarletorObjectToken and an objectType and name
        /// </summary>
        /// <param name="organizationToken"></param>
        /// <param name="objectType"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        private static string BuildRolesXPath(IGarletorObjectToken organizationToken, string objectType, string role)
        {
            // if the id is present, use it, otherwise use the unique id
            if (organizationToken.Id.HasValue)
            {
                return string.Format(CultureInfo.InvariantCulture, RolesXpath.HasRoleByOrganizationId, organizationToken.Id, objectType, role);
            }
            else if (organizationToken.UniqueId.HasValue)
            {
                return string.Format(CultureInfo.InvariantCulture, RolesXpath.HasRoleByOrganizationUniqueId, organizationToken.UniqueId.ToString().ToUpper(CultureInfo.InvariantCulture), objectType, role);
            }
            else
            {
                throw new InvalidOperationException("organizationToken has no id or uniqueid set.");
            }
        }

        /// <summary>
        /// builds a roles xpath with IGarletorObjectToken and an permissionId
        /// </summary>
        /// <param name="organizationToken"></param>
        /// <param name="permissionId"></param>
        /// <returns></returns>
        private static string BuildRolesXPath(IGarletorObjectToken organizationToken, int permissionId)
        {
            // if the id is present, use it, otherwise use the unique id
            if (organizationToken.Id.HasValue)
            {
                return string.Format(CultureInfo.InvariantCulture, RolesXpath.HasPermissionByOrganizationId, organizationToken.Id, permissionId);
            }
            else if (organizationToken.UniqueId.HasValue)
            {
                return string.Format(CultureInfo.InvariantCulture,
                                     RolesXpath.HasPermissionByOrganizationUniqueId, organizationToken.UniqueId.ToString().ToUpper(CultureInfo.InvariantCulture), permissionId);
            }
            else
            {
                throw new InvalidOperationException("organizationToken has no id or uniqueid set.");
            }
        }

        /// <summary>
        /// determines restriction policy for a role
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="objectType"></param>
        /// <param name="role"> </param>
        /// <returns></returns>
        private bool _isRoleRestricted(Guid organizationId, string objectType, string role)
        {
            // check role exists and is restricted
            if (_xmlRolesNavigator.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, RolesXpath.IsRoleRestrictedByOrganizationUniqueId, organizationId.ToString().ToUpper(CultureInfo.InvariantCulture), objectType, role.ToLower(CultureInfo.InvariantCulture))) != null)
            {
                // is restricted
                return true;
            }

            return false;
        }


        /// <summary>
        /// initializes the principal
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="xmlRoles"></param>
        private void _initialize(IGarletorIdentity identity, string xmlRoles)
        {
            // cache settings if not already done
            if (_rolesSettings == null)
            {
                _rolesSettings = new XmlReaderSettings();
                // The schema is read from an embedded resource, so renaming the resource or the
                // namespace breaks every principal construction.
                _rolesSettings.Schemas.Add(null, XmlReader.Create(Assembly.GetExecutingAssembly().GetManifestResourceStream("BelroTec.Security.Schemas.Roles.xsd")));
                _rolesSettings.ValidationType = ValidationType.Schema;
            }

            // this reads and validates permissions xml doc.
            using (var reader = XmlReader.Create(new StringReader(xmlRoles), _rolesSettings))
            {
                try
                {
                    _xmlRoles = new XPathDocument(reader);
                    _xmlRolesNavigator = _xmlRoles.CreateNavigator();
                    // The identity is set only after the document loads, so a failed load never
                    // leaves an identity paired with no roles.
                    _identity = identity;
                }
                catch (XmlSchemaValidationException xsve)
                {
                    _log.Error(xsve.Message, xsve);
                    // The error is logged and rethrown unchanged, so callers still see the schema
                    // exception.
                    throw;
                }
            }
        }

        private static IAuthorizationInfoPlugIn GetAuthorizationInfoPlugIn(string instance)
        {
            // The manager is looked up in the Spring context on every call.
            var authorizationManager = AssemblySpringContextManager.GetObject<IAuthorizationManager>();

            return authorizationManager.GetAuthorizationInfoPlugIn(instance);
        }
    }
}
