/*
 * Holds the single handler identifier "schedule" as a compile-time constant.
 */
namespace Garletor.Enterprise.Api.Handlers
{
    public static class SchedulingHandlers
    {
        public const string Schedule = "schedule";
    }
}
