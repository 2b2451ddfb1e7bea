using System;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.ObjectModel;

namespace Garletor.Enterprise.Entities.Instance
{
    ///<summary>
    /// Represents a ceaf:wa object.
    ///</summary>
    public class CeafWorkArea : CeafEntityBase, ICeafWorkArea
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CeafWorkArea"/> class.
        /// </summary>
        public CeafWorkArea()
            : base("wa")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafWorkArea"/> class.
        /// </summary>
        /// <param name="uniqueId">The unique id.</param>
        public CeafWorkArea(Guid uniqueId)
            : base("wa", uniqueId)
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
                return GetString("waRootFolder");
            }
            set
            {
                SetProperty("waRootFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets the work area template.
        /// </summary>
        /// <value>The work area template.</value>
        public ICeafWorkAreaTemplate WorkAreaTemplate
        {
            get
            {
                // The key here is waTemplate. CeafWorkAreaContainer reads its template from a
                // different key, wat.
                return GetRelatedObject<ICeafWorkAreaTemplate>("waTemplate");
            }
            set
            {
                // The value must also be an ICeafObjectProxy, or the cast throws.
                AddRelatedObject("waTemplate", (ICeafObjectProxy)value);
            }
        }

        /// <summary>
        /// Gets the containment chain for this work area object.
        /// </summary>
        public string FullPath
        {
            get
            {
                // This property has no setter, so this class never writes waFullPath.
                return GetString("waFullPath");
            }
        }
    }
}
