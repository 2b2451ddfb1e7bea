/*
 * An organization as a business object over an ICeafOrganization proxy: it exposes its user
 * manager and directory services, finds other organizations and creates descendant ones.
 */
using System;
using System.Collections.Generic;

using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Client
{
    public interface IOrganization : IBusinessObjectProxy<ICeafOrganization>
    {
        /// <summary>
        /// Gets the user manager of the organization.
        /// </summary>
        IUserManager UserManager { get; }

        IEnumerator<IOrganization> GetOrganizations();
        IOrganization GetOrganization(Guid organizationId);
        IOrganization CreateDescendentOrganization(string name, string description);
        IOrganization CreateDescendentOrganization(string name, string description, TimeSpan archiveFrequency);
        
        /// <summary>
        /// This SearchScope is the enum from this library's root namespace, not the directory
        /// services enum of the same name used by IDirectoryServer.
        /// </summary>
        IEnumerator<IOrganization> GetOrganizations(SearchScope scope);

        IDirectoryServices DirectoryServices { get; }

        IDirectoryServer CurrentDirectoryServer { get; set; }

        TimeSpan ArchiveFrequency { get; set; }

        bool AllowAnonymousAccess { get; set; }
    }
}
