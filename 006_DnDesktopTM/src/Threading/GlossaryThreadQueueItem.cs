using DnDesktopTM.Interfaces;

namespace DnDesktopTM.Threading
{
    /// <summary>
    /// The thread of one glossary context: it runs the jobs of the project TM thread over the
    /// context's glossaries and tells whether it runs.
    /// </summary>
    public class GlossaryThreadQueueItem : ProjectTMThread
    {
        private ThreadStatus m_Status = ThreadStatus.NA;

        public GlossaryThreadQueueItem(ITranslationsCallback callback) : base(callback)
        {
        }

        public ThreadStatus Status
        {
            get { return m_Status; }
        }

        public override void InitTranslationMemoryList(ITMConnectionList connList)
        {
            lock (this.m_TMList)
            {
                m_TMList.InitTranslationMemoryList(connList);
            }
        }

        public override void CheckToken(ITerminologyCheckData checkData)
        {
            lock (this.m_TMList)
            {
                m_TMList.CheckToken(checkData);
            }
        }

        public override void Run()
        {
            m_Status = ThreadStatus.Running;
            base.Run();
            m_Status = ThreadStatus.Stopped;
        }
    }
}
