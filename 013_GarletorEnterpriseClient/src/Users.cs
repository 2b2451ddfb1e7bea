/*
 * Lists the users of an organization as a collection of the "usr" object kind and finds a single
 * user by id.
 */
using System;
using System.Collections.Generic;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Client
{
	internal class Users : ObjectSet<IUser, ICeafUser>, IUsers
	{
		public Users(Organization organization)
            : base(organization, "usr")
		{
		}

		public override IEnumerator<IUser> GetEnumerator()
		{
            // The search scope includes sub-groups, so users held in sub-groups are also returned.
            foreach (IUser u in Organization.GetEnumerator<User, IUser, ICeafUser>(200, CeafObjectType, SearchScope.IncludeSubGroups))
            {
                yield return u;
            }
		}

		public IUser GetUser(Guid userId)
		{
            return Organization.GetChildObject<User, IUser, ICeafUser>(userId, CeafObjectType);
		}
	}
}
