using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// Represents the ceaf work area container type.
    /// </summary>
    public static class CeafWorkAreaContainerConstants
    {
        /// <summary>
        /// The Ceaf object type string for this type.
        /// </summary>
        public const string CeafObjectType = "wac";

        /// <summary>
        /// Holds field name constants for the fields in the database for this type.
        /// </summary>
        public static class FieldNames
        {
            /// <summary>
            /// The name of the root folder.
            /// </summary>
            public const string RootFolder = "wacRootFolder";

            /// <summary>
            /// The name of the work area template.
            /// </summary>
            public const string WorkAreaTemplate = "wacTemplate";
        }
    }
}
