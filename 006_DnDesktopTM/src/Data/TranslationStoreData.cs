/*
 * Carries one translation for storing: project id, source and target strings with their languages,
 * and a glossary path.
 */
using System;

using DnDesktopTM.Interfaces;

namespace DnDesktopTM.Data
{
    public class TranslationStoreData : ITranslationStoreData
    {
        #region ITranslationStoreData members

        public int ProjectId { get; set; }
        public String SrcStr { get; set; }
        public int SrcLang { get; set; }
        public int TrgLang { get; set; }
        public String GloPath { get; set; }
        public String TrgStr { get; set; }
        #endregion
    }
}
