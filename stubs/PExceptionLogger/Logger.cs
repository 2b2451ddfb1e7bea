// Stand-in for the host's exception logger library (PExceptionLogger): a logger that appends each
// message, with its time, level and user, to a log file in a folder. The level carries each
// spelling the add-ins use.
using System;
using System.IO;

namespace PExceptionLogger
{
    public enum eLogLevel
    {
        ERROR_LEVEL = 1,
        LOGERROR = ERROR_LEVEL,
        LOG_ERRORS = ERROR_LEVEL
    }

    /// <summary>One message: the exception and the level it is logged at.</summary>
    public class PLoggerMessage
    {
        public PLoggerMessage(Exception exception, eLogLevel level)
        {
            Exception = exception;
            Level = level;
        }

        public Exception Exception { get; private set; }

        public eLogLevel Level { get; private set; }
    }

    public abstract class PBaseLogger
    {
        public abstract void log(string userId, PLoggerMessage message);

        public virtual void Shutdown()
        {
        }
    }

    /// <summary>Appends to PExceptionLogger.log in the folder, which is made when missing.</summary>
    public class PFileLogger : PBaseLogger
    {
        private readonly string _path;

        public PFileLogger(string folder)
        {
            Directory.CreateDirectory(folder);
            _path = Path.Combine(folder, "PExceptionLogger.log");
        }

        public override void log(string userId, PLoggerMessage message)
        {
            string line = string.Format("{0:s} error {1}: {2}{3}", DateTime.Now, userId, message.Exception.Message, Environment.NewLine);
            lock (this)
            {
                File.AppendAllText(_path, line);
            }
        }
    }
}
