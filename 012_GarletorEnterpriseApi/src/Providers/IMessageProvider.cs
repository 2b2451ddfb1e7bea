/*
 * Client side of IMessageService. Each of the Execute, Queue, Callback and Query verbs takes
 * either a ready WCF Message or a handler name with reply and fault addresses plus an optional
 * body. A body may be an XmlDocument, an IXmlSerializable or any object. Query also has typed
 * forms that return a TBody instead of a Message, and Fault takes only a Message.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using Garletor.Enterprise.Api.Connection;
    using Garletor.Enterprise.Api.Services;
    using System;
    using System.ServiceModel.Channels;
    using System.Xml;
    using System.Xml.Serialization;

    public interface IMessageProvider : IProviderBase<IMessageService>, IDisposable
    {
        void Callback(Message message);

        void Callback(string handlerName, Uri replyTo, Uri faultTo);

        /// <summary>
        /// An XmlDocument body binds to the XmlDocument form because that type is more specific
        /// than object. A bare null matches both the XmlDocument and IXmlSerializable forms, which
        /// are unrelated types, so it fails to compile unless cast; the same holds for the Execute,
        /// Query, QueryXml and Queue overloads.
        /// </summary>
        void Callback(string handlerName, Uri replyTo, Uri faultTo, object body);

        void Callback(string handlerName, Uri replyTo, Uri faultTo, XmlDocument body);

        void Callback(string handlerName, Uri replyTo, Uri faultTo, IXmlSerializable body);

        void Execute(Message message);

        void Execute(string handlerName, Uri replyTo, Uri faultTo);

        void Execute(string handlerName, Uri replyTo, Uri faultTo, IXmlSerializable body);

        void Execute(string handlerName, Uri replyTo, Uri faultTo, XmlDocument body);

        void Execute(string handlerName, Uri replyTo, Uri faultTo, object body);

        /// <summary>
        /// Fault has only the Message form, matching IMessageService.Fault.
        /// </summary>
        void Fault(Message message);

        Message Query(Message message);

        Message Query(string handlerName, Uri replyTo, Uri faultTo);

        Message Query(string handlerName, Uri replyTo, Uri faultTo, XmlDocument body);

        Message Query(string handlerName, Uri replyTo, Uri faultTo, IXmlSerializable body);

        Message Query(string handlerName, Uri replyTo, Uri faultTo, object body);

        /// <summary>
        /// The IXmlSerializable and new() constraints mean TBody must have a public parameterless
        /// constructor, so an implementation can create an empty instance. Plain Query&lt;TBody&gt;
        /// sets no constraint.
        /// </summary>
        TBody QueryXml<TBody>(Message message) where TBody: IXmlSerializable, new();

        TBody QueryXml<TBody>(string handlerName, Uri replyTo, Uri faultTo) where TBody: IXmlSerializable, new();

        TBody QueryXml<TBody>(string handlerName, Uri replyTo, Uri faultTo, XmlDocument body) where TBody: IXmlSerializable, new();

        TBody QueryXml<TBody>(string handlerName, Uri replyTo, Uri faultTo, IXmlSerializable body) where TBody: IXmlSerializable, new();

        TBody QueryXml<TBody>(string handlerName, Uri replyTo, Uri faultTo, object body) where TBody: IXmlSerializable, new();

        TBody Query<TBody>(Message message);

        TBody Query<TBody>(string handlerName, Uri replyTo, Uri faultTo);

        TBody Query<TBody>(string handlerName, Uri replyTo, Uri faultTo, XmlDocument body);

        TBody Query<TBody>(string handlerName, Uri replyTo, Uri faultTo, IXmlSerializable body);

        TBody Query<TBody>(string handlerName, Uri replyTo, Uri faultTo, object body);

        void Queue(Message message);

        void Queue(string handlerName, Uri replyTo, Uri faultTo);

        void Queue(string handlerName, Uri replyTo, Uri faultTo, IXmlSerializable body);

        void Queue(string handlerName, Uri replyTo, Uri faultTo, object body);

        void Queue(string handlerName, Uri replyTo, Uri faultTo, XmlDocument body);
    }
}
