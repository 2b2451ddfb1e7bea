using System;
using PExceptionLogger;

namespace DrameLio
{
    /// <summary>
    /// The add-in's one logger: errors of the TM jobs go to a log file in the add-in's data folder.
    /// </summary>
    public sealed class AddinLogger
    {
        static AddinLogger _instance = null;
        static readonly object syncLock = new object();

        public static AddinLogger Singleton()
        {
            lock (syncLock)
            {
                if (_instance == null)
                {
                    _instance = new AddinLogger();
                }
                return _instance;
            }
        }

        PBaseLogger _logger;

        private AddinLogger()
        {
        }

        public void InitFileLogger(string logFolder)
        {
            if (_logger == null)
            {
                _logger = new PFileLogger(logFolder);
            }
        }

        /// <summary>
        /// Logging before InitFileLogger or after Shutdown is dropped.
        /// </summary>
        public void LogMessage(string userId, Exception exception, eLogLevel level)
        {
            PBaseLogger logger = _logger;
            if (logger != null)
            {
                logger.log(userId, new PLoggerMessage(exception, level));
            }
        }

        public void Shutdown()
        {
            if (_logger != null)
            {
                _logger.Shutdown();
            }
            _logger = null;
        }
    }
}
