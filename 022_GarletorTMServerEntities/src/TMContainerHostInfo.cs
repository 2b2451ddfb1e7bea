namespace Garletor.TMServer.Entities
{
    using System;
    using System.Globalization;

    using BelroTec.Api.Data;
    using Garletor.Enterprise.Api.ObjectModel;

    using Garletor.TMServer.Api;
    using Garletor.TMServer.Api.ObjectModel;

    /// <summary>
    /// Implements a proxy for <see cref="ITMContainerHostInfo"/>.
    /// </summary>
    public class TMContainerHostInfo : Garletor.Enterprise.ObjectModel.CeafObjectProxy, ITMContainerHostInfo
    {
        #region Constructors

        /// <summary>
        /// Binds this proxy to the "garletor.tmserver.tmdb" object type, which describes a database
        /// host.
        /// </summary>
        public TMContainerHostInfo()
            : base("garletor.tmserver.tmdb")
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets the name of the container host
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
        /// Gets or sets the name of the server.
        /// </summary>
        /// <value>The name of the server.</value>
        public string ServerName
        {
            get { return GetString("tmdbServer"); }
            set { SetProperty("tmdbServer", value); }
        }

        /// <summary>
        /// Gets or sets the provider.
        /// </summary>
        /// <value>The provider.</value>
        public string Provider
        {
            // Provider and version are stored as free strings, with no validation in this proxy.
            get { return GetString("tmdbProv"); }
            set { SetProperty("tmdbProv", value); }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public string Version
        {
            get { return GetString("tmdbVer"); }
            set { SetProperty("tmdbVer", value); }
        }
        /// <summary>
        /// Only the server name goes into the builder; any other connection settings must be added
        /// by the caller.
        /// </summary>
        public DatabaseConnectionStringBuilder CreateConnectionStringBuilder()
        {
            // The invariant culture keeps the "server=" text the same on every machine.
            var csb = new DatabaseConnectionStringBuilder(string.Format(CultureInfo.InvariantCulture, "server={0}", ServerName));
            return csb;
        }
    }
}
