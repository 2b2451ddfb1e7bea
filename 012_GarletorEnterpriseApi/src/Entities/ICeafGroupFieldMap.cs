using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// A specionsed interface for a Ceaf group field map type.
    /// </summary>
    public interface ICeafGroupFieldMap : ICeafEntityBase
    {
        /// <summary>
        /// Gets or sets the name of the field in the directory server that is mapped to 
        /// the group's unique id.
        /// </summary>
        string LdapGuidField { get; set; }

        /// <summary>
        /// Gets or sets the name of the field in the directory server that is mapped to 
        /// the group's name.
        /// </summary>
        string LdapNameField { get; set; }

        /// <summary>
        /// Gets or sets the name of the field in the directory server that is mapped to 
        /// the group's description.
        /// </summary>
        string LdapDescriptionField { get; set; }

        /// <summary>
        /// Gets or sets the name of the field in the directory server that is mapped to 
        /// the group's e-mail address.
        /// </summary>
        string LdapEmailField { get; set; }
    }
}
