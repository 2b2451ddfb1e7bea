using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Garletor.Enterprise.Api
{
    [Serializable]
    public class GarletorUserExistsException : ApplicationException
    {
        /// <summary>
        /// Set only by the message-and-data constructor; every other constructor, deserialization
        /// included, leaves it null.
        /// </summary>
        private IDictionary<string, object> _data;
        
        /// <summary>
        /// Constructs a new exception with no message.
        /// </summary>
        public GarletorUserExistsException()
        {
        }

        /// <summary>
        /// Constructs a new exception with a specified message.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public GarletorUserExistsException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new exception with a specified message and inner exception.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">Any inner exception.</param>
        public GarletorUserExistsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Contextual serialization data.</param>
        protected GarletorUserExistsException(SerializationInfo info, StreamingContext context)
            :base(info, context)
        {
        }

        /// <summary>
        /// Constructs a new exception with a specified message and a collection of exception data.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="data">The exception data.</param>
        public GarletorUserExistsException(string message, IDictionary<string, object> data)
            : base(message)
        {
            // Keeps the caller's dictionary itself, not a copy, so later changes by the caller
            // show through Data; null is kept as null.
            _data = data;
        }
        
        /// <summary>
        /// Obtains a collection of additional exception data.
        /// </summary>
        public IDictionary<string, object> Data
        {
            // This hides Exception.Data instead of overriding it, so code holding the object as
            // Exception reads the base dictionary, not this one.
            get
            {
                return _data;
            }
        }
    }
}
