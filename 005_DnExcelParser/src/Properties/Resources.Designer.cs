namespace DnExcelParser.Properties
{
    using System;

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
                    resourceMan = new global::System.Resources.ResourceManager("DnExcelParser.Properties.Resources", typeof(Resources).Assembly);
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
        /// Looks up a localized string similar to Error.
        /// </summary>
        internal static string ErrorTitle
        {
            get { return ResourceManager.GetString("ErrorTitle", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to '{0}' in cell {1} is not a valid number..
        /// </summary>
        internal static string InvalidNumberInCell
        {
            get { return ResourceManager.GetString("InvalidNumberInCell", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to '{0}' is not a valid Excel column (one to three letters)..
        /// </summary>
        internal static string NoValidExcelColumn
        {
            get { return ResourceManager.GetString("NoValidExcelColumn", resourceCulture); }
        }
    }
}
