using System;
using System.Collections.Generic;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// An organization: the scope of users, groups, permission templates and descendent
	/// organizations.
	/// </summary>
	public class Organization : BusinessObjectProxy<ICeafOrganization>, IOrganization
	{
		private IUserManager _userManager;

		public Organization()
			: base("org")
		{
		}

		/// <summary>
		/// Initializes a descendent organization of the parent.
		/// </summary>
		public Organization(IOrganization parent)
			: base(parent, "org")
		{
			ParentId = parent.Id;
		}

		/// <summary>
		/// Initializes the client of an organization read from the server; the organization is its
		/// own scope.
		/// </summary>
		public Organization(IServerConnection connection, ICeafOrganization entity)
			: base("org")
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			Connection = connection;
			Entity = entity;
			OrganizationScope = this;
		}

		/// <summary>
		/// Reads the organization from the server and returns its client.
		/// </summary>
		public static IOrganization Connect(IServerConnection connection, Guid organizationId)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			ICeafQuery query = CeafManagers.QueryManager.CreateQuery(SearchScope.Ids, QueryOptions.None, "org");
			query.ObjectTypes["org"].AddObject(organizationId);
			ICeafObjectCollection results;
			using (IObjectProvider objectProvider = connection.CreateInstanceProvider<IObjectProvider>())
			{
				results = objectProvider.GetObjectCollection(organizationId, organizationId, query);
			}
			return new Organization(connection, results.GetObject<ICeafOrganization>(organizationId));
		}

		public IUserManager UserManager
		{
			get
			{
				if (_userManager == null)
				{
					_userManager = new UserManager(this);
				}
				return _userManager;
			}
		}

		public IEnumerator<IOrganization> GetOrganizations()
		{
			return GetOrganizations(SearchScope.Parent);
		}

		public IEnumerator<IOrganization> GetOrganizations(SearchScope scope)
		{
			return GetEnumerator<Organization, IOrganization, ICeafOrganization>(200, "org", scope).GetEnumerator();
		}

		public IOrganization GetOrganization(Guid organizationId)
		{
			return GetChildObject<Organization, IOrganization, ICeafOrganization>(organizationId, "org");
		}

		public IOrganization CreateDescendentOrganization(string name, string description)
		{
			var organization = new Organization(this) { Name = name, Description = description };
			SaveObject(organization);
			return organization;
		}

		public IOrganization CreateDescendentOrganization(string name, string description, TimeSpan archiveFrequency)
		{
			var organization = new Organization(this) { Name = name, Description = description, ArchiveFrequency = archiveFrequency };
			SaveObject(organization);
			return organization;
		}

		/// <summary>
		/// Not supported: the directory services client is not part of this library.
		/// </summary>
		public IDirectoryServices DirectoryServices
		{
			get { throw new NotSupportedException("Directory services are not available in this client."); }
		}

		/// <summary>
		/// Not supported: the directory services client is not part of this library.
		/// </summary>
		public IDirectoryServer CurrentDirectoryServer
		{
			get { throw new NotSupportedException("Directory services are not available in this client."); }
			set { throw new NotSupportedException("Directory services are not available in this client."); }
		}

		public TimeSpan ArchiveFrequency
		{
			get { return Entity.ArchiveTimeSpan; }
			set { Entity.ArchiveTimeSpan = value; }
		}

		public bool AllowAnonymousAccess
		{
			get { return Entity.AllowAnonymousAccess; }
			set { Entity.AllowAnonymousAccess = value; }
		}
	}
}
