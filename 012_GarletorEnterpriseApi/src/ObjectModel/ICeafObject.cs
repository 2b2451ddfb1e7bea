namespace Garletor.Enterprise.Api.ObjectModel
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using BelroTec.Api.Data;

    /// <summary>
    /// Core business object with typed properties, relations, children, tags and audits. It is
    /// serializable to XML.
    /// </summary>
    public interface ICeafObject : ICustomDataEntity, IXmlSerializable
    {
        /// <summary>
        /// Raised when a property that is asked for is not present.
        /// </summary>
        event EventHandler<CeafMissingPropertyEventArgs> MissingProperty;

        string ObjectType { get; }
        ObjectAttributes Attributes { get; set; }
        /// <summary>
        /// Two overloads: one with integer ids only, and one that also takes the parent and
        /// organization Guids.
        /// </summary>
        void Initialize(int id, Guid uniqueId, int parentId, int organizationId, bool? isPrivate, bool? isStatic, bool? isPending);
        void Initialize(int id, Guid uniqueId, int parentId, int organizationId, Guid parentGuid, Guid organizationGuid, bool? isPrivate, bool? isStatic, bool? isPending);

        /// <summary>
        /// The collection this object belongs to. Related and child lookups go through it.
        /// </summary>
        ICeafObjectCollection Container { get; set; }
        Guid UniqueId { get; set; }
        Guid ParentGuid { get; set; }
        Guid OrganizationGuid { get; set; }
        bool IsPrivate { get; }
        bool IsStatic { get; }
        bool IsPending { get; set; }
        bool PropertiesModified { get; }
        bool HasProperties { get; }
        /// <summary>
        /// HasId separates objects that already have a stored id from new ones.
        /// </summary>
        bool HasId { get; }

        string GetPickListValue(string propertyName);
        void SetPickListValue(string propertyName, string value);

        XmlDocument GetCustomProperty(string propertyName);
        /// <summary>
        /// Returns null when the property has no value.
        /// </summary>
        int? GetNullableInt32(string propertyName);
        T GetCustomProperty<T>(string propertyName) where T : IXmlSerializable, new();
        T GetCustomDataContract<T>(string propertyName) where T : class;
        void SetCustomDataContract<T>(string propertyName, T customData) where T : class;

        void SetProperty(string propertyName, XmlDocument value);
        void SetProperty(string propertyName, int? value);

        /// <summary>
        /// Related object accessors take a property name. Child accessors take an object type
        /// instead.
        /// </summary>
        void SetRelatedObject<T>(string propertyName, T value) where T : ICeafObjectProxy;

        // Get single related object.
        T GetRelatedObject<T>(string propertyName) where T : ICeafObjectProxy;
        // Get multiple related objects.
        T[] GetRelatedObjects<T>(string propertyName) where T : ICeafObjectProxy;
        // Get single related object.
        ICeafObject GetRelatedObject(string propertyName);
        // Get multiple related objects.
        ICeafObject[] GetRelatedObjects(string propertyName);
        // Get all related objects
        ICeafObject[] GetRelatedObjects();


        // Get child object(s).
        ICeafObject[] GetChildObjects(string objectType);
        // Get child objects.
        T[] GetChildObjects<T>(string objectType) where T : ICeafObjectProxy;

        // Set a single related object id.
        void SetRelatedObjectId(string propertyName, Guid? relatedObjectId);
        // Add a related object id.
        void AppendRelatedObjectId(string propertyName, Guid? relatedObjectId);
        // Add multiple related object ids.
        void SetRelatedObjectIds(string propertyName, Guid[] relatedObjectIds, bool isOrdered);


        // Add a single related object to this object.
        void AddRelatedObject(string propertyName, ICeafObject relatedObject);
        // Add multiple related objects to this object.
        void AddRelatedObjects(string propertyName, ICeafObject[] relatedObjects, bool isOrdered);


        // Add child object(s).
        void AddChildObject(ICeafObject childObject);
        // Add multiple child objects.
        void AddChildObjects(ICeafObject[] childObjects);

        /// <summary>
        /// Tags and audits are returned as arrays and added through AddTag and AddAudit.
        /// </summary>
        ICeafTag[] TagItems { get; }
        ICeafAudit[] AuditItems { get; }
        void AddTag(ICeafTag tag);
        void AddAudit(ICeafAudit audit);
        /// <summary>
        /// Records an exception as an audit entry.
        /// </summary>
        void AddAudit(Exception exception);
        /// <summary>
        /// PropertiesModified covers property changes only, while IsModified is the object's
        /// overall flag.
        /// </summary>
        bool IsModified { get; }

        string ToXml();
        /// <summary>
        /// The options control what gets written. The overload without options presumably uses
        /// Default.
        /// </summary>
        string ToXml(CeafSerializationOptions options);
        MemoryStream ToMemoryStream();
        MemoryStream ToMemoryStream(CeafSerializationOptions options);
        void WriteXml(XmlWriter writer, CeafSerializationOptions options);
        void ReadXml(XmlReader reader, CeafSerializationOptions options);
        /// <summary>
        /// Checks whether a property exists with the given type. The Is*Defined helpers are
        /// shortcuts for one type each.
        /// </summary>
        bool IsDefined(string propertyName, MetadataDefinitionType type);
        bool IsBooleanDefined(string propertyName);
        bool IsDateDefined(string propertyName);
        bool IsCostDefined(string propertyName);
        bool IsIntegerDefined(string propertyName);
        bool IsObjectDefined(string propertyName);
        bool IsPickListDefined(string propertyName);
        bool IsStringDefined(string propertyName);
        /// <summary>
        /// Null means there is no single related id. GetRelatedObjectIds gives the array form.
        /// </summary>
        Guid? GetRelatedObjectId(string propertyName);
        Guid[] GetRelatedObjectIds(string propertyName);

        /// <summary>
        /// Appends a decimal value to a property that is declared as type cost
        /// </summary>
        void AppendProperty(string propertyName, decimal value);
        /// <summary>
        /// Appends an int value to a property that is declared as type integer
        /// </summary>
        void AppendProperty(string propertyName, int value);
        /// <summary>
        /// Appends a boolean value to a property that is declared as type boolean
        /// </summary>
        void AppendProperty(string propertyName, bool value);
        /// <summary>
        /// Appends a DateTime value to a property that is declared as type datetime
        /// </summary>
        void AppendProperty(string propertyName, DateTime value);
        /// <summary>
        /// Appends a string value to a property that is declared as type string or picklist
        /// </summary>
        void AppendProperty(string propertyName, string value);  
    }
}
