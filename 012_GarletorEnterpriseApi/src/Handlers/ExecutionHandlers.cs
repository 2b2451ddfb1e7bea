/*
 * Holds two handler identifiers as const strings, which are compiled into each caller.
 */
namespace Garletor.Enterprise.Api.Handlers
{
    public static class ExecutionHandlers
    {
        public const string TaskExecute = "taskexecute";
        public const string ResendCachedCallbacks = "resendcachedcallbacks";
    }
}
