// Stand-in for the language platform's memory API contracts (Garletor.LanguagePlatform.TranslationMemoryApi):
// a translation memory, its file-based and server-based kinds, the descriptor that opens its store,
// and the access modes that passwords of a memory file grant.
using System;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Connection;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Tokenization;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.LanguagePlatform.TranslationMemoryApi
{
    public enum TranslationMemoryStatus
    {
        Unknown,
        NotMounted
    }

    /// <summary>The levels of access to a memory file, widest first.</summary>
    public enum TranslationMemoryFileAccessMode
    {
        Administrator,
        Maintenance,
        ReadWrite,
        ReadOnly
    }

    public interface ITranslationMemory : ITranslationProvider
    {
        Guid Id { get; }

        DateTime CreationDate { get; }

        string CreationUserName { get; }

        BuiltinRecognizers Recognizers { get; }

        int? LastRecomputeSize { get; }

        FieldDefinitions FieldDeclarations { get; }

        IFieldGroup FieldGroup { get; }

        /// <summary>Reads the setup (fields included) from the store again.</summary>
        void RefreshSetup();

        int GetTuCount();

        TranslationUnit GetTranslationUnit(PersistentObjectToken tuId);

        TranslationUnit[] GetTranslationUnits(ref RegularIterator iterator);

        bool DeleteTranslationUnit(PersistentObjectToken tuId);
    }

    public interface IFileBasedTranslationMemory : ITranslationMemory
    {
        string FilePath { get; }
    }

    public interface IServerBasedTranslationMemory : ITranslationMemory
    {
        IServerConnection ServerConnection { get; }

        IOrganization Organization { get; }

        Guid OrganizationId { get; }
    }

    /// <summary>What a memory object needs of its store: the service and the memory's identity there.</summary>
    public interface ITranslationMemoryDescriptor
    {
        PersistentObjectToken Id { get; }

        ITranslationMemoryService Service { get; }

        TranslationMemorySetup GetTranslationMemorySetup();
    }

    /// <summary>
    /// Converts between permissions, the role names of the single permissions, and file access
    /// modes. A role list is written as the names joined by commas.
    /// </summary>
    public static class PermissionConverter
    {
        private static readonly Permission[] Singles =
        {
            Permission.ReadTM, Permission.AddTU, Permission.EditTU, Permission.ReadTU, Permission.ReadResource,
            Permission.DeleteTU, Permission.BatchEditTU, Permission.EditTM
        };

        public static string[] Convert(Permission permission)
        {
            return Array.ConvertAll(Array.FindAll(Singles, p => (permission & p) == p), p => p.ToString());
        }

        public static Permission Convert(string roles)
        {
            Permission permission = Permission.None;
            foreach (string role in (roles ?? "").Split(','))
            {
                if (role.Trim().Length > 0)
                {
                    permission |= (Permission)Enum.Parse(typeof(Permission), role.Trim());
                }
            }
            return permission;
        }

        /// <summary>The permissions a file opened in the mode grants.</summary>
        public static Permission GetExplicitPermissionsInAccessMode(TranslationMemoryFileAccessMode mode)
        {
            switch (mode)
            {
                case TranslationMemoryFileAccessMode.ReadOnly:
                    return Permission.ReadTM | Permission.ReadTU | Permission.ReadResource;
                case TranslationMemoryFileAccessMode.ReadWrite:
                    return GetExplicitPermissionsInAccessMode(TranslationMemoryFileAccessMode.ReadOnly) | Permission.AddTU | Permission.EditTU;
                case TranslationMemoryFileAccessMode.Maintenance:
                    return GetExplicitPermissionsInAccessMode(TranslationMemoryFileAccessMode.ReadWrite) | Permission.DeleteTU | Permission.BatchEditTU;
                default:
                    return Permission.Administrator;
            }
        }

        /// <summary>The narrowest mode that grants all of the permissions.</summary>
        public static TranslationMemoryFileAccessMode GetFileAccessMode(Permission permission)
        {
            foreach (TranslationMemoryFileAccessMode mode in new[] { TranslationMemoryFileAccessMode.ReadOnly, TranslationMemoryFileAccessMode.ReadWrite, TranslationMemoryFileAccessMode.Maintenance })
            {
                if ((GetExplicitPermissionsInAccessMode(mode) & permission) == permission)
                {
                    return mode;
                }
            }
            return TranslationMemoryFileAccessMode.Administrator;
        }
    }
}
