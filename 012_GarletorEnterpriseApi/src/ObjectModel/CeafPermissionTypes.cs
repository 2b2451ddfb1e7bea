using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.ObjectModel
{
    /// <summary>
    /// Role names checked against the current principal.
    /// </summary>
    public static class CeafPermissionTypes
    {
        public const string View = GenericObjectPermissions.View;
        public const string ViewPermissions = CeafGroupConstants.Permissions.ViewPermissions;
    }
}
