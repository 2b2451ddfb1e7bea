using Garletor.LanguagePlatform.TranslationMemory;

namespace DrameLio.Data
{
    /// <summary>
    /// A field of a translation unit: a system field (named as in PEFilterField) or a field the
    /// translation memory declares, with the type of its values.
    /// </summary>
    public class PField
    {
        public PField()
        {
        }

        public PField(string name, PEFieldType type, FieldValueType valueType)
        {
            Name = name;
            Type = type;
            ValueType = valueType;
        }

        public string Name { get; set; }

        public PEFieldType Type { get; set; }

        public FieldValueType ValueType { get; set; }

        public PField Duplicate()
        {
            return (PField)MemberwiseClone();
        }
    }
}
