using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using Garletor.Enterprise.Api.Platform;

namespace Garletor.Enterprise.Messaging
{
    /// <summary>
    /// Builds the messages that providers send to a message service (IMessageService). The form,
    /// which a receiving service reads the same way:
    /// - version: SOAP 1.2 with WS-Addressing 1.0 (MessageVersion.Default, that of the platform's
    ///   bindings);
    /// - Action: the operation, "urn:Queue", "urn:Execute", "urn:Callback" or "urn:Query";
    /// - the handler name: a string header named "handler" in the namespace HeaderNamespace, read
    ///   with message.Headers.GetHeader&lt;string&gt;(HandlerHeader, HeaderNamespace);
    /// - To, ReplyTo and FaultTo: the addresses given (a null address is left out), and a new
    ///   MessageId;
    /// - body: an object (a data contract, an IXmlSerializable or a simple value such as a string
    ///   or a Guid) serialized by the DataContractSerializer of its type, read back with
    ///   message.GetBody&lt;T&gt;(); an XmlDocument as its document element; a BodyWriter as it writes
    ///   itself; no body when it is null or not given.
    /// </summary>
    public static class MessageFactory
    {
        public const string QueueAction = "urn:Queue";
        public const string ExecuteAction = "urn:Execute";
        public const string CallbackAction = "urn:Callback";
        public const string QueryAction = "urn:Query";

        public const string HandlerHeader = "handler";
        public const string HeaderNamespace = "http://www.platform.example/messaging";

        public static Message CreateQueueMessage(string handlerName, Uri to, Uri replyTo, Uri faultTo)
        {
            return Create(QueueAction, handlerName, to, replyTo, faultTo, null);
        }

        public static Message CreateQueueMessage(string handlerName, Uri to, Uri replyTo, Uri faultTo, object body)
        {
            return Create(QueueAction, handlerName, to, replyTo, faultTo, body);
        }

        public static Message CreateExecuteMessage(string handlerName, Uri to, Uri replyTo, Uri faultTo)
        {
            return Create(ExecuteAction, handlerName, to, replyTo, faultTo, null);
        }

        public static Message CreateExecuteMessage(string handlerName, Uri to, Uri replyTo, Uri faultTo, object body)
        {
            return Create(ExecuteAction, handlerName, to, replyTo, faultTo, body);
        }

        public static Message CreateCallbackMessage(string handlerName, Uri to, Uri replyTo, Uri faultTo)
        {
            return Create(CallbackAction, handlerName, to, replyTo, faultTo, null);
        }

        public static Message CreateCallbackMessage(string handlerName, Uri to, Uri replyTo, Uri faultTo, object body)
        {
            return Create(CallbackAction, handlerName, to, replyTo, faultTo, body);
        }

        public static Message CreateQueryMessage(string handlerName, Uri to, Uri replyTo, Uri faultTo)
        {
            return Create(QueryAction, handlerName, to, replyTo, faultTo, null);
        }

        public static Message CreateQueryMessage(string handlerName, Uri to, Uri replyTo, Uri faultTo, object body)
        {
            return Create(QueryAction, handlerName, to, replyTo, faultTo, body);
        }

        /// <summary>
        /// A query that carries an activity, to the activity's default handler.
        /// </summary>
        public static Message CreateQueryMessage(Uri to, Uri replyTo, Uri faultTo, IActivity activity)
        {
            return Create(QueryAction, activity.DefaultHandler, to, replyTo, faultTo, activity);
        }

        private static Message Create(string action, string handlerName, Uri to, Uri replyTo, Uri faultTo, object body)
        {
            Message message;
            if (body == null)
            {
                message = Message.CreateMessage(MessageVersion.Default, action);
            }
            else if (body is BodyWriter)
            {
                message = Message.CreateMessage(MessageVersion.Default, action, (BodyWriter)body);
            }
            else if (body is XmlDocument)
            {
                message = Message.CreateMessage(MessageVersion.Default, action, new XmlNodeReader(((XmlDocument)body).DocumentElement));
            }
            else
            {
                message = Message.CreateMessage(MessageVersion.Default, action, body);
            }

            message.Headers.Add(MessageHeader.CreateHeader(HandlerHeader, HeaderNamespace, handlerName));
            message.Headers.MessageId = new UniqueId();
            if (to != null)
            {
                message.Headers.To = to;
            }
            if (replyTo != null)
            {
                message.Headers.ReplyTo = new EndpointAddress(replyTo);
            }
            if (faultTo != null)
            {
                message.Headers.FaultTo = new EndpointAddress(faultTo);
            }
            return message;
        }
    }
}
