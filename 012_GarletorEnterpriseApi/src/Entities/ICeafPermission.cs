namespace Garletor.Enterprise.Api.Entities
{

    /// <summary>
    /// A specialized interface for a Ceaf permission.
    /// </summary>
    public interface ICeafPermission
    {
        /// <summary>
        /// Adds a Permission ID that this permission depends on for its security condition to execute correctly.
        /// </summary>
        /// <param name="permissionId">The permission ID to add.</param>
        void AddDependentPermissionId(int permissionId);
        
        /// <summary>
        /// Gets the permission ID.
        /// </summary>
        int PermissionId { get; }

        /// <summary>
        /// Gets the object type that this permission is valid to.
        /// </summary>
        string ObjectType { get; }

        /// <summary>
        /// Gets the name of the permission.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets or sets whether this permission is allowed or not in the current security context.
        /// </summary>
        bool IsAllowed { get; set; }

        /// <summary>
        /// Gets a list of dependents permission ids for a permission.
        /// Dependencies being that the security condition ands with the dependent permission ids security conditions.
        /// </summary>
        int[] DependentPermissionIds { get; }
    }
}
