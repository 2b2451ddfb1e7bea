using System;
using System.Runtime.Serialization;

namespace Garletor.Enterprise.Api.DataContract.Instance
{
    /// <summary>
    /// Base of the directory requests: the organization whose directory server is asked.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/instance")]
    public abstract class LdapRequest
    {
        protected LdapRequest(Guid organizationId)
        {
            OrganizationId = organizationId;
        }

        [DataMember]
        public Guid OrganizationId { get; set; }
    }

    /// <summary>
    /// Lists the directory's users or groups (by object type), filtered by SearchText when set.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/instance")]
    public class LdapSearchRequest : LdapRequest
    {
        public LdapSearchRequest(Guid organizationId, string objectType) : base(organizationId)
        {
            ObjectType = objectType;
        }

        [DataMember]
        public string ObjectType { get; set; }

        [DataMember]
        public string SearchText { get; set; }
    }

    /// <summary>
    /// Lists the members of a directory group.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/instance")]
    public class LdapGroupMembersRequest : LdapRequest
    {
        public LdapGroupMembersRequest(Guid organizationId, string groupDN) : base(organizationId)
        {
            GroupDN = groupDN;
        }

        [DataMember]
        public string GroupDN { get; set; }
    }

    /// <summary>
    /// Imports directory users, by distinguished name.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/instance")]
    public class LdapUserImportRequest : LdapRequest
    {
        public LdapUserImportRequest(Guid organizationId, string[] userDNs) : base(organizationId)
        {
            UserDNs = userDNs;
        }

        [DataMember]
        public string[] UserDNs { get; set; }
    }

    /// <summary>
    /// Imports a directory group with the given members.
    /// </summary>
    [DataContract(Namespace = "http://schemas.garletor.com/2008/instance")]
    public class LdapGroupImportRequest : LdapUserImportRequest
    {
        public LdapGroupImportRequest(Guid organizationId, string groupDN) : base(organizationId, null)
        {
            GroupDN = groupDN;
        }

        [DataMember]
        public string GroupDN { get; set; }
    }
}
