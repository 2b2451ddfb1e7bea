/*
 * Sends messages to a target instance through the IMessageService proxy inherited from
 * ProviderBase, in five operations: Queue, Execute, Callback and Fault, which are one-way, and
 * Query, which returns a reply. Each typed overload builds a message addressed to ToAddress with
 * MessageFactory and passes it to the Message overload of the same operation. Only those Message
 * overloads call the proxy. One-way calls go through InvokeOneWayOperation. Queries go through
 * InvokeResponseOperation, which can turn fault replies into exceptions via ThrowIfFault. The
 * QueryXml and Query<TBody> helpers then read the reply body into a typed object.
 */
using System;
using System.Security;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Serialization;
using BelroTec.Api.Security;
using BelroTec.Networking;
using BelroTec.Security;
using BelroTec.Utilities;
using BelroTec.Utilities.Logging;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.DataContract.Instance;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Api.Platform;
using Garletor.Enterprise.Api.Services;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Messaging;


namespace Garletor.Enterprise.Providers
{
    /// <summary>
    /// Overloads call the Message overload virtually, so a subclass that overrides Queue(Message),
    /// Execute(Message) or Query(Message) changes the behaviour of every overload of that
    /// operation.
    /// </summary>
    public class MessageProvider : ProviderBase<IMessageService>, IMessageProvider
    {
        /// <summary>
        /// The two delegate shapes let one helper wrap all one-way proxy operations and another
        /// wrap the request-reply operation.
        /// </summary>
        private delegate void OneWayMessageDelegate(Message message);
        private delegate Message ResponseMessageDelegate(Message message);
        readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(MessageProvider));
        
        public MessageProvider()
        {
        }

        /// <summary>
        /// Queue method signature that takes a objects typed
        /// by the <see cref="IXmlSerializable"/> interface.
        /// </summary>
        public virtual void Queue(string handlerName, Uri replyTo, Uri faultTo,  IXmlSerializable body)
        {
            Queue( MessageFactory.CreateQueueMessage(handlerName, this.ToAddress, replyTo, faultTo, body));            
        }

        /// <summary>
        /// Queue method signature that takes an <see cref="XmlDocument"/>
        /// object type.
        /// </summary>
        public virtual void Queue(string handlerName, Uri replyTo, Uri faultTo,  XmlDocument body)
        {
            Queue( MessageFactory.CreateQueueMessage(handlerName, this.ToAddress, replyTo, faultTo, body));
        }

        /// <summary>
        /// Queue method signature that takes an object typed body.
        /// </summary>
        public virtual void Queue(string handlerName, Uri replyTo, Uri faultTo,  object body)
        {
            Queue( MessageFactory.CreateQueueMessage(handlerName, this.ToAddress, replyTo, faultTo, body));
        }

        /// <summary>
        /// Queue method signature that takes no body.
        /// </summary>
        public virtual void Queue(string handlerName, Uri replyTo, Uri faultTo)
        {
            Queue(MessageFactory.CreateQueueMessage(handlerName, this.ToAddress, replyTo, faultTo));
        }

        /// <summary>
        /// Queue a 'CreateQueueMessage' to the target instance.
        /// </summary>
        public virtual void Queue(Message message)
        {
            // Queue, Execute, Callback and Fault all reach the proxy as one-way calls, with
            // nothing returned.
            this.InvokeOneWayOperation(new OneWayMessageDelegate(this.Proxy.Queue), message);
        }

        public virtual void Execute(string handlerName, Uri replyTo, Uri faultTo, BodyWriter body)
        {
            Execute( MessageFactory.CreateExecuteMessage(handlerName, this.ToAddress, replyTo, faultTo, body));
        }

        public virtual void Execute(string handlerName, Uri replyTo, Uri faultTo,  IXmlSerializable body)
        {
            Execute( MessageFactory.CreateExecuteMessage(handlerName, this.ToAddress, replyTo, faultTo, body));
        }

        /// <summary>
        /// Exeute method signature that takes an <see cref="XmlDocument"/>
        /// object type.
        /// </summary>
        public virtual void Execute(string handlerName, Uri replyTo, Uri faultTo,  XmlDocument body)
        {
            Execute( MessageFactory.CreateExecuteMessage(handlerName, this.ToAddress, replyTo, faultTo, body));
        }

