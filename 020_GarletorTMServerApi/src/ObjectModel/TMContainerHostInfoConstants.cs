using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;

using BelroTec.Api.Data;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// The provider constants are invariant names of ADO.NET data providers.
    /// </summary>
    public static class TMContainerHostInfoConstants
    {
        /// <summary>
        /// Defines the Container Host Info Custom Data Object Type.
        /// </summary>
        public const string ObjectType = "garletor.tmserver.tmdb";
        /// <summary>
        /// Defines the Container Host Info property objName.
        /// </summary>
        public const string Name = "objName";
        /// <summary>
        /// Defines the Container Host Info property objDesc.
        /// </summary>
        public const string Description = "objDesc";
        /// <summary>
        /// Defines the Container Host Info property tmdbServer.
        /// </summary>
        public const string ServerName = "tmdbServer";
        /// <summary>
        /// Defines the Container Host Info property tmdbProv.
        /// </summary>
        public const string Provider = "tmdbProv";
        /// <summary>
        /// Defines the Container Host Info property tmdbVer.
        /// </summary>
        public const string Version = "tmdbVer";
        /// <summary>
        /// Defines the SQL Server provider name.
        /// </summary>
        public const string SqlServerProvider = "System.Data.SqlClient";
        
        /// <summary>
        /// Defines the Microsoft Oracle provider name.
        /// </summary>
        public const string MSOracleProvider = "System.Data.OracleClient";

        /// <summary>
        /// Defines the native Oracle provider name.
        /// </summary>
        public const string NativeOracleProvider = "Oracle.DataAccess.Client";
    }
}
