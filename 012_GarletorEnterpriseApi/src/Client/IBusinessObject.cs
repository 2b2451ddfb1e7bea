using System;
using BelroTec.Api.Data;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// A client-side entity scoped to an organization and bound to a connection and a data context.
    /// </summary>
    public interface IBusinessObject : ICustomDataEntity
    {
        /// <summary>
        /// Gets or sets the organization scope of the object.
        /// </summary>
        IOrganization OrganizationScope { get; set; }

        /// <summary>
        /// Gets or sets the connection to the platform service.
        /// </summary>
        IServerConnection Connection { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="IBusinessDataContext"/> of the object.
        /// </summary>
        IBusinessDataContext Context { get; set; }

        /// <summary>
        /// Gets or sets the object's unique id.		
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the object's parent unique id.
        /// </summary>
        Guid ParentId { get; set; }

        /// <summary>
        /// Gets or sets the object's organization id.
        /// </summary>
        Guid OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the object's name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the object's description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets the <see cref="ObjectModel.ICeafObjectProxy"/> which forms the basis
        /// of the business object.
        /// </summary>
        ICeafObjectProxy Proxy { get; }

        /// <summary>
        /// Asserts the edit permission.
        /// </summary>
        void AssertEditPermission();

        /// <summary>
        /// Asserts the view permission.
        /// </summary>
        void AssertViewPermission();

        /// <summary>
        /// Asserts the add permission.
        /// </summary>
        void AssertAddPermission();

        /// <summary>
        /// Asserts the delete permission.
        /// </summary>
        void AssertDeletePermission();

        /// <summary>
        /// Asserts the save permission.
        /// </summary>
        void AssertSavePermission();

        /// <summary>
        /// Checks the named role, such as a GenericObjectPermissions value, against the given
        /// object type instead of the object's own type.
        /// </summary>
        void AssertPermission(string objectType, string role);

    }
}
