// Stand-in for the language platform's provider plug-in attribute (Garletor.LanguagePlatform.TranslationMemoryApi.Extensions):
// marks a class as a translation provider factory extension.
using System;

namespace Garletor.LanguagePlatform.TranslationMemoryApi.Extensions
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TranslationProviderFactoryAttribute : Attribute
    {
    }
}
