using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Represents a collection of <see cref="IGroupFieldMap"/> objects.
    /// </summary>
    public interface IGroupFieldMaps : IObjectSet<IGroupFieldMap, ICeafGroupFieldMap>
    {
        /// <summary>
        /// Looks up one field map by its id.
        /// </summary>
        IGroupFieldMap GetGroupFieldMap(System.Guid fieldMapId);
    }
}
