namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// Holds constants for the ceaf group type.
    /// </summary>
    public static class CeafGroupConstants
    {
        /// <summary>
        /// The Ceaf object type string for this type.
        /// </summary>
        public const string CeafObjectType = "grp";

        /// <summary>
        /// Holds field name constants for the fields in the database for this type.
        /// </summary>
        public static class FieldNames
        {
            /// <summary>
            /// The field name of the list of members in a group.
            /// </summary>
            public const string Members = "grpMembers";

            /// <summary>
            /// The field name of the list of permission template ids that this group is a member of.
            /// </summary>
            public const string Permissions = "grpPermissions";

            /// <summary>
            /// Flag indicating whether the group supports self registration or not.
            /// </summary>
            public const string SelfRegistered = "grpSelfReg";
        }

        /// <summary>
        /// Group permission types constants used for inheritance.
        /// </summary>
        public static class Permissions
        {
            /// <summary>
            /// Permission to view global permissions.
            /// </summary>
            public const string ViewPermissions = "viewPermissions";
        }
    }
}
