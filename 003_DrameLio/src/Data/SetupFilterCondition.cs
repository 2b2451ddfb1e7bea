/*
 * Models one filter condition: a negation flag, a translation-unit field, an operator, a value and
 * the join to the next condition. It is read and written as the attributes of one Condition
 * element, and it builds its own display text. The field and operator become localized text
 * through TSStringTable: their enum values index two arrays of resource names kept in enum order.
 * PrepareFilterCondition joins the two texts with the value.
 */
using System;
using System.Xml;
using Garletor.LanguagePlatform.TranslationMemory;
using DrameLio.Contracts;
using DrameLio.Resources;

namespace DrameLio.Data
{
    /// <summary>
    /// One condition of a filter: a field of the translation unit compared with a value (element
    /// Condition, its values as attributes).
    /// </summary>
    public class SetupFilterCondition : ISetupFilterCondition
    {
        /// <summary>
        /// The texts of the system fields, in the order of PEFilterField.
        /// </summary>
        private static readonly string[] SystemFieldTexts =
        {
            "STR_FILTER_LAST_MODIFIED_ON", "STR_FILTER_LAST_MODIFIED_BY", "STR_FILTER_LAST_USED_ON", "STR_FILTER_LAST_USED_BY",
            "STR_FILTER_USAGE_COUNT", "STR_FILTER_CREATED_ON", "STR_FILTER_CREATED_BY", "STR_FILTER_SOURCE_SEGMENT",
            "STR_FILTER_TARGET_SEGMENT", "STR_FILTER_SOURCE_SEGMENT_LEN", "STR_FILTER_TARGET_SEGMENT_LEN",
            "STR_FILTER_TAG_SOURCE_SEGMENT", "STR_FILTER_TAG_TARGET_SEGMENT"
        };

        /// <summary>
        /// The texts of the operators, in the order of PEOperator.
        /// </summary>
        private static readonly string[] OperatorTexts =
        {
            "STR_FILTER_EQUAL", "STR_FILTER_SMALLER", "STR_FILTER_SMALLER_EQUAL", "STR_FILTER_GREATER",
            "STR_FILTER_GREATER_EQUAL", "STR_FILTER_NOT_EQUAL", "STR_FILTER_CONTAINS", "STR_FILTER_MATCHES"
        };

        public SetupFilterCondition()
        {
            // A new condition compares with Equal against an empty value and joins with And; Field
            // stays null until it is set or loaded.
            Operator = PEOperator.Equal;
            Value = string.Empty;
            AndOr = PELOperator.And;
        }

        public bool NotValue { get; set; }

        public PField Field { get; set; }

        public PEOperator Operator { get; set; }

        public string Value { get; set; }

        public PELOperator AndOr { get; set; }

        /// <summary>
        /// A system field is shown by its text, a user field by its name.
        /// </summary>
        public string PrepareFilterFieldText()
        {
            // Field must be set before this is called, because it is read without a null check.
            if (Field.Type == PEFieldType.System)
            {
                // The name of a system field is a PEFilterField name, and its enum value indexes
                // SystemFieldTexts, so the value 0 takes the first text.
                PEFilterField field = (PEFilterField)Enum.Parse(typeof(PEFilterField), Field.Name);
                return TSStringTable.ResourceManager.GetString(SystemFieldTexts[(int)field], TSStringTable.Culture);
            }
            return Field.Name;
        }

        public string PrepareFilterOperatorText()
        {
            // The index is the operator's value minus one, so the operator of value 1 takes the
            // first text; the array order must follow PEOperator.
            return TSStringTable.ResourceManager.GetString(OperatorTexts[(int)Operator - 1], TSStringTable.Culture);
        }

        public string PrepareFilterCondition()
        {
            // NotValue and AndOr are not part of the text. A user field Client compared with ACME
            // gives Client, a space, the operator's text, a space, then "ACME" in quotes.
            return string.Format("{0} {1} \"{2}\"", PrepareFilterFieldText(), PrepareFilterOperatorText(), Value);
        }

        public bool Load(XmlTextReader xmlTextReader)
        {
            // Only attributes are read, so the reader stays on the Condition start tag; an element
            // without a field attribute leaves Field as it was.
            NotValue = xmlTextReader.GetAttribute("not") == "1";
            string field = xmlTextReader.GetAttribute("field");
            if (field != null)
            {
                Field = new PField(field,
                    (PEFieldType)Enum.Parse(typeof(PEFieldType), xmlTextReader.GetAttribute("fieldType")),
                    (FieldValueType)Enum.Parse(typeof(FieldValueType), xmlTextReader.GetAttribute("valueType")));
            }
            // A missing or unknown operator or andOr attribute makes Enum.Parse throw.
            Operator = (PEOperator)Enum.Parse(typeof(PEOperator), xmlTextReader.GetAttribute("operator"));
            Value = xmlTextReader.GetAttribute("value");
            AndOr = (PELOperator)Enum.Parse(typeof(PELOperator), xmlTextReader.GetAttribute("andOr"));
            return true;
        }

        public bool Save(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("Condition");
            xmlTextWriter.WriteAttributeString("not", NotValue ? "1" : "0");
            if (Field != null)
            {
                xmlTextWriter.WriteAttributeString("field", Field.Name);
                xmlTextWriter.WriteAttributeString("fieldType", Field.Type.ToString());
                xmlTextWriter.WriteAttributeString("valueType", Field.ValueType.ToString());
            }
            xmlTextWriter.WriteAttributeString("operator", Operator.ToString());
            xmlTextWriter.WriteAttributeString("value", Value);
            xmlTextWriter.WriteAttributeString("andOr", AndOr.ToString());
            xmlTextWriter.WriteEndElement();
            return true;
        }

        public object Clone()
        {
            SetupFilterCondition copy = (SetupFilterCondition)MemberwiseClone();
            // MemberwiseClone would share the PField, so it is duplicated, and changes to the
            // copy's field leave this one alone.
            copy.Field = (Field == null) ? null : Field.Duplicate();
            return copy;
        }
    }
}
