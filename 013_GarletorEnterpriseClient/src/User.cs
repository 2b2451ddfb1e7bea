/*
 * Presents a stored user record as a business object of kind "usr" and exposes its fields as
 * properties that read and write the wrapped entity directly. The locale is converted between a
 * CultureInfo and a stored language through a shared language cache, which is filled from the
 * connection the first time a locale is assigned. A user counts as a directory user whenever it
 * carries a directory name. SetPassword refuses directory users and blank passwords before it
 * hands the password to the entity.
 */
using System;
using System.Globalization;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Client
{
	public class User : BusinessObjectProxy<ICeafUser>, IUser
	{
		public User()
            : base("usr")
		{
		}

		public User(IBusinessDataContext context)
			: base("usr", context)
		{
		}

		public User(IOrganization organization)
            : base(organization, "usr")
		{
            // Records the owning organization as the parent of the new user.
            ParentId = organization.Id;
		}

		public User(IOrganization organization, IBusinessDataContext context)
			: base(organization, "usr", context)
		{
            ParentId = organization.Id;
		}

		public string Username
		{
			get
			{
				return Entity.Username;
			}

			set
			{
				Entity.Username = value;
			}
		}

		public string EmailAddress
		{
			get
			{
				return Entity.Email;
			}

			set
			{
				Entity.Email = value;
			}
		}

		public bool AccountEnabled
		{
			get
			{
				return Entity.AccountEnabled;
			}
			set
			{
				Entity.AccountEnabled = value;
			}
		}

		public CultureInfo Locale
		{
			get
			{
				// A user with no stored language gets a null culture instead of an exception.
				if (Entity.Locale != null)
				{
                    return Entity.Locale.CultureInfo;
				}

				return null;
			}

			set
			{
                // The cache has to be filled before Search is called; the first locale assignment
                // fills it from this object's connection.
                if (!BusinessLanguageCache.IsInitialized)
                {
                    BusinessLanguageCache.Initialize(Connection);
                }

                Entity.Locale = BusinessLanguageCache.Search(value).Language;
			}
		}

		public bool IsDirectoryUser
		{
			get
			{
				return (Entity.LdapDN != null);
			}
		}

		public string DirectoryName 
		{ 
			get
			{
				return Entity.LdapDN;
			}
		}

		public void SetPassword(string password)
		{
			// This check runs before the password check, so a directory user gets
			// InvalidOperationException even when the password is empty.
			if (IsDirectoryUser)
			{
				throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, ClientStrings.ErrorCannotSetDirectoryUserPassword, Name));
			}

			// An empty string is rejected the same way as null, with ArgumentNullException.
			if (string.IsNullOrEmpty(password))
			{
				throw new ArgumentNullException("password");
			}

			Entity.SetPassword(password);
		}
	}
}
