namespace Garletor.Enterprise.Providers {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings (Resources.resx).
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Garletor.Enterprise.Providers.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string CredentialProvider_FailedToLoad => ResourceManager.GetString("CredentialProvider_FailedToLoad", Culture);
        internal static string CredentialProvider_FailedToLoad_EmptyUserName => ResourceManager.GetString("CredentialProvider_FailedToLoad_EmptyUserName", Culture);
        internal static string CredentialProvider_FailedToLoad_FailedToDecryptPassword => ResourceManager.GetString("CredentialProvider_FailedToLoad_FailedToDecryptPassword", Culture);
        internal static string CredentialProvider_FailedToLoad_InvalidAuthenticationMode => ResourceManager.GetString("CredentialProvider_FailedToLoad_InvalidAuthenticationMode", Culture);
        internal static string CredentialProvider_FailedToLoad_MissingPassword => ResourceManager.GetString("CredentialProvider_FailedToLoad_MissingPassword", Culture);
        internal static string CredentialProvider_FailedToLoad_MissingUserName => ResourceManager.GetString("CredentialProvider_FailedToLoad_MissingUserName", Culture);
        internal static string ErrorAuthenticationFailed => ResourceManager.GetString("ErrorAuthenticationFailed", Culture);
        internal static string ErrorBadLogOnResponse => ResourceManager.GetString("ErrorBadLogOnResponse", Culture);
        internal static string ErrorIdentityNull => ResourceManager.GetString("ErrorIdentityNull", Culture);
        internal static string ErrorInteractiveLogonForbidden => ResourceManager.GetString("ErrorInteractiveLogonForbidden", Culture);
        internal static string ErrorInvalidCredentials => ResourceManager.GetString("ErrorInvalidCredentials", Culture);
        internal static string ErrorNullDefaultServerConnectionProfile => ResourceManager.GetString("ErrorNullDefaultServerConnectionProfile", Culture);
        internal static string KeepAliveTooShort => ResourceManager.GetString("KeepAliveTooShort", Culture);
        internal static string ServerConnectionProfile_DefaultName => ResourceManager.GetString("ServerConnectionProfile_DefaultName", Culture);
        internal static string ServerConnection_TypeName => ResourceManager.GetString("ServerConnection_TypeName", Culture);
    }
}
