namespace Garletor.Enterprise.Api
{
    /// <summary>
    /// Represents the metadata definition names of common information elements of
    /// a <see cref="Garletor.Enterprise.Api.ObjectModel.ICeafObject"/>.
    /// </summary>
    public static class DefinitionNames
    {
        /// <summary>
        /// The metadata definition name for the name of the object.
        /// </summary>
        public const string ObjectName = "objName";

        /// <summary>
        /// The metadata definition name for the description of the object.
        /// </summary>
        public const string ObjectDescription = "objDesc";
    }


}
