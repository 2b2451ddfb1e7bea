// Stand-in for the platform library BelroTec.Api (namespace BelroTec.Api.Security): the identity,
// principal and credential contracts and the authentication/authorization plug-in managers.
using System;
using System.Security.Principal;
using System.Xml.XPath;

namespace BelroTec.Api.Security
{
    /// <summary>An identity of the platform, carried as an encrypted ticket.</summary>
    public interface IGarletorIdentity : IIdentity
    {
        Guid Guid { get; }
        int Id { get; }
        string Instance { get; }
        string Locale { get; }
        Guid ParentGuid { get; }
        bool PasswordExpired { get; }
        string Ticket { get; }
        int PermissionsChecksum { get; set; }
        long PermissionsTimestamp { get; set; }
    }

    /// <summary>A principal of the platform: an identity with its roles document.</summary>
    public interface IGarletorPrincipal : IPrincipal
    {
        XPathNavigator Roles { get; }
        bool IsInRole(Guid organizationId, string objectType, string role);
        bool IsInRole(Guid organizationId, string objectType, string role, Guid objectId);
        void SetNewIdentity(IGarletorIdentity identity);
    }

    /// <summary>User name and password for an instance.</summary>
    [Serializable]
    public class GarletorCredential
    {
        public GarletorCredential() { }

        public GarletorCredential(string instance, string userName, string password)
        {
            Instance = instance;
            UserName = userName;
            Password = password;
        }

        public string Instance { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>Checks a user's password.</summary>
    public interface IAuthenticationPlugIn
    {
        string AuthenticationType { get; }
        bool Authenticate(string userName, string password);
    }

    /// <summary>Reads a user's details after authentication.</summary>
    public interface IUserInfoPlugIn
    {
        void GetUserInfo(string userName);
        string Name { get; }
        Guid UniqueId { get; }
        int Id { get; }
        string Locale { get; }
        Guid ParentGuid { get; }
        int PermissionsChecksum { get; }
        long PermissionsTimestamp { get; }
    }

    /// <summary>Gives the authentication plug-ins of an instance.</summary>
    public interface IAuthenticationManager
    {
        IAuthenticationPlugIn GetAuthenticationPlugIn(string instance, string userName);
        IUserInfoPlugIn GetUserInfoPlugIn(string instance);
    }

    /// <summary>Gives a user's permissions document and organization membership of objects.</summary>
    public interface IAuthorizationInfoPlugIn
    {
        string GetPermissions(IGarletorIdentity identity);
        bool IsInOrganization(string instance, Guid organizationId, Guid objectId);
    }

    /// <summary>Gives the authorization plug-in of an instance.</summary>
    public interface IAuthorizationManager
    {
        IAuthorizationInfoPlugIn GetAuthorizationInfoPlugIn(string instance);
    }
}
namespace BelroTec.Api.Security
{
    /// <summary>An entity whose access is checked against the current principal's roles.</summary>
    public interface ISecurityEntity
    {
    }
}
