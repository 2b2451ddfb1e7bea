/*
 * Holds the const object-type string "ceaf.sys.service", which is compiled into callers.
 */
namespace Garletor.Enterprise.Api.Platform
{
    public static class CeafService
    {
        public const string CeafObjectType = "ceaf.sys.service";
    }
}
