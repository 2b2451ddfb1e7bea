namespace DrameLio.Properties
{
    /// <summary>
    /// A strongly-typed resource class for the images of the setup dialog.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("DrameLio.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap addTM
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("addTM"); }
        }

        internal static global::System.Drawing.Bitmap ApplyFilter
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ApplyFilter"); }
        }

        internal static global::System.Drawing.Bitmap database
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("database"); }
        }

        internal static global::System.Drawing.Bitmap export
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("export"); }
        }

        internal static global::System.Drawing.Bitmap import
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("import"); }
        }

        internal static global::System.Drawing.Bitmap RemoveTM
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("RemoveTM"); }
        }

        internal static global::System.Drawing.Bitmap TranslationMemory
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("TranslationMemory"); }
        }

        internal static global::System.Drawing.Bitmap TranslationMemory_large
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("TranslationMemory_large"); }
        }
    }
}
