using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Represents a collection of <see cref="IPermissionTemplate"/> objects.
    /// </summary>
    public interface IPermissionTemplates : IObjectSet<IPermissionTemplate,ICeafPermissionTemplate>
    {
        /// <summary>
        /// Looks up one template by its id.
        /// </summary>
        IPermissionTemplate GetPermissionTemplate(System.Guid permissionTemplateId);
    }
}
