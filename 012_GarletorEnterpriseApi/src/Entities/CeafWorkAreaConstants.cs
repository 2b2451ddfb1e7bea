using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// Constants for the ceaf work area type.
    /// </summary>
    public static class CeafWorkAreaConstants
    {
        /// <summary>
        /// The Ceaf object type string for this type.
        /// </summary>
        public const string CeafObjectType = "wa";

        /// <summary>
        /// Holds field name constants for the fields in the database for this type.
        /// </summary>
        public static class FieldNames
        {
            /// <summary>
            /// The name of the root folder field in the database.
            /// </summary>
            public const string RootFolder = "waRootFolder";

            /// <summary>
            /// The name of the root folder full path field in the database.
            /// </summary>
            public const string FullPath = "waFullPath";

            /// <summary>
            /// The name of the work area template field in the database.
            /// </summary>
            public const string WorkAreaTemplate = "waTemplate";
        }
    }
}
