using BelroTec.Api.Data;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.TMServer.Api;
using Garletor.TMServer.Api.ObjectModel;

namespace Garletor.TMServer.Entities
{
    /// <summary>
    /// Proxy for the "garletor.tmserver.tustats" object type holding a TU count; name and
    /// description are read-only here.
    /// </summary>
    public class TuStats : Garletor.Enterprise.ObjectModel.CeafObjectProxy, ITuStats
    {
        #region Constructors

        public TuStats()
            : base("garletor.tmserver.tustats")
        {
        }

        #endregion

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return GetString("objName"); }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return GetString("objDesc"); }
        }

        /// <summary>
        /// Gets or sets the total TU count.
        /// </summary>
        /// <value>The total TU count.</value>
        public int TotalTuCount
        {
            // The only writable field; it stores the total TU count.
            get { return GetInt32("tustatsCount"); }
            set { SetProperty("tustatsCount", value); }
        }

    }
}
