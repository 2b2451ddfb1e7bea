namespace Garletor.TMServer.Client
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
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
                    resourceMan = new global::System.Resources.ResourceManager("Garletor.TMServer.Client.Resources", typeof(Resources).Assembly);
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
        /// Looks up a localized string similar to User '{0}' does not have the '{1}' permission..
        /// </summary>
        internal static string ErrorAssertPermission
        {
            get { return ResourceManager.GetString("ErrorAssertPermission", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Machine Translation Server.
        /// </summary>
        internal static string MachineTranslation_ServerConnection
        {
            get { return ResourceManager.GetString("MachineTranslation_ServerConnection", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The translation memory is not unlocked with sufficient permissions..
        /// </summary>
        internal static string NotUnlockedWithSufficientPermissions
        {
            get { return ResourceManager.GetString("NotUnlockedWithSufficientPermissions", resourceCulture); }
        }
    }
}
