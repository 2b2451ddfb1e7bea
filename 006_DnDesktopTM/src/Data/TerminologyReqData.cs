/*
 * Carries one terminology lookup request: project id, source string, source and target languages,
 * and a 64-bit cookie.
 */
using System;

using DnDesktopTM.Interfaces;

namespace DnDesktopTM.Data
{
    public class TerminologyReqData : ITerminologyReqData
    {
        public int ProjectId  { get; set; }
        public String SrcStr  { get; set; }
        public int SrcLang    { get; set; }
        public int TrgLang    { get; set; }
        public long Cookie    { get; set; }
    }
}
