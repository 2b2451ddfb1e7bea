// Stand-in for the language platform's unit conversion tools (Garletor.LanguagePlatform.TranslationMemoryTools):
// builds a translation unit from a segment pair of the filter framework.
using System;
using Garletor.FileTypeSupport.Framework.BilingualApi;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.LanguagePlatform.TranslationMemoryTools
{
    public static class TUConverter
    {
        /// <summary>
        /// The unit of the pair in the language direction: the text of each side, the pair's
        /// confirmation level, and the current date and user as creator and changer. The paragraph's
        /// properties and the plain-text and document flags add nothing for content that is text only.
        /// </summary>
        public static TranslationUnit BuildLinguaTranslationUnit(LanguagePair languageDirection, ISegmentPair segmentPair,
            IParagraphUnitProperties paragraphProperties, bool plainText, bool documentImport)
        {
            TranslationUnit tu = new TranslationUnit(
                BuildSegment(segmentPair.Source, languageDirection.SourceCulture),
                BuildSegment(segmentPair.Target, languageDirection.TargetCulture));
            tu.ConfirmationLevel = (TranslationUnitConfirmationLevel)segmentPair.Properties.ConfirmationLevel;
            tu.SystemFields.CreationDate = tu.SystemFields.ChangeDate = DateTime.Now;
            tu.SystemFields.CreationUser = tu.SystemFields.ChangeUser = Environment.UserName;
            return tu;
        }

        private static Segment BuildSegment(ISegment segment, System.Globalization.CultureInfo culture)
        {
            Segment result = new Segment(culture);
            foreach (IAbstractMarkupData item in segment.AllSubItems)
            {
                IText text = item as IText;
                if (text != null)
                {
                    result.Add(text.Text);
                }
            }
            return result;
        }
    }
}
