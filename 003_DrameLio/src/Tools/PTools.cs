using System.Globalization;

namespace DrameLio.Tools
{
    /// <summary>
    /// Helpers shared by the settings and the translation requests.
    /// </summary>
    public static class PTools
    {
        /// <summary>
        /// The key of a language pair: the culture names of source and target, e.g. "en-US->de-DE".
        /// </summary>
        public static string GetLanguageDirection(CultureInfo sourceLanguage, CultureInfo targetLanguage)
        {
            return sourceLanguage.Name + "->" + targetLanguage.Name;
        }

        /// <summary>
        /// The key of a language pair from the language ids (LCIDs) the host hands over.
        /// </summary>
        public static string GetLanguageDirection(int sourceLanguage, int targetLanguage)
        {
            return GetLanguageDirection(CultureInfo.GetCultureInfo(sourceLanguage), CultureInfo.GetCultureInfo(targetLanguage));
        }
    }
}
