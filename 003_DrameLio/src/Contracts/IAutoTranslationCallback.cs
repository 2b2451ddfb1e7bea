namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface to give the results of an automatic translation back
    /// </summary>
    public interface IAutoTranslationCallback
    {
        bool Continue();

        /// <summary>
        /// Implemented by Data.AutoTranslationCallback, which TranslationsComponent builds around
        /// the host translations object.
        /// </summary>
        uint SendTranslation(string srcstr, string trnstr, int match, string origin);
    }
}
