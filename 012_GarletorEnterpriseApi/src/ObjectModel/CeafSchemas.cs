namespace Garletor.Enterprise.Api.ObjectModel
{
    /// <summary>
    /// Namespaces of the instance data documents.
    /// </summary>
    public static class CeafSchemas
    {
        public const string CeafDataSchemaNamespace = "http://schemas.garletor.com/2008/CeafData";
    }
}
