namespace Garletor.LanguagePlatform.ETSConnector
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class StringResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal StringResources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Garletor.LanguagePlatform.ETSConnector.StringResources", typeof(StringResources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Looks up a localized string similar to Could not connect to the machine translation server..
        /// </summary>
        internal static string ETSConnectionError
        {
            get { return ResourceManager.GetString("ETSConnectionError", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The machine translation server did not answer in time..
        /// </summary>
        internal static string ETSConnectionTimeoutError
        {
            get { return ResourceManager.GetString("ETSConnectionTimeoutError", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The machine translation server refused the user name or password..
        /// </summary>
        internal static string ETSLogonError
        {
            get { return ResourceManager.GetString("ETSLogonError", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The machine translation server reported an error:.
        /// </summary>
        internal static string ETSProtocolError
        {
            get { return ResourceManager.GetString("ETSProtocolError", resourceCulture); }
        }
    }
}
