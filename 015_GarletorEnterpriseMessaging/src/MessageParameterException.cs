/*
 * A serializable exception type whose constructors each pass their arguments straight to
 * System.Exception, adding no state or behavior of its own.
 */
using System;

namespace Garletor.Enterprise.Messaging
{
    [Serializable()]
    public class MessageParameterException : System.Exception
    {

        public MessageParameterException() : base() { }
        public MessageParameterException(string message) : base(message) { }
        public MessageParameterException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Rebuilds the exception when it is deserialized from serialized data.
        /// </summary>
        protected MessageParameterException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }


    }
}
