using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.ObjectModel;

namespace Garletor.Enterprise.Entities.Instance
{
    ///<summary>
    /// Represents a ceaf:wac object.
    ///</summary>
    public class CeafWorkAreaContainer : CeafEntityBase, ICeafWorkAreaContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CeafWorkAreaContainer"/> class.
        /// </summary>
        public CeafWorkAreaContainer()
            : base("wac")
        {
        }

        /// <summary>
        /// Gets or sets the root folder.
        /// </summary>
        /// <value>The root folder.</value>
        public string RootFolder
        {
            get
            {
                // The key is wac-prefixed, separate from CeafWorkArea's waRootFolder.
                return GetString("wacRootFolder");
            }
            set
            {
                SetProperty("wacRootFolder", value);
            }
        }
        
        /// <summary>
        /// Gets the work area template.
        /// </summary>
        /// <value>The work area template.</value>
        public ICeafWorkAreaTemplate WorkAreaTemplate
        {
            get
            {
                // Read-only, and read from the wat key, not the waTemplate key CeafWorkArea uses.
                return GetRelatedObject<ICeafWorkAreaTemplate>("wat");
            }
        }
    }
}
