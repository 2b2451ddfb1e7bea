using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Client
{
    /// <summary>
	/// This class represents a user LDAP field map.
	/// </summary>
    public class UserFieldMap : BusinessObjectProxy<ICeafUserFieldMap>, IUserFieldMap
	{
		/// <summary>
		/// Initializes a new <see cref="UserFieldMap"/> instance.
		/// </summary>
		public UserFieldMap()
			: base("ufm")
		{
		}

		/// <summary>
		/// Initializes a new <see cref="UserFieldMap"/> instance.
		/// </summary>
		public UserFieldMap (IBusinessDataContext context) : base ("ufm", context)
		{
		}

		/// <summary>
		/// Initializes a new <see cref="UserFieldMap"/> instance.
		/// </summary>
		public UserFieldMap(IOrganization organization)
            : base(organization, "ufm")
		{
            // Ties the new field map to the organization it was created under.
            ParentId = organization.Id;
		}

		/// <summary>
		/// Initializes a new <see cref="UserFieldMap"/> instance.
		/// </summary>
		public UserFieldMap(IOrganization organization, IBusinessDataContext context)
			: base(organization, "ufm", context)
		{
            // Same parent binding as the single-argument organization constructor.
            ParentId = organization.Id;
		}

		/// <summary>
		/// Each property names the directory attribute whose value fills the matching user field;
		/// the strings are stored as given, without validation.
		/// </summary>
		public string LdapGuidField
		{
			get
			{
				return Entity.LdapGuidField;
			}
			set
			{
				Entity.LdapGuidField = value;
			}
		}

		public string LdapNameField
		{
			get
			{
				return Entity.LdapNameField;
			}
			set
			{
				Entity.LdapNameField = value;
			}
		}

		public string LdapDescriptionField
		{
			get
			{
				return Entity.LdapDescriptionField;
			}
			set
			{
				Entity.LdapDescriptionField = value;
			}
		}

		public string LdapUserNameField
		{
			get
			{
				return Entity.LdapUserNameField;
			}
			set
			{
				Entity.LdapUserNameField = value;
			}
		}

		public string LdapEmailField
		{
			get
			{
				return Entity.LdapEmailField;
			}
			set
			{
				Entity.LdapEmailField = value;
			}
		}
    }
}
