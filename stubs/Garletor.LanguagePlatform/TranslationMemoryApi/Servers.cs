// Stand-in for the language platform's server and provider contracts (Garletor.LanguagePlatform.TranslationMemoryApi):
// the TM server and its containers, database servers and templates, the manager and provider
// factories, and machine-translation servers. Only the members callers use are given.
using System;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.LanguagePlatform.TranslationMemoryApi
{
    public interface ITranslationProviderServer
    {
        IServerBasedTranslationMemory GetTranslationMemory(Guid translationMemoryId);

        IServerBasedTranslationMemory GetTranslationMemory(Guid translationMemoryId, string name, Guid organizationId);

        System.Collections.ObjectModel.ReadOnlyCollection<IServerBasedTranslationMemory> GetTranslationMemories(Guid organization);
    }

    public interface ITranslationMemoryContainer
    {
    }

    public interface IDatabaseServer
    {
    }

    public interface ITranslationMemoryTemplate
    {
    }

    public interface ITranslationProviderManager
    {
    }

    public interface ITranslationProviderFactory
    {
    }

    /// <summary>The connection to a machine-translation server: its profiles and credentials.</summary>
    public interface IMachineTranslationServerConnection : Garletor.Enterprise.Api.Connection.IAbstractServerConnection
    {
        string Username { get; set; }

        string Password { get; set; }
    }

    /// <summary>A translation provider that machine-translates through a server.</summary>
    public interface IServerBasedMachineTranslationProvider : ITranslationProvider
    {
    }

    public interface IMachineTranslationServer
    {
        IServerBasedMachineTranslationProvider CreateMachineTranslationProvider();
    }
}
