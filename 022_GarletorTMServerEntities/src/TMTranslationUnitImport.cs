/*
 * Packs a batch of translation units, handed to the base collection, with import settings and two
 * optional arrays into one data contract for serialization.
 */
namespace Garletor.TMServer.Entities
{
    using System.Runtime.Serialization;
    using Garletor.LanguagePlatform.TranslationMemory;

    [DataContract]
    public class TMTranslationUnitImport : TMBoundObjectCollection<Garletor.LanguagePlatform.TranslationMemory.TranslationUnit>
    {
        public TMTranslationUnitImport()
            : base()
        {
        }
        public TMTranslationUnitImport(Garletor.LanguagePlatform.TranslationMemory.TranslationUnit[] translationUnits)
            : base(translationUnits)
        {
        }

        [DataMember(IsRequired = true)]
        public Garletor.LanguagePlatform.TranslationMemory.ImportSettings ImportSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Optional members stay null when absent from incoming data, whereas a missing
        /// ImportSettings makes deserialization fail because it is marked required.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool[] Mask
        {
            get;
            set;
        }

        [DataMember(IsRequired = false)]
        public int[] PreviousTranslationHashes
        {
            get;
            set;
        }
    }
}
