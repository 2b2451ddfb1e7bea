using Garletor.LanguagePlatform.TranslationMemory;

namespace DrameLio.TMInternals
{
    /// <summary>
    /// What the TM did with a stored translation.
    /// </summary>
    public class TMImportResult
    {
        public TMImportResult(ImportResult result)
        {
            Result = result;
        }

        public ImportResult Result { get; private set; }
    }
}
