using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Interface for the group field map
    /// </summary>
    public interface IGroupFieldMap : IBusinessObjectProxy<ICeafGroupFieldMap>
    {
        /// <summary>
        /// Each property names the LDAP attribute that the matching group field is read from.
        /// </summary>
        string LdapGuidField { get; set; }
        string LdapNameField { get; set; }
        string LdapDescriptionField { get; set; }
        string LdapEmailField { get; set; }
    }
}
