using BelroTec.Api.Data;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Represents a user field map.
    /// </summary>
    public interface IUserFieldMap : IBusinessObjectProxy<ICeafUserFieldMap>
    {
        /// <summary>
        /// Gets or sets the name of the field in the directory server that is mapped to 
        /// the user's unique id.
        /// </summary>
        string LdapGuidField { get; set; }

        /// <summary>
        /// Gets or sets the name of the field in the directory server that is mapped to 
        /// the user's name.
        /// </summary>
        string LdapNameField { get; set; }

        /// <summary>
        /// Gets or sets the name of the field in the directory server that is mapped to 
        /// the user's description.
        /// </summary>
        string LdapDescriptionField { get; set; }

        /// <summary>
        /// Gets or sets the name of the field in the directory server that is mapped to 
        /// the user's username.
        /// </summary>
        string LdapUserNameField { get; set; }

        /// <summary>
        /// Gets or sets the name of the field in the directory server that is mapped to 
        /// the user's e-mail address.
        /// </summary>
        string LdapEmailField { get; set; }
    }
}
