using System.Collections.Generic;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Client
{
    /// <summary>
	/// This class represents a collection of user field maps.
	/// </summary>
    internal class UserFieldMaps : ObjectSet<IUserFieldMap, ICeafUserFieldMap>, IUserFieldMaps
	{
		/// <summary>
		/// Initializes a new <see cref="UserFieldMaps"/> instance.
		/// </summary>
        public UserFieldMaps(Organization organization)
            : base(organization, "ufm")
		{
		}

		/// <summary>
		/// Gets the <see cref="IUserFieldMap"/> that matches the unique identifier.
		/// </summary>
		/// <param name="fieldMapId">The unique identifier being searched for.</param>
		/// <returns>The matching <see cref="IUserFieldMap"/>, otherwise <code>null</code>, if no match can be found.</returns>
		public IUserFieldMap GetUserFieldMap(System.Guid fieldMapId)
		{
            // Looks the map up among this organization's children of the "ufm" type only.
            return Organization.GetChildObject<UserFieldMap, IUserFieldMap, ICeafUserFieldMap>(fieldMapId, CeafObjectType);
        }

		public override IEnumerator<IUserFieldMap> GetEnumerator()
		{
            // Enumerates lazily in pages of 200, including maps held in subgroups, so the result
            // can be larger than the organization's direct children.
            foreach (IUserFieldMap ufm in Organization.GetEnumerator<UserFieldMap, IUserFieldMap, ICeafUserFieldMap>(200, CeafObjectType, SearchScope.IncludeSubGroups))
            {
                yield return ufm;
            }
		}
	}
}
