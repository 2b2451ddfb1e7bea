/*
 * Changes a user's password, given either the user's id or the user object. The id path looks the
 * user up through the organization's user manager and throws ArgumentException when none is found.
 * Both paths then refuse directory users and send the username, old and new password to a user
 * manager provider opened on the organization's connection, disposed after that one call.
 */
using System;
using System.Globalization;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// Changes users' passwords on the server.
	/// </summary>
	internal class PasswordManager : OrganizationBase, IPasswordManager
	{
		internal PasswordManager(Organization organization)
			: base(organization)
		{
		}

		public void ChangePassword(Guid userId, string oldPassword, string newPassword)
		{
			IUser user = Organization.UserManager.Users.GetUser(userId);
			if (user == null)
			{
				throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, "User {0} was not found.", userId), "userId");
			}
			ChangePassword(user, oldPassword, newPassword);
		}

		public void ChangePassword(IUser user, string oldPassword, string newPassword)
		{
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			// Directory users keep their passwords in the directory.
			if (user.IsDirectoryUser)
			{
				throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, ClientStrings.ErrorCannotSetDirectoryUserPassword, user.Name));
			}
			using (IUserManagerProvider proxy = Organization.Connection.CreateInstanceProvider<IUserManagerProvider>())
			{
				// The server call is keyed by Username, not by the user's id.
				proxy.ChangePassword(user.Username, oldPassword, newPassword);
			}
		}
	}
}
