using System;

using Garletor.Enterprise.Api.ObjectModel;
using static Garletor.Enterprise.Api.Factories.CeafManagers;

namespace Garletor.Enterprise.Api.ObjectModel
{
    /// <summary>
    /// Event handler argument for processing a missing <see cref="ICeafObject"/> property.
    /// </summary>
    public class CeafMissingPropertyEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new <see cref="ICeafQuery"/>.
        /// </summary>
        /// <returns>A new <see cref="ICeafQuery"/> instance.</returns>
        public ICeafQuery CreateQuery()
        {
            // The query comes from the shared QueryManager and is not tied to the ids held by
            // these arguments, so callers must scope it themselves.
            ICeafQuery query = QueryManager.CreateQuery();



            return query;
        }
        /// <summary>
        /// Gets or sets the organization of the parent <see cref="ICeafObject"/>.
        /// </summary>
        public Guid OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ICeafObject.ParentId"/> of the <see cref="ICeafObject"/> 
        /// from which the missing property originates.
        /// </summary>
        public Guid ParentId { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ICeafObject.Id"/> of the <see cref="ICeafObject"/>
        /// from which the missing property originates.
        /// </summary>
        public Guid ObjectId { get; set; }

        /// <summary>
        /// Gets or sets the name of the missing property.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ICeafObjectWithType.ObjectType"/> of the
        /// <see cref="ICeafObject"/> from which the query originates.
        /// </summary>
        public string ObjectType { get; set; }
    }
}
