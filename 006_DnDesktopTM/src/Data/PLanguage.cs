namespace DnDesktopTM.Data
{
    /// <summary>
    /// A language by its Windows language id.
    /// </summary>
    public class PLanguage
    {
        public PLanguage(int lcid)
        {
            m_LCID = lcid;
        }

        private int m_LCID;
        public int LCID
        {
            get { return m_LCID; }
        }
    }
}
