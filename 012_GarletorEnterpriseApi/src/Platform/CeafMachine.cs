/*
 * Holds the const object-type string "ceaf.sys.machine", which is compiled into callers.
 */
namespace Garletor.Enterprise.Api.Platform
{
    public static class CeafMachine
    {
        public const string CeafObjectType = "ceaf.sys.machine";
    }
}
