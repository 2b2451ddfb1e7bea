using System;
using System.Xml;
using System.Xml.Serialization;
using BelroTec.Api.Data;

namespace Garletor.Enterprise.Api.ObjectModel
{
    /// <summary>
    /// Typed wrapper over an ICeafObject. Getters and setters pass through to CurrentObject.
    /// </summary>
    public interface ICeafObjectProxy : ICustomDataEntity, IXmlSerializable
    {
        string ObjectType { get; }
        ObjectAttributes Attributes { get; set; }
        /// <summary>
        /// Every pass-through member needs a CurrentObject assigned first.
        /// </summary>
        ICeafObject CurrentObject { get; set; }
        Guid UniqueId { get; set; }
        Guid ParentGuid { get; set; }
        Guid OrganizationGuid { get; set; }

        //Related Object handlers
        T GetRelatedObject<T>(string propertyName) where T : ICeafObjectProxy;
        /// <summary>
        /// The generic getters return proxies. The non-generic ones return ICeafObjectProxy.
        /// </summary>
        T[] GetRelatedObjects<T>(string propertyName) where T : ICeafObjectProxy;
        ICeafObjectProxy GetRelatedObject(string propertyName);
        ICeafObjectProxy[] GetRelatedObjects(string propertyName);
        Guid[] GetRelatedObjectIds(string propertyName);

        // Child Object handlers
        T[] GetChildObjects<T>(string objectType) where T : ICeafObjectProxy;
        ICeafObjectProxy[] GetChildObjects(string objectType);

        //Setter methods -that do not involve the underlying collection

        void AddRelatedObjects(string propertyName,ICeafObjectProxy[] relatedObjects);
        /// <summary>
        /// These setters change only the wrapped object, not the collection around it.
        /// </summary>
        void SetRelatedObjectIds(string propertyName, Guid[] relatedObjectIds);
        void AddRelatedObject(string propertyName, ICeafObjectProxy relatedObject);
        void SetRelatedObjectId(string propertyName, Guid? relatedObjectId);
        void AddChildObject(ICeafObjectProxy childObject);
        void AddChildObjects(ICeafObjectProxy[] childObjects);

        //TOXML method

        string ToXml();
        string ToXml(CeafSerializationOptions options);

        /// <summary>
        /// The object model's own proxy for this object.
        /// </summary>
        ICeafObjectProxy ToManagedEntity();

        // Getter methods - pass through to underlying object to get direct value
        XmlDocument GetCustomProperty(string propertyName);
        T GetCustomDataContract<T>(string propertyName) where T : class;
        T GetCustomProperty<T>(string propertyName) where T : IXmlSerializable, new();


        // Setter methods - pass through to underlying object
       void SetCustomDataContract<T>(string propertyName, T customData)  where T:class ;
       void SetProperty(string propertyName, XmlDocument value);

        string GetPickListValue(string propertyName);
        void SetPickListValue(string propertyName, string value);
    }
}
