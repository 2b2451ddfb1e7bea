/*
 * Runs translation memory work on one background thread. Callers enqueue search and store jobs
 * with SetTMJob, and Run dequeues each job and dispatches it by Type to the language pair
 * collection. AutoTranslate skips the queue and runs on the caller's thread.
 * InitDrarovexStudioTMList must load at least one language pair before queued jobs are processed,
 * because Run waits while the pair count is zero.
 */
using System;
using System.Threading;
using System.Collections;

using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;

using DrameLio.Data;
using DrameLio.Contracts;
using DrameLio.TMInternals;

namespace DrameLio.Threading
{
    public class StudioThreadQueueItem : ThreadQueueItem
    {
        /// <summary>
        /// This lock is static, so the enqueue and dequeue sections of every instance share one
        /// lock, on top of the queue's own synchronized wrapper.
        /// </summary>
        private static readonly Object     _Lock = new Object();


        DrarovexStudioLanguagePairs   _DrarovexLanguagePairs;

        //-------------------------------------------------------------
        public StudioThreadQueueItem(ITranslationsCallback callback)
        {
            // Replaces the synchronized queue that the base constructor created with a new empty
            // one.
            _TMJobs             = System.Collections.Queue.Synchronized(new Queue());
            _DrarovexLanguagePairs  = new DrarovexStudioLanguagePairs(callback);
        }
        //-------------------------------------------------------------
        public void InitDrarovexStudioTMList(IAddinSetup addinSetup)
        {
            _DrarovexLanguagePairs.InitializeLanguagePairs(addinSetup);

        }
        //-------------------------------------------------------------
        public void AutoTranslate(ITranslationReqData reqData, IAutoTranslationCallback transCallback)
        {
            _DrarovexLanguagePairs.AutoTranslate(reqData, transCallback);
        }

        public void SetTMJob(ITMSearchJob job)
        {
            lock (_Lock)
            {
                _TMJobs.Enqueue(job);
            }
            // Signalling after the enqueue wakes Run if it is blocked. The event is auto-reset, so
            // one Set releases one wait, and the inner loop then drains every job queued before
            // Run woke.
            _WaitHandler.Set();
        }


        //-------------------------------------------------------------
        public override void Run()
        {
            while (!_Stop)
            {
                // The thread blocks when the queue is empty or no language pair is loaded. Jobs
                // queued while there are no pairs stay queued until a later Set makes Run check
                // again.
                if ((_TMJobs.Count == 0) || 
                    _DrarovexLanguagePairs.GetLanguagePairCount() == 0)
                {
                    _WaitHandler.WaitOne();  // wait for instructions
                }
                else
                {
                    // Drains every queued job before returning to the outer check, so one wake-up
                    // handles a whole burst of jobs.
                    do
                    {
                        ITMSearchJob job = null;
                        lock (_Lock)
                        {
                            job = (ITMSearchJob)_TMJobs.Dequeue();
                        }
                        if (job != null)
                        {
                            try
                            {
                                // Each case casts the job back to its concrete class and its data
                                // to the concrete data type, then calls the matching operation.
                                // PreTranslate jobs are dequeued and discarded.
                                switch (job.Type)
                                {
                                    case PESearchType.FuzzyMatch:
                                        {
                                            TMTranslationJob requestJob =
                                                job as TMTranslationJob;
                                            var requiredData = 
                                                requestJob.RequiredData as TranslationReqData;
                                            _DrarovexLanguagePairs.Translate(requiredData);
                                            break;
                                        }
                                    case PESearchType.Concordance:
                                        {
                                            TMConcordanceJob conJob = 
                                                job as TMConcordanceJob;
                                            var requiredData = 
                                                conJob.RequiredData as TranslationReqData;                                            
                                            _DrarovexLanguagePairs.GetConcordances(requiredData);
                                            break;
                                        }

                                    case PESearchType.Update:
                                        {
                                            TMStoreTranslationJob updateJob = 
                                                job as TMStoreTranslationJob;
                                            var requiredData = 
                                                updateJob.RequiredData as TranslationStoreData;
                                            _DrarovexLanguagePairs.StoreTranslation(requiredData);
                                            break;
                                        }
                                    case PESearchType.PreTranslate:
                                        {

                                            break;
                                        }
                                }
                            }
                            catch(Exception ex)
                            {
                                // An exception from any dispatch is reported through the job's own
                                // Failed, which logs it, and the loop moves on to the next job.
                                job.Failed(ex.Message);
                            }
                        }
                        job = null;

                    } while (_TMJobs.Count != 0);
                }
            }
        }        



        //-------------------------------------------------------------
        public override void Abort()
        {
            // _Stop is set before the event is signalled, so Run leaves its loop once woken.
            // Clearing the queue ends the inner drain loop.
            _Stop = true;
            _TMJobs.Clear();
            _WaitHandler.Set();
            //I put this call to Sleep() in there because sometimes it took
            //a while for the thread to stop running so I wanted to give it
            //a little more time.
            if (Status == ThreadStatus.Running)
                Thread.Sleep(1000);
            // The base Abort aborts the thread if it is still alive and waits for it to end.
            base.Abort();
        }
        //---------------------------------------------------------------
        private void FreeLanguagePairList()
        {
            if (_DrarovexLanguagePairs != null)
                _DrarovexLanguagePairs.FreeLanguagePairList();

        }
        /// <summary>
        /// The thread is shut down before the pairs are freed, so no job is still using the
        /// language pairs when they go.
        /// </summary>
        public void Stop()
        {
            this.Abort();
            FreeLanguagePairList();
        }

    }
}
