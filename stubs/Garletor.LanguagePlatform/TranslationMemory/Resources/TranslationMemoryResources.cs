// Stand-in for the language platform's memory message texts (Garletor.LanguagePlatform.TranslationMemory.Resources);
// code names the class but reads no text of it.
namespace Garletor.LanguagePlatform.TranslationMemory.Resources
{
    public static class TranslationMemoryResources
    {
    }
}
