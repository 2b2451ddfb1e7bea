using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;

using BelroTec.Api.Data;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// Status and StatusMessage hold free-form strings, not an enum value.
    /// </summary>
    public static class TMContainerInfoConstants
    {
        /// <summary>
        /// Defines the Conatiner Info Custom Data Object Type.
        /// </summary>
        public const string ObjectType = "garletor.tmserver.tmct";
        /// <summary>
        /// Defines the Conatiner Info property objName.
        /// </summary>
        public const string Name = "objName";
        /// <summary>
        /// Defines the Conatiner Info property objDesc.
        /// </summary>
        public const string Description = "objDesc";

        /// <summary>
        /// Defines the Container Info property tmctDbName
        /// </summary>
        public const string DatabaseName = "tmctDbName";

        public const string Status = "tmctStatus";
        public const string StatusMessage = "tmctStatusMessage";

        /// <summary>
        /// The import work area key sits on the container, not on each import.
        /// </summary>
        public const string TMImportWorkArea = "tmImpWa";
    }
}
