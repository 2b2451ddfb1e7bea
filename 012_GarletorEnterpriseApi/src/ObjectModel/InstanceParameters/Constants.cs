namespace Garletor.Enterprise.Api.ObjectModel.InstanceParameters
{
    /// <summary>
    /// Names used in the XML form of instance parameters.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The namespace of the Param elements.
        /// </summary>
        public const string NS_CUSTOMDATA = CeafCustomDataXsd.NamespaceUri;

        /// <summary>
        /// The type name written for a query parameter, which is read back through the query manager.
        /// </summary>
        public const string TYPE_QUERY = "Garletor.Enterprise.Api.ObjectModel.ICeafQuery";
    }
}
