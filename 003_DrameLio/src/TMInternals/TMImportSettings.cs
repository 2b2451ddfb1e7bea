using Garletor.LanguagePlatform.TranslationMemory;

using DrameLio.Contracts;

namespace DrameLio.TMInternals
{
    /// <summary>
    /// How a translation is stored in a TM: with the field values of the update settings.
    /// </summary>
    public class TMImportSettings
    {
        private ImportSettings _settings = new ImportSettings();

        public ImportSettings Settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// Each field value of the update settings is set on the stored unit; the TM drops values
        /// of fields it does not declare.
        /// </summary>
        public void SetUserDefinedField(ISetupUpdate update)
        {
            foreach (ISetupUpdateFieldValue fieldValue in update)
            {
                FieldValue value = FieldValue.Create(fieldValue.ID, (FieldValueType)fieldValue.Type);
                value.Add(fieldValue.Value);
                _settings.ProjectSettings.Add(value);
            }
        }
    }
}
