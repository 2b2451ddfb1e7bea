/*
 * Base for a worker that owns one thread running the subclass's Run loop, with a job queue, a stop
 * flag and an auto-reset event shared with the subclass. Start can only be called while the status
 * is Init, and it moves the status to Running. Abort stops the thread and blocks until it has
 * ended, and Dispose calls Abort and then drops the thread reference.
 */
using System;
using System.Threading;
using System.Collections;

using DrameLio.Data;


namespace DrameLio.Threading
{
    public abstract class ThreadQueueItem : IDisposable
    {
        private String          _Name;
        private Thread          _Thread;
        private ThreadStatus    _ThreadStatus;

        protected Queue         _TMJobs;

        protected bool                  _Stop;
        protected EventWaitHandle       _WaitHandler;

        //-------------------------------------------------------------
        public ThreadQueueItem()
        {
            _ThreadStatus   = ThreadStatus.Init;

            _TMJobs         = System.Collections.Queue.Synchronized(new Queue());
            // Created unsignalled, so Run blocks on its first wait until a job or an abort sets
            // the event. Each Set releases a single wait.
            _WaitHandler    = new AutoResetEvent(false);
        }

        //-------------------------------------------------------------
        public abstract void Run();

        //-------------------------------------------------------------
        public virtual ThreadQueueItem Start()
        {
            // A second call throws because the status is no longer Init. Abort leaves the status
            // as it is.
            if (_ThreadStatus == ThreadStatus.Init)
            {
                _Thread             = new Thread(new ThreadStart(Run));
                // _Name is copied when the thread starts, so setting Name afterwards does not
                // rename the running thread.
                _Thread.Name        = _Name;
                _Thread.Priority    = ThreadPriority.Normal;
                _Thread.Start();
                _ThreadStatus = ThreadStatus.Running;
            }
            else
            {
                throw(new InvalidOperationException("The thread has already been started"));
            }

            return (this);
        }

        //-------------------------------------------------------------
        public virtual void Abort()
        {
            // Thread.Abort raises ThreadAbortException in the worker. The loop then checks every
            // 100 ms until the thread has ended, blocking the caller meanwhile.
            if ((_Thread != null) && (_Thread.IsAlive == true))
            {
                _Thread.Abort();

                while (_Thread.IsAlive)
                {
                    Thread.Sleep(100);
                }
            }
        }
        //-------------------------------------------------------------
        public override string ToString()
        {
            return(string.Format("Thread {0} is {1}", _Name, _ThreadStatus.ToString()));
        }

        //-------------------------------------------------------------
        public virtual String Name
        {
            get 
            { 
                return(_Name); 
            }
            set
            {
                _Name = value;
            }
        }

        //-------------------------------------------------------------
        public virtual ThreadStatus Status
        {
            get
            {
                return (_ThreadStatus);
            }
            set
            {
                _ThreadStatus = value;
            }
        }


        //-------------------------------------------------------------
        // IDisposable implementation
        void IDisposable.Dispose()
        {
            this.Abort();
            _Thread = null;
        }

    }
}
