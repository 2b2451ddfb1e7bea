using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.ObjectModel;

namespace Garletor.Enterprise.Entities.Instance
{
    ///<summary>
    /// Represents a ceaf:wat object.
    ///</summary>
    public class CeafWorkAreaTemplate : CeafEntityBase, ICeafWorkAreaTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CeafWorkAreaTemplate"/> class.
        /// </summary>
        public CeafWorkAreaTemplate()
            : base("wat")
        {
        }

        /// <summary>
        /// Gets or sets the dynamic folders.
        /// </summary>
        /// <value>The dynamic folders.</value>
        public string[] DynamicFolders
        {
            get
            {
                // The value is a string array, stored under one key.
                return GetStringArray("watDynamicFolders");
            }
            set
            {
                SetProperty("watDynamicFolders", value);
            }
        }
    }
}
