/*
 * Holds the const object-type string "ceaf.sys.instance", which is compiled into callers.
 */
namespace Garletor.Enterprise.Api.Platform
{
    public static class CeafInstance
    {
        public const string CeafObjectType = "ceaf.sys.instance";
    }
}
