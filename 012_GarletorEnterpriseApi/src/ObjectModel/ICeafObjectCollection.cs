/*
 * A collection of object-model objects that is also an ICollection and is serializable both at run
 * time and as XML. Callers reach items either as ICeafObject or through typed ICeafObjectProxy
 * wrappers. They can look items up by unique Guid, object type, parent Guid or predicate. Objects
 * and metadata definitions are created through the collection, which can also add them and assign
 * unique ids. Serialization overloads that take CeafSerializationOptions sit beside the
 * parameterless IXmlSerializable ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;


namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafObjectCollection : ICollection<ICeafObject>, ISerializable, IXmlSerializable
    {
        ICeafCollectionInfo[] Info { get; }
        void AddInfo(ICeafCollectionInfo info);
        bool Contains(ICeafObjectProxy item);
        /// <summary>
        /// Removal can go by proxy, by unique Guid, or by ICeafObject through ICollection, and each
        /// form returns a bool.
        /// </summary>
        new bool Remove(ICeafObjectProxy item);
        bool Contains(Guid objectId);
        void Add(ICeafObjectProxy item);
        void Add(ICeafObjectProxy item, bool withRelatedObjects);
        T CreateObject<T>(string ceafObjectType ) where T : ICeafObjectProxy;
        T CreateObject<T>(string ceafObjectType, Guid organizationId, Guid parentId ) where T : ICeafObjectProxy;
        /// <summary>
        /// The CreateObject&lt;T&gt; overloads add arguments in steps: first the organization and
        /// parent Guids, then an explicit object Guid.
        /// </summary>
        T CreateObject<T>(string ceafObjectType, Guid organizationId, Guid parentId, Guid objectId) where T : ICeafObjectProxy;
        T GetObject<T>(Guid objectUniqueId) where T : ICeafObjectProxy;
        ICeafMetadataDefinition GetMetadataDefinition(Guid objectId);
        T[] GetObjects<T>(string objectType) where T : ICeafObjectProxy;
        ICeafObject[] GetObjects(string objectType);
        ICeafObject[] GetChildObjects(Guid parentGuid, string childObjectType);
        T[] GetChildObjects<T>(Guid parentGuid, string childObjectType) where T : ICeafObjectProxy;
        IEnumerator<T> GetEnumerator<T>(string objectType) where T : ICeafObjectProxy;
        IEnumerator<T> GetEnumerator<T>(string objectType, Predicate<T> match) where T : ICeafObjectProxy;
        /// <summary>
        /// Adds a class constraint here, unlike the other generic members, which only require
        /// ICeafObjectProxy.
        /// </summary>
        bool IsOrganizationConsistent<T>(string objectType) where T : class, ICeafObjectProxy;
        T Find<T>(string objectType, Predicate<T> match) where T: ICeafObjectProxy;
        T[] FindAll<T>(string objectType, Predicate<T> match) where T : ICeafObjectProxy;


        ICeafObject CreateObject(string ceafObjectType);
        /// <summary>
        /// The addToCollection and createUniqueId arguments let a caller choose whether the object
        /// is stored and whether it gets an id. CreateMetadataDefinition takes the same two flags.
        /// </summary>
        ICeafObject CreateObject(string ceafObjectType, bool addToCollection, bool createUniqueId);
        ICeafMetadataDefinition CreateMetadataDefinition(bool addToCollection, bool createUniqueId);
        
        bool NewObjects { get; }
        bool NewDefinitions { get; }

        ICeafObject GetObject(Guid objectUniqueId);


        new bool Remove(Guid objectUniqueId);
        Guid[] GetObjectUniqueIdentifiers(string objectType);

        /// <summary>
        /// The GetEnumerator overloads differ only by argument type: a string selects by object
        /// type, System.Type by CLR type, a Guid by parent and a predicate by match. A Guid passed
        /// here is therefore treated as a parent id.
        /// </summary>
        IEnumerator<ICeafObject> GetEnumerator(string objectType);
        IEnumerator<ICeafObject> GetEnumerator(System.Type objectType);
        IEnumerator<ICeafObject> GetEnumerator(Guid parentId);
        IEnumerator<ICeafObject> GetEnumerator(Predicate<ICeafObject> match);

        ICeafObject FindObject(Predicate<ICeafObject> match);
        ICeafObject[] FindAllObjects(Predicate<ICeafObject> match );
        void WriteXml(XmlWriter writer, CeafSerializationOptions options);
        void ReadXml(XmlReader reader, CeafSerializationOptions options);
        string ToXml();
        string ToXml(CeafSerializationOptions options);
        MemoryStream ToMemoryStream();
        MemoryStream ToMemoryStream(CeafSerializationOptions options);
    }
}
