using System;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Enumerable list of user field map objects.
    /// </summary>       
    public interface IUserFieldMaps : IObjectSet<IUserFieldMap, ICeafUserFieldMap>
    {
        /// <summary>
        /// Gets the user field map identified by the supplied user field map id.
        /// </summary>
        /// <param name="fieldMapId">The user field map id.</param>
        /// <returns>The user field map identified by the supplied user field map id
        /// or <c>null</c> if no such user field map is found.</returns>
        /// <exception cref="ArgumentException">Thrown if <c>fieldMapId</c> is set to <c>Guid.Empty</c>.</exception>
        IUserFieldMap GetUserFieldMap(Guid fieldMapId);
    }
}
