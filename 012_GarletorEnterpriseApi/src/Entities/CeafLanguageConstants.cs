using BelroTec.Api.Security;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// Constants for the Ceaf language object type.
    /// </summary>
    public static class CeafLanguageConstants
    {
        /// <summary>
        /// The Ceaf object type string for this type.
        /// </summary>
        public const string CeafObjectType = "lang";

        /// <summary>
        /// Holds field name constants for the fields in the database for this type.
        /// </summary>
        public static class FieldNames
        {
            /// <summary>
            /// The LCID field-name.
            /// </summary>
            public const string LCID = "langLCID";

            /// <summary>
            /// The direction field-name.
            /// </summary>
            public const string Direction = "langDir";

            /// <summary>
            /// The default code-page field name.
            /// </summary>
            public const string DefaultCodePage = "langDefCodePage";

            /// <summary>
            /// The country code field-name.
            /// </summary>
            public const string CountryCode = "langCountryCode";

            /// <summary>
            /// The language code field-name.
            /// </summary>
            public const string LangCode = "langLangCode";

            /// <summary>
            /// The display name field name.
            /// </summary>
            public const string DisplayName = "langDisplayName";

            /// <summary>
            /// The name field name.
            /// </summary>
            public const string Name = "langName";

            /// <summary>
            /// The short date pattern field name.
            /// </summary>
            public const string ShortDatePattern = "langShortDatePattern";

            /// <summary>
            /// The long time pattern field name.
            /// </summary>
            public const string LongTimePattern = "langLongTimePattern";
        }
    }
}
