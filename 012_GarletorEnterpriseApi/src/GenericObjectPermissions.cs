/*
 * Lowercase names of the generic add, view, edit and delete permissions.
 */
namespace Garletor.Enterprise.Api
{
    public static class GenericObjectPermissions
    {
        public const string Add = "add";
        public const string View = "view";
        public const string Edit = "edit";
        public const string Delete = "delete";
    }
}
