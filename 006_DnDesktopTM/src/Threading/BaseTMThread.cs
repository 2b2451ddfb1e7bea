/*
 * Base for a worker that runs memory searches off the caller's thread. Producers call
 * SetTMSearchJob to queue a job and signal the event, and the subclass's Run waits on that event
 * and works through the queue. Direct requests such as adding, closing or auto-translating go
 * straight to m_TMList on the caller's thread. They run under a lock on that list, so they never
 * overlap each other or the FreeTMList call in Stop. The subclass constructor must set m_TMList,
 * since these methods lock on it.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using DnDesktopTM.Data;
using DnDesktopTM.Interfaces;

using Pass.AddIn.Core;

namespace DnDesktopTM.Threading
{
    public abstract class BaseTMThread : IDisposable
    {
        public BaseTMThread()
        {
            // The auto-reset event starts unsignaled and stays set after Set until one wait
            // consumes it, so a job queued just before the worker waits is not missed. Several
            // Sets before a wait merge into one signal, which is why the worker empties the whole
            // queue on each wake-up.
            m_TMJobs = Queue.Synchronized(new Queue());
            m_WaitHandler = new AutoResetEvent(false);
        }

        public virtual void InitTranslationMemoryList(ITMConnectionList connList)
        {
        }

        public virtual void CheckToken(ITerminologyCheckData checkData)
        {
        }

        /// <summary>
        /// Starts at most one thread; calling it again while m_Thread is set does nothing. After
        /// Stop, it starts a new thread.
        /// </summary>
        public void Start()
        {
            if (m_Thread == null)
            {
                m_Stop = false;
                ThreadStart ts = new ThreadStart(this.Run);
                m_Thread = new Thread(ts);
                m_Thread.Start();
            }
        }

        /// <summary>
        /// Sets the stop flag, drops queued jobs and wakes the worker, then joins it so that the
        /// job running at that moment has finished before the list is freed.
        /// </summary>
        public void Stop()
        {
            if (m_Thread != null && m_Thread.IsAlive)
            {
                m_Stop = true;
                lock(BaseTMThread.m_Lock)
                {
                    m_TMJobs.Clear();
                }
                m_WaitHandler.Set();
                m_Thread.Join();
                if (m_Thread != null)
                {
                    m_Thread = null;
                }
            }
            
            // Frees the memory list even when no thread was running.
            if (m_TMList != null)
            {
                lock(this.m_TMList)
                {
                    m_TMList.FreeTMList();
                }
            }
        }

        public void AddTranslationMemory(ITMConnection connection)
        {
            lock(this.m_TMList)
            {
                m_TMList.AddTranslationMemory(connection);
            }
        }

        public void RemoveTranslationMemory(String tmKey)
        {
            lock(this.m_TMList)
            {
                m_TMList.RemoveTranslationMemory(tmKey);
            }
        }

        public void CloseTranslationMemory(String tmKey)
        {
            lock(this.m_TMList)
            {
                m_TMList.CloseTranslationMemory(tmKey);
            }
        }

        /// <summary>
        /// Runs synchronously rather than through the queue and returns the list's result
        /// unchanged.
        /// </summary>
        public int RequestAutoTranslation(String tmKey, ITranslationReqData reqData, CPAITranslations trans)
        {
            int retVal = 0;
            lock(this.m_TMList)
            {
                retVal = m_TMList.AutoTranslate(tmKey, reqData, trans);
            }
            return retVal;
        }

        public void GetSyncTerminology(ITMSearchJob tmJob, CPAITranslations trans)
        {
            lock(this.m_TMList)
            {
                m_TMList.GetSyncTerminology(tmJob, trans);
            }
        }

        public void SetTMSearchJob(ITMSearchJob job)
        {
            lock(BaseTMThread.m_Lock)
            {
                m_TMJobs.Enqueue(job);
            }
            m_WaitHandler.Set();
        }

        public abstract void Run();

        public void Dispose()
        {
            Stop();
        }

        private System.Threading.Thread   m_Thread;
		/// <summary>
		/// Static, so every instance of every subclass shares this one lock for its queue.
		/// </summary>
		protected static readonly Object m_Lock = new Object();
        protected Queue m_TMJobs;
        protected bool m_Stop = false;
        protected EventWaitHandle m_WaitHandler;
        protected TMInternals.BaseTMList m_TMList;
    }
}
