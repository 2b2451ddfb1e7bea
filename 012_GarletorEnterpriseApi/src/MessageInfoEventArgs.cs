using System;
using System.ServiceModel.Channels;

namespace Garletor.Enterprise.Api
{
    /// <summary>
    /// Provides contextual information during a <see cref="IServicePackageProvider.MessageExchangeComplete"/>
    /// event.
    /// </summary>
    public sealed class MessageInfoEventArgs : EventArgs
    {
        #region Private Members
        private readonly object _state = null;
        private readonly Exception _exception = null;
        private readonly bool _success;
        private readonly Message _sent = null;
        private readonly Message _response = null;
        private MessageFault _fault = null;
        private readonly Uri _endpointAddress = null;
        #endregion
        #region Construction
        /// <summary>
        /// sent must not be null because its To header is read. A null response means none arrived.
        /// </summary>
        public MessageInfoEventArgs(Message sent,MessageBuffer response,object userState,Exception operationException)
        {
            _sent = sent;            
            // A new message is created from the buffer so this instance can be read even after
            // another copy of the same response has been consumed.
            _response = response!=null ? response.CreateMessage() : null;
            _state = userState;
            _exception = operationException;
            // Any exception means failure, and so does a fault response. Success needs both no
            // exception and a response that is either missing or not a fault.
            if(operationException!=null)
                _success = false;
            else
                if(_response!=null && _response.IsFault)
                    _success = false;
                else
                    _success = true;
            _endpointAddress = sent.Headers.To;
        }
        #endregion
        #region Public Members
        /// <summary>
        /// Gets the exception, if any, captured during the call opreation.
        /// </summary>
        public Exception Exception { get { return _exception; } }

        /// <summary>
        /// Gets the original method state passed to the asynchronous method call.
        /// </summary>
        public object State { get { return _state; } }

        /// <summary>
        /// Gets the sent <see cref="Message"/>.
        /// </summary>
        public Message Sent { get { return _sent; } }

        /// <summary>
        /// Gets the response <see cref="Message"/>.
        /// </summary>
        public Message Response { get { return _response; } }

        /// <summary>
        /// Gets a value indicating whether an operation succeeded.
        /// </summary>
        public bool Success { get { return _success; } }

        /// <summary>
        /// Gets the <see cref="Uri"/> of the service operation.
        /// </summary>
        public Uri EndpointAddress { get { return _endpointAddress; } }
        /// <summary>
        /// Gets a value indicating whether a response is available. If no response is available, it would
        /// be useful to inspect the <see cref="Exception"/> property to determine if the failure
        /// was the result of an exception.
        /// </summary>
        public bool HasResponse { get { return _response != null; } }

        /// <summary>
        /// Gets a value indicating whether the response content indicates a fault.
        /// </summary>
        public bool ResponseIsFault { get { return HasResponse && Response.IsFault; } }

        /// <summary>
        /// Gets the response content as a <see cref="MessageFault"/> if <see cref="ResponseIsFault"/>
        /// is <c>true</c>. If <see cref="HasResponse"/> is <c>true</c>, but <see cref="ResponseIsFault"/>
        /// is <c>false</c> this value is <c>null</c>.
        /// </summary>
        public MessageFault ResponseAsMessageFault
        {
            get
            {
                // The fault is built once and cached. Building it reads Response, so later reads
                // use the cached value. Int32.MaxValue removes the size limit on the fault.
                if(_fault==null && ResponseIsFault)                
                    _fault = MessageFault.CreateFault(Response,Int32.MaxValue);                
                return _fault;
            }
        }
        #endregion
    }
}
