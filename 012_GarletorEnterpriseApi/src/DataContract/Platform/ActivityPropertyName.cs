namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Names of the values an activity carries for its handler.
    /// </summary>
    public static class ActivityPropertyName
    {
        public const string Instance = MessageXsd.AttributeInstance;
        public const string Locale = "locale";
    }
}
