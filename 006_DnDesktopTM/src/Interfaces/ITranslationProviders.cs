using System;

using DnDesktopTM.Data;

namespace DnDesktopTM.Interfaces
{
    /// <summary>
    /// A TM a search job asks: a glossary by its file, or a project TM by its project id.
    /// </summary>
    public interface ITranslationProvider
    {
        ProviderType Type { get; set; }
        String FilePath { get; set; }
        int ProjectId { get; set; }
    }

    public interface ITranslationProviders
    {
        void AddTranslationProvider(ITranslationProvider provider);
        ITranslationProvider GetTranslationProvider(int index);
        int GetCount();
        bool IsProviderTypeExist(ProviderType type);
    }
}
