using System.Globalization;

using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Client.ServerBased;

using DrameLio.Data;

namespace DrameLio.TMInternals
{
    /// <summary>
    /// A file-based TM opened to read what its settings take from it: its name, languages, users
    /// and user-defined fields.
    /// </summary>
    public class GARLETORDrarovexFileTM
    {
        private IFileBasedTranslationMemory _translationMemory;

        public string Name
        {
            get { return _translationMemory.Name; }
        }

        /// <summary>
        /// Opens the TM file and makes its creator the default user; false when the TM is not
        /// available.
        /// </summary>
        public bool OpenTranslationMemory(string filePath, FileTMUsers users)
        {
            _translationMemory = new TranslationProviderManager().OpenFileBasedTranslationMemory(filePath);
            users.TrySetDefaultUser(_translationMemory.CreationUserName);
            return _translationMemory.StatusInfo.Available;
        }

        public CultureInfo GetSourceLanguage()
        {
            return _translationMemory.LanguageDirection.SourceCulture;
        }

        public CultureInfo GetTargetLanguage()
        {
            return _translationMemory.LanguageDirection.TargetCulture;
        }

        public void GetUserDefinedFields(PFieldDefinitions fields)
        {
            fields.Clear();
            foreach (Field field in _translationMemory.FieldDeclarations)
            {
                fields.Add(new PField(field.Name, PEFieldType.User, field.ValueType));
            }
        }
    }
}
