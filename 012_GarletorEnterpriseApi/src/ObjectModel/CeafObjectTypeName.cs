using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.ObjectModel
{
    /// <summary>
    /// Object type names of the instance data, and the name of the data document's root element.
    /// </summary>
    public static class CeafObjectTypeName
    {
        public const string DataType = "Data";
        public const string Org = CeafOrganizationConstants.CeafObjectType;
        public const string User = CeafUserConstants.CeafObjectType;
        public const string Group = CeafGroupConstants.CeafObjectType;
        /// <summary>
        /// The permission templates a group is given.
        /// </summary>
        public const string ProcTemplate = CeafPermissionTemplateConstants.CeafObjectType;
        /// <summary>
        /// The permissions that can be set (available permissions).
        /// </summary>
        public const string AdminPermSetting = CeafAvailablePermissionConstants.CeafObjectType;
    }
}