        public virtual void Execute(string handlerName, Uri replyTo, Uri faultTo,  object body)
        {
            Execute( MessageFactory.CreateExecuteMessage(handlerName, this.ToAddress, replyTo, faultTo, body));
        }

        public virtual void Execute(string handlerName, Uri replyTo, Uri faultTo)
        {
            Execute(MessageFactory.CreateExecuteMessage(handlerName, this.ToAddress, replyTo, faultTo));
        }

        public virtual void Execute(Message message)
        {
            this.InvokeOneWayOperation(new OneWayMessageDelegate(this.Proxy.Execute), message);
        }

        public virtual void Callback(string handlerName, Uri replyTo, Uri faultTo,  IXmlSerializable body)
        {
            Callback( MessageFactory.CreateCallbackMessage(handlerName, this.ToAddress, replyTo, faultTo, body));
        }

        /// <summary>
        /// Callback method signature that take an <see cref="XmlDocument"/>
        /// object type.
        /// </summary>
        public virtual void Callback(string handlerName, Uri replyTo, Uri faultTo,  XmlDocument body)
        {
            Callback( MessageFactory.CreateCallbackMessage(handlerName, this.ToAddress, replyTo, faultTo, body));
        }

        public virtual void Callback(string handlerName, Uri replyTo, Uri faultTo,  object body)
        {
            Callback( MessageFactory.CreateCallbackMessage(handlerName, this.ToAddress, replyTo, faultTo, body));
        }

        public virtual void Callback(string handlerName, Uri replyTo, Uri faultTo)
        {
            Callback(MessageFactory.CreateCallbackMessage(handlerName, this.ToAddress, replyTo, faultTo));
        }

        /// <summary>
        /// Unlike the other Message overloads, Callback(Message) and Fault are not virtual, so
        /// subclasses cannot intercept them.
        /// </summary>
        public void Callback(Message message)
        {
            this.InvokeOneWayOperation(new OneWayMessageDelegate(this.Proxy.Callback), message);
        }

       public void Fault(Message message)
        {
            this.InvokeOneWayOperation(new OneWayMessageDelegate(this.Proxy.Fault), message);
        }

        public virtual Message Query(string handlerName, Uri replyTo, Uri faultTo,  IXmlSerializable body)
        {
            return Query( MessageFactory.CreateQueryMessage(handlerName, this.ToAddress, replyTo, faultTo, body));
        }

        public virtual Message Query(string handlerName, Uri replyTo, Uri faultTo, XmlDocument body)
        {
            return Query( MessageFactory.CreateQueryMessage(handlerName, this.ToAddress, replyTo, faultTo, body));
        }

        public virtual Message Query(string handlerName, Uri replyTo, Uri faultTo, object body)
        {
            return Query( MessageFactory.CreateQueryMessage(handlerName, this.ToAddress, replyTo, faultTo, body));
        }

        public virtual Message Query(string handlerName, Uri replyTo, Uri faultTo)
        {
            return Query(MessageFactory.CreateQueryMessage(handlerName, this.ToAddress, replyTo, faultTo));
        }

        public virtual Message Query(Message message)
        {
            return this.InvokeResponseOperation(new ResponseMessageDelegate(this.Proxy.Query), message);
        }

        private void InvokeOneWayOperation(OneWayMessageDelegate operation, Message message)
        {
            // A null message is rejected before the proxy is touched.
            if (message == null)
            {
                throw new ArgumentNullException("message");                
            }
            
            try
            {
                operation.Invoke(message);                
            }
            catch (Exception exception)
            {                
                // The outgoing message is logged as the entry's object, with the exception
                // attached, and throw rethrows the original exception with its stack trace intact.
                _logger.Error(message, exception);
                throw;                                              
            }            
        }

        private Message InvokeResponseOperation(ResponseMessageDelegate operation, Message message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            try
            {                               
                // When ThrowExceptionOnFault is set, a fault reply becomes an exception in
                // ThrowIfFault. Otherwise the fault message is returned like any other reply.
                return this.ThrowExceptionOnFault ? this.ThrowIfFault(operation.Invoke(message)) : operation.Invoke(message);                                 
            }
            catch (Exception exception)
            {
                // An exception raised by ThrowIfFault was already logged there and is logged again
                // here before being rethrown.
                _logger.Error(message, exception);
                throw;
            }            
        }

