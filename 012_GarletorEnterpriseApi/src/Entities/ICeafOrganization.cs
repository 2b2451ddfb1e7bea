using BelroTec.Api.Data;
using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// A specionsed interface for a Ceaf organization object type.
    /// </summary>
    public interface ICeafOrganization : ICeafEntityBase
    {
        /// <summary>
        /// Gets or sets the archive time.
        /// </summary>
        System.TimeSpan ArchiveTimeSpan { get; set; }

        /// <summary>
        /// Gets or sets the LDAP server object.
        /// </summary>
        ICeafLdapServer LdapServer { get; set; }

        /// <summary>
        /// Gets or sets the archive work area.
        /// </summary>
        ICeafWorkArea ArchiveWorkArea { get; set; }

        /// <summary>
        /// Gets or sets the list of statistics of the different object types.
        /// </summary>
        ICeafObjectTypeStats ObjectTypeStatistics { get; set; }

        /// <summary>
        /// Gets or sets the list of object that should be archived.
        /// </summary>
        string[] ArchiveObjectTypes { get; set; }

        /// <summary>
        /// Gets or sets whether anonymous access is allowed.
        /// </summary>
        bool AllowAnonymousAccess { get; set; }
    }
}
