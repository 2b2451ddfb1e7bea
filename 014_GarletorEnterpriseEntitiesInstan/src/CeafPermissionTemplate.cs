using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Entities.Instance
{
    
    /// <summary>
    /// Represents a ceaf:pt object.
    /// </summary>
    public class CeafPermissionTemplate : CeafPermissionBase, ICeafPermissionTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CeafPermissionTemplate"/> class.
        /// </summary>
        public CeafPermissionTemplate() : base("pt", "ptPermissions")
        {
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                // Name and description use the shared objName and objDesc keys rather than
                // pt-prefixed ones.
                return GetString("objName");
            }
            set
            {
                SetProperty("objName", value);
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                // Same shared key convention as Name.
                return GetString("objDesc");
            }
            set
            {
                SetProperty("objDesc", value);
            }
        }
    }
}
