/*
 * Carries one translation request: project id, source string, language pair, minimum match,
 * maximum result count and an int cookie.
 */
using System;

using DnDesktopTM.Interfaces;

namespace DnDesktopTM.Data
{
    public class TranslationReqData : ITranslationReqData
    {
        public int ProjectId  { get; set; }
        public String SrcStr  { get; set; }
        public int SrcLang    { get; set; }
        public int TrgLang    { get; set; }
        public int MinMatch  { get; set; }
        public int MaxCount  { get; set; }
        public int Cookie     { get; set; }
    }
}
