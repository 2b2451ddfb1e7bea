using System.Xml;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.ObjectModel;

namespace Garletor.Enterprise.Entities.Instance
{
    /// <summary>
    /// Base of the entities that hold a set of permissions, kept as a permissions document in one
    /// custom property.
    /// </summary>
    public abstract class CeafPermissionBase : CeafObjectProxy
    {
        private readonly string _permissionsPropertyName;

        /// <summary>
        /// Initializes a new entity of the object type whose permissions are kept in the named property.
        /// </summary>
        protected CeafPermissionBase(string objectType, string permissionsPropertyName)
            : base(objectType)
        {
            _permissionsPropertyName = permissionsPropertyName;
        }

        /// <summary>
        /// Gets or sets the permissions.
        /// </summary>
        public ICeafPermission[] Permissions
        {
            get
            {
                XmlDocument permissionXml = GetCustomProperty(_permissionsPropertyName);
                return permissionXml == null ? new ICeafPermission[0] : new PermissionParser(permissionXml).CurrentToArray();
            }
            set
            {
                SetProperty(_permissionsPropertyName, PermissionParser.Serialize(value, _permissionsPropertyName));
            }
        }
    }
}