        public virtual Message ThrowIfFault(Message message)
        {            
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            if (message.IsFault)
            {
                Exception exception = null;

                // int.MaxValue as the buffer limit lets the whole fault be buffered, whatever its
                // size.
                MessageFault fault = MessageFault.CreateFault(message, int.MaxValue);

                // Only return CEAF faults wrapped in a FaultException<T>
                if (fault.HasDetail)
                {
                    // Any detail is read as PlatformServiceFault. The resulting
                    // FaultException<PlatformServiceFault> keeps the fault's reason and code, and
                    // it is the exception type that InstanceProvider's Queue and Query overrides
                    // catch.
                    PlatformServiceFault platformFault = fault.GetDetail<PlatformServiceFault>();
                    exception = new FaultException<PlatformServiceFault>(platformFault, fault.Reason, fault.Code);
                }
                else
                {
                    // The fault reason will contain the message
                    exception = new FaultException(fault);
                }
                                
                _logger.Error(exception);

                throw exception;
            }

            // A non-fault message is returned unchanged.
            return message;
        }

        public static TBody GetBodyAsXml<TBody>(Message message) where TBody : IXmlSerializable, new()
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            // For a value type, default(TBody) boxes to a non-null value and is used as is. For a
            // reference type it is null, so the new() constraint supplies a fresh instance. Either
            // way ReadXml then fills it.
            TBody data = default(TBody) != null ? default(TBody) : new TBody();
            // Reading the body consumes the message, so the same reply cannot be read again
            // afterwards.
            data.ReadXml(message.GetReaderAtBodyContents());

            return data;
        }

        public TBody QueryXml<TBody>(Message message) where TBody : IXmlSerializable, new()
        {                                    
            // A null reply from an overridden Query, such as InstanceProvider's after a swallowed
            // expired logon, makes GetBodyAsXml throw ArgumentNullException.
            return GetBodyAsXml<TBody>(Query(message));
        }

        public TBody QueryXml<TBody>(string handlerName, Uri replyTo, Uri faultTo) where TBody : IXmlSerializable, new()
        {                                    
            return GetBodyAsXml<TBody>(Query(handlerName, replyTo, faultTo));
        }

        public TBody QueryXml<TBody>(string handlerName, Uri replyTo, Uri faultTo, XmlDocument body) where TBody : IXmlSerializable, new()
        {                                    
            return GetBodyAsXml<TBody>(Query(handlerName, replyTo, faultTo, body));
        }

        public TBody QueryXml<TBody>(string handlerName, Uri replyTo, Uri faultTo,  IXmlSerializable body) where TBody : IXmlSerializable, new()
        {                                    
            return GetBodyAsXml<TBody>(Query(handlerName, replyTo, faultTo, body));
        }

        public TBody QueryXml<TBody>(string handlerName, Uri replyTo, Uri faultTo, object body) where TBody : IXmlSerializable, new()
        {                                    
            return GetBodyAsXml<TBody>(Query(handlerName, replyTo, faultTo, body));
        }

        public static TBody GetBodyAs<TBody>(Message message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }                       
            
            // Deserialization is left to Message.GetBody<TBody>, which uses the data contract
            // serializer rather than IXmlSerializable.ReadXml.
            return message.GetBody<TBody>();
        }

        public TBody Query<TBody>(Message message)
        {                                    
            // Same shape as QueryXml, but the reply is read through GetBodyAs, so TBody needs no
            // IXmlSerializable or parameterless-constructor constraint.
            return GetBodyAs<TBody>(Query(message));
        }

        public TBody Query<TBody>(string handlerName, Uri replyTo, Uri faultTo)
        {                                    
            return GetBodyAs<TBody>(Query(handlerName, replyTo, faultTo));
        }

        public TBody Query<TBody>(string handlerName, Uri replyTo, Uri faultTo, XmlDocument body)
        {                                    
            return GetBodyAs<TBody>(Query(handlerName, replyTo, faultTo, body));
        }

        public TBody Query<TBody>(string handlerName, Uri replyTo, Uri faultTo,  IXmlSerializable body)
        {                                    
            return GetBodyAs<TBody>(Query(handlerName, replyTo, faultTo, body));
        }

        public TBody Query<TBody>(string handlerName, Uri replyTo, Uri faultTo, object body)
        {                                    
            return GetBodyAs<TBody>(Query(handlerName, replyTo, faultTo, body));
        }
    }
}
