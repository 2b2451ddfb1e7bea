/*
 * Holds system handler identifiers as const strings, all plain lowercase with no prefix. As
 * consts, their values are compiled into callers, so changing one means rebuilding those callers.
 */
namespace Garletor.Enterprise.Api.Handlers
{
    public static class SystemHandlers
    {
        public const string ScheduledEventCallback = "scheduledeventcallback";
        public const string Closedown = "closedown";
        public const string ClosedownComplete = "closedowncomplete";
        public const string QueryServiceAvailability = "queryserviceavailability";
        /// <summary>
        /// The C# name contains Ceaf, but the value is just "refreshservicepoolcache".
        /// </summary>
        public const string RefreshCeafServicePoolCache = "refreshservicepoolcache";
        public const string RefreshChannelEndpointCache = "refreshchannelendpointcache";
        public const string ServicePing = "serviceping";
        public const string StartService = "startservice";
        public const string StopService = "stopservice";
        public const string ServiceControl = "servicecontrol";
        public const string TaskCallback = "taskcallback";
    }
}
