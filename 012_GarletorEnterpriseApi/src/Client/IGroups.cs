using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Represents a collection of <see cref="IGroup"/> objects.
    /// </summary>
    public interface IGroups : IObjectSet<IGroup,ICeafGroup>
    {
        /// <summary>
        /// Looks up one group by its id.
        /// </summary>
        IGroup GetGroup(System.Guid groupId);
    }
}
