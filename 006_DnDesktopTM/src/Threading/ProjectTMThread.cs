/*
 * Runs project memory searches on the worker thread that BaseTMThread starts. Run sleeps on the
 * event while the queue is empty, then dequeues and handles jobs one at a time until the queue is
 * empty, and only then rechecks the stop flag. Because Stop clears the queue, the inner loop ends
 * after the current job and the flag is seen. Each job goes by its type to the matching
 * ProjectTMList call, and any exception is passed to the job's Failed method so that the loop
 * keeps running.
 */
using System;

using DnDesktopTM.Data;
using DnDesktopTM.Interfaces;
using DnDesktopTM.TMInternals;

using Pass.AddIn.Core;

namespace DnDesktopTM.Threading
{
    public class ProjectTMThread : BaseTMThread
    {
        /// <summary>
        /// Builds the memory list that every dispatched job uses and hands it the callback.
        /// </summary>
        public ProjectTMThread(ITranslationsCallback callback) : base()
        {
            m_TMList = new ProjectTMList(callback);
        }
        
        public override void Run()
        {
            while (!m_Stop)
            {
                if (m_TMJobs.Count == 0)
                    m_WaitHandler.WaitOne();
                else
                {
                    do
                    {
                        ITMSearchJob tmJob = null;

                        lock(BaseTMThread.m_Lock)
                        {
                            // Dequeue and Clear in Stop both take m_Lock, so the count is checked
                            // again here before this call.
                            if (m_TMJobs.Count != 0)
                                tmJob = (ITMSearchJob)m_TMJobs.Dequeue();
                        }

                        if (tmJob != null)
                        {
                            try
                            {
                                // Each case casts with as. A job object of another class gives
                                // null, and the NullReferenceException on its ReqData is reported
                                // through Failed. Types not listed are skipped.
                                switch (tmJob.Type) 
                                {
                                    case TMJobType.FuzzyMatch:
                                        TMTranslationJob t1 = tmJob as TMTranslationJob;
                                        TranslationReqData tranReq1 = t1.ReqData as TranslationReqData;

                                        m_TMList.Translate (tranReq1, t1.Providers);
                                        break;
                                    case TMJobType.Concordance:
                                        TMConcordanceJob t2 = tmJob as TMConcordanceJob;
                                        TranslationReqData tranReq2 = t2.ReqData as TranslationReqData;

                                        m_TMList.GetConcordances (tranReq2, t2.Providers);
                                        break;
                                    case TMJobType.Terminology:
                                        TMTerminologyJob t3 = tmJob as TMTerminologyJob;
                                        TerminologyReqData transReq3 = t3.ReqData as TerminologyReqData;
                                        m_TMList.GetTerminology (transReq3, t3.Providers);
                                        break;
                                    case TMJobType.StoreTrans:
                                        TMStoreJob t4 = tmJob as TMStoreJob;
                                        TranslationStoreData transReq4 = t4.ReqData as TranslationStoreData;
                                        
                                        m_TMList.StoreTranslation(transReq4);
                                        break;
                                }
                            }
							catch (Exception e)
							{
								tmJob.Failed(e.Message);
							}
                        }
                        
                        tmJob = null;
                    } while (m_TMJobs.Count != 0);
                }
            }
        }
    }
}
