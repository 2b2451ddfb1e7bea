using System;
using System.Linq;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Enumerable list of user objects.
    /// </summary>       
    public interface IUsers : IObjectSet<IUser, ICeafUser>
    {
        /// <summary>
        /// Gets the user identified by the supplied user id.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <returns>The user identified by the supplied user id
        /// or <c>null</c> if no such user is found.</returns>
        /// <exception cref="ArgumentException">Thrown if <c>userId</c> is set to <c>Guid.Empty</c>.</exception>
        IUser GetUser(Guid userId);
    }
}
