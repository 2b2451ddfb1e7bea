/*
 * Carries one terminology check: project id, source and target strings and languages, three check
 * flags, and a list for error messages. The constructor starts that list empty so messages can be
 * added at once; the setter can replace it, null included.
 */
using System;
using System.Collections.Generic;

using DnDesktopTM.Interfaces;

namespace DnDesktopTM.Data
{
    class TerminologyCheckData : ITerminologyCheckData
    {
        public TerminologyCheckData()
        {
            m_ErrMsgList = new List<String>();
        }

        # region ITerminologyCheckData interface members

        public int ProjectId  { get; set; }
        public String SrcStr  { get; set; }
        public int SrcLang    { get; set; }
        public int TrgLang    { get; set; }
        public String TrgStr  { get; set; }

        public bool TermCheck   { get; set; }
        public bool BlockCheck  { get; set; }
        public bool CheckTarget { get; set; }

        private List<string> m_ErrMsgList;
        public List<string> ErrMsgList {
            get { return m_ErrMsgList; }
            set { m_ErrMsgList = value; }
        }

        #endregion
    }
}
