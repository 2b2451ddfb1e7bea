namespace Garletor.TMServer.Entities
{
    using BelroTec.Api.Data;
    using Garletor.Enterprise.Api;
    using Garletor.Enterprise.Api.Entities;
    using Garletor.Enterprise.Api.ObjectModel;

    using Garletor.TMServer.Api;
    using Garletor.TMServer.Api.ObjectModel;

    /// <summary>
    /// Implements a proxy for <see cref="ITMContainerInfo"/>.
    /// </summary>
    public class TMContainerInfo : Garletor.Enterprise.ObjectModel.CeafObjectProxy, ITMContainerInfo
    {
        #region Constructors

        /// <summary>
        /// Binds this proxy to the "garletor.tmserver.tmct" object type.
        /// </summary>
        public TMContainerInfo()
            : base("garletor.tmserver.tmct")
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets the name of the container
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return GetString("objName"); }
            set { SetProperty("objName", value); }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return GetString("objDesc"); }
            set { SetProperty("objDesc", value); }
        }

        /// <summary>
        /// Gets or sets the name of the underlying database.
        /// </summary>
        public string DatabaseName
        {
            // Holds the name of the container's own database; the server comes from a separate
            // host record.
            get { return GetString("tmctDbName"); }
            set { SetProperty("tmctDbName", value); }
        }

        /// <summary>
        /// Gets the import work area.
        /// </summary>
        public ICeafWorkArea ImportWorkArea
        {
            // Read-only relation resolved by the "tmImpWa" def name.
            get { return GetRelatedObject<ICeafWorkArea>("tmImpWa"); }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public string Status
        {
            // Stored as a pick-list value, so only values defined in the store's pick list for
            // "tmctStatus" fit.
            get { return GetPickListValue("tmctStatus"); }
            set { SetPickListValue("tmctStatus", value); }
        }

        /// <summary>
        /// Gets or sets the status message
        /// </summary>
        /// <value>The status message.</value>
        public string StatusMessage
        {
            // Free text shown alongside Status, set separately from it.
            get { return GetString("tmctStatusMessage"); }
            set { SetProperty("tmctStatusMessage", value); }
        }
    }
}
