using System.Collections.Generic;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Entities.Instance
{
    /// <summary>
    /// A permission on an object type, with the permissions it depends on.
    /// </summary>
    public class CeafPermission : ICeafPermission
    {
        private readonly List<int> _dependentPermissionIds = new List<int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafPermission"/> class.
        /// </summary>
        public CeafPermission(int permissionId, string objectType, string name)
        {
            PermissionId = permissionId;
            ObjectType = objectType;
            Name = name;
        }

        public void AddDependentPermissionId(int permissionId)
        {
            _dependentPermissionIds.Add(permissionId);
        }

        public int PermissionId { get; private set; }

        public string ObjectType { get; private set; }

        public string Name { get; private set; }

        public bool IsAllowed { get; set; }

        public int[] DependentPermissionIds
        {
            get { return _dependentPermissionIds.ToArray(); }
        }
    }
}
