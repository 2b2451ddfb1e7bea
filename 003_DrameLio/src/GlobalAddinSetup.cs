using System.IO;

using DrameLio.Contracts;
using DrameLio.Data;

namespace DrameLio
{
    /// <summary>
    /// The settings the add-in works with, loaded from the settings file in the add-in's data
    /// folder. The translator's TMs and the host's connection list refer to these objects.
    /// </summary>
    public static class GlobalAddinSetup
    {
        public const string FileName = "DrarovexStudioConfig.xml";

        private static readonly IAddinSetup _singleton = new AddinSetup();

        public static IAddinSetup Singleton
        {
            get { return _singleton; }
        }

        /// <summary>
        /// The settings file; set by Initialize.
        /// </summary>
        public static string FilePath { get; private set; }

        /// <summary>
        /// Loads the settings file of the data folder; without a file there are no language pairs.
        /// </summary>
        public static bool Initialize(string dataFolder)
        {
            FilePath = Path.Combine(dataFolder, FileName);
            _singleton.ClearSettings();
            return _singleton.Load(FilePath);
        }
    }
}
