/*
 * Holds the const object-type string "mdf", which is compiled into every caller that uses it.
 */
namespace Garletor.Enterprise.Api.ObjectModel
{
    public static class CeafMetadataDefinitionConstants
    {
        public const string CeafObjectType = "mdf";
    }
}
