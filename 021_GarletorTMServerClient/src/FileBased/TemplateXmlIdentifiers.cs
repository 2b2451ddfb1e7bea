/*
 * Holds the XML element and attribute names of a translation memory template as string constants,
 * with one group for elements and one for attributes.
 */
#region Using directives

using System;

#endregion

namespace Garletor.TMServer.Client.FileBased
{
    /// <summary>
    /// Identifiers used for serialization and deserialization
    /// </summary>
    internal static class TemplateXmlIdentifiers
    {
        /// <summary>
        /// Being const, each value is copied into the calling code at compile time, so changing a
        /// name here needs the dependent code rebuilt.
        /// </summary>
        public const string ElementFileBasedTmTemplate = @"TranslationMemoryTemplate";
        public const string ElementLanguageResourceGroup = @"LanguageResourceGroup";
        public const string ElementLanguageResource = @"LanguageResource";
        public const string ElementFieldGroup = @"FieldGroup";
        public const string ElementField = @"Field";
        public const string ElementPickListItem = @"PickListItem";
        public const string ElementSettings = @"Settings";
        public const string ElementSetting = @"Setting";

        /// <summary>
        /// Attribute names; Id and UniqueId are kept as separate attributes.
        /// </summary>
        public const string AttributeUniqueId = @"UniqueId";
        public const string AttributeId = @"Id";
        public const string AttributeName = @"Name";
        public const string AttributeDescription = @"Description";
        public const string AttributeType = @"Type";
        public const string AttributeLcid = @"Lcid";            
    }
}
