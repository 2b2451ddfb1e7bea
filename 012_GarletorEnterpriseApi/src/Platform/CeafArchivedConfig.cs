/*
 * Holds the const object-type string "ceaf.sys.archivedconfig", which uses the shared "ceaf.sys."
 * prefix.
 */
namespace Garletor.Enterprise.Api.Platform
{
    public static class CeafArchivedConfig
    {
        public const string CeafObjectType = "ceaf.sys.archivedconfig";
    }
}
