using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// A specialized interface for a Ceaf user field map type.
    /// </summary>
    public interface ICeafUserFieldMap : ICeafEntityBase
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
