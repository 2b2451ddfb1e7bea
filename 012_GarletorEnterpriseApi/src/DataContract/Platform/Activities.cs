using Garletor.Enterprise.Api.Handlers;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Handler names of the activities, by the service that runs them.
    /// </summary>
    public static class Activities
    {
        public static class Platform
        {
            public const string GetLocalText = BusinessHandlers.ActivityGetLocalText;
            public const string SaveSettings = BusinessHandlers.ActivitySaveSettings;
        }
    }
}
