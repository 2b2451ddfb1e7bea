using DnDesktopTM.TranslationManagers;

namespace DnDesktopTM.Tools
{
    public class GlobalVariables
    {
        private GlobalVariables()
        {
        }

        /// <summary>
        /// Appended to the project name for the folder that holds the project's glossary indexes.
        /// </summary>
        public const string IndexFilePathExt = "_QuickIndex";

        /// <summary>
        /// Appended to a glossary's file name for the folder of its index.
        /// </summary>
        public const string GloIndexFolderName = "_Index";

        /// <summary>
        /// The manager of the open project's glossaries; index builds report their end to it.
        /// </summary>
        public static ProjectGlossariesManager GlossariesManager;
    }
}
