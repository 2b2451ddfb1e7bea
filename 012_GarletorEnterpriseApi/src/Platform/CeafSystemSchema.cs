/*
 * Holds the const object-type string "ceaf.sys.systemschema", which is compiled into callers.
 */
namespace Garletor.Enterprise.Api.Platform
{
    public static class CeafSystemSchema
    {
        public const string CeafObjectType = "ceaf.sys.systemschema";
    }
}
