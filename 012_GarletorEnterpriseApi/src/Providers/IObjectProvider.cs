/*
 * An instance provider that reads and writes object data. Reads return IXPathNavigable XML or an
 * ICeafObjectCollection, scoped by organization and parent ids and either a query or an object
 * type and id. GetObjectIds returns only the ids under a parent within a SearchScope.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using Garletor.Enterprise.Api.Entities.Platform;
    using Garletor.Enterprise.Api.ObjectModel;
    using Garletor.Enterprise.Api.Services;
    using System;
    using System.Xml;
    using System.Xml.XPath;

    public interface IObjectProvider : IInstanceProvider, IMessageProvider, IProviderBase<IMessageService>, IDisposable
    {
        ICeafObjectCollection GetObjectCollection(Guid organizationId, Guid parentId, ICeafQuery query);

        Guid[] GetObjectIds(Guid parentId, string objectType, SearchScope searchScope);

        IXPathNavigable GetDefinitionAndObjectXml(Guid organizationId, string objectType, Guid objectId);

        IXPathNavigable GetDefinitionXml(Guid organizationId, string objectType);

        IXPathNavigable GetObjectPropertiesXml(Guid organizationId, Guid parentId, string objectType, Guid objectId);

        IXPathNavigable GetObjectXml(Guid organizationId, Guid parentId, ICeafQuery query);

        /// <summary>
        /// Save accepts XML as an XmlDocument or a string, or a typed collection with optional
        /// serialization options; Delete takes only the string or collection forms.
        /// </summary>
        void Save(XmlDocument objectXml);

        void Save(string objectXml);

        void Save(ICeafObjectCollection collection);

        void Save(ICeafObjectCollection collection, CeafSerializationOptions serializationOptions);

        void Delete(string objectXml);

        void Delete(ICeafObjectCollection collection);
    }
}
