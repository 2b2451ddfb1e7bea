/*
 * An exception for a cancelled log-on, with the standard constructor set so it can carry a
 * message, an inner exception, or be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace Garletor.Enterprise.Api.Connection
{
    [Serializable]
    public class LogOnCancelledException : Exception
    {
        /// <summary>
        /// With no arguments, the message comes from the resources.
        /// </summary>
        public LogOnCancelledException() : this(Resources.LogonCanceledException_DefaultMessage)
        {
        }

        public LogOnCancelledException(string message) : base(message)
        {
        }

        public LogOnCancelledException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets the runtime rebuild the exception when it is deserialized.
        /// </summary>
        protected LogOnCancelledException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
