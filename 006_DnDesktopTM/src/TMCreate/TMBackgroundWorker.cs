using System.ComponentModel;

using DnDesktopTM.Tools;

namespace DnDesktopTM.TMCreate
{
    /// <summary>
    /// Runs an index build on a background thread and then hands the connection's new state to
    /// the glossaries manager.
    /// </summary>
    public class TMBackgroundWorker
    {
        private GlossaryTMCreateJob m_Job;
        private BackgroundWorker m_Worker;

        public TMBackgroundWorker(GlossaryTMCreateJob job)
        {
            m_Job = job;
            m_Worker = new BackgroundWorker();
            m_Worker.DoWork += delegate
            {
                m_Job.Execute();
                if (GlobalVariables.GlossariesManager != null)
                {
                    GlobalVariables.GlossariesManager.SetGlossaryIndexState(m_Job.Connection);
                }
            };
        }

        public void Execute()
        {
            m_Worker.RunWorkerAsync();
        }
    }
}
