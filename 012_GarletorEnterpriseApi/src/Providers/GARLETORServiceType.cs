/*
 * Lists service kinds, used for IActivity.CallbackServiceType.
 */
namespace Garletor.Enterprise.Api.Providers
{
    public enum GARLETORServiceType
    {
        Unknown,
        Business,
        Management,
        Scheduling,
        Integration,
        /// <summary>
        /// Explicit 5 matches the implicit count from Unknown at 0, so Streaming is 6 and Web is 7.
        /// </summary>
        Execution = 5,
        Streaming,
        Web
    }
}
