/*
 * Holds four boolean options with plain get/set pairs, all false after construction, plus one
 * method that resets three of them.
 */
using DnDesktopTM.Interfaces;

namespace DnDesktopTM.Data
{
    public class TransOptions : ITranslationOptions
    {
        public TransOptions()
        {
        }

        /// <summary>
        /// Clears ProjectGlossaries, CurrentProject and OtherProjects but leaves CommonGlossaries
        /// as it was, so a caller can reset these three without losing that setting.
        /// </summary>
        public void ResetProjectOptions()
        {
            m_ProjectGlossaries = false;
            m_CurrentProject = false;
            m_OtherProjects = false;
        }

        private bool m_CommonGlossaries;
        public bool CommonGlossaries
        {
            get { return m_CommonGlossaries; }
            set { m_CommonGlossaries = value; }
        }

        private bool m_ProjectGlossaries;
        public bool ProjectGlossaries
        {
            get { return m_ProjectGlossaries; }
            set { m_ProjectGlossaries = value; }
        }

        private bool m_CurrentProject;
        public bool CurrentProject
        {
            get { return m_CurrentProject; }
            set { m_CurrentProject = value; }
        }

        private bool m_OtherProjects;
        public bool OtherProjects
        {
            get { return m_OtherProjects; }
            set { m_OtherProjects = value; }
        }
    }
}
