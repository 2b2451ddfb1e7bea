using System;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.ObjectModel;

namespace Garletor.Enterprise.Entities.Instance
{
    /// <summary>
    /// Base of the typed entities: a proxy of one object type whose name and description are kept
    /// under the shared objName and objDesc keys.
    /// </summary>
    public abstract class CeafEntityBase : CeafObjectProxy, ICeafEntityBase
    {
        /// <summary>
        /// Initializes a new entity of the object type.
        /// </summary>
        protected CeafEntityBase(string objectType)
            : base(objectType)
        {
        }

        /// <summary>
        /// Initializes an entity of the object type with the unique id.
        /// </summary>
        protected CeafEntityBase(string objectType, Guid uniqueId)
            : base(objectType)
        {
            UniqueId = uniqueId;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get { return GetString("objName"); }
            set { SetProperty("objName", value); }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get { return GetString("objDesc"); }
            set { SetProperty("objDesc", value); }
        }
    }
}
