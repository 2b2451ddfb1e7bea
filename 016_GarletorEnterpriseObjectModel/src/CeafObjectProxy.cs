using System;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using BelroTec.Api.Data;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// This class acts as a proxy of CEAF objects.
    /// </summary>
    public class CeafObjectProxy : ICeafObjectProxy,
        ICustomDataEntity,
        IXmlSerializable
    {
        /// <summary>
        /// This is the CEAF object that this proxy is relating to.
        /// </summary>
        private ICeafObject _ceafObject;
        /// <summary>
        /// This is the CEAF object type that will be associated with this proxy
        /// only after the CeafObject property is requested or has been set.
        /// </summary>
        private readonly string _objectType;

        /// <summary>
        /// Default private ctor, used internally only.
        /// </summary>
        private CeafObjectProxy()
        { }

        /// <summary>
        /// Creates a new object of type indicated by the type parameter.
        /// </summary>
        /// <param name="objectType">The object type to create.</param>
        public CeafObjectProxy(string objectType)
        {
            // Empty strings are rejected too, reported as ArgumentNullException.
            if (string.IsNullOrEmpty(objectType))
            {
                throw new ArgumentNullException("objectType");
            }
            _objectType = objectType;
        }

        /// <summary>
        /// Creates a proxy from the indicated CEAF object.
        /// 
        /// This is marked internal as it is only for internal use.
        /// </summary>
        /// <param name="obj"></param>
        internal CeafObjectProxy(ICeafObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            _ceafObject = obj;
            _objectType = obj.ObjectType;
        }

        #region ICeafObjectProxy Members

        /// <summary>
        /// The CEAF object that this proxy is relating to. It is created on first access if not set.
        /// </summary>
        public virtual ICeafObject CurrentObject
        {
            get
            {
                // The wrapped object is created lazily on first use, so a proxy built from a type
                // name does not create anything until a member is touched.
                if (_ceafObject == null)
                {
                    _ceafObject = new CeafObject(_objectType);
                }

                return _ceafObject;
            }
            set            
            {
                // Setting does not update ObjectType, which stays as given at construction; the
                // assigned object may be of another type, and null makes the next get create a
                // fresh object.
                _ceafObject = value;
            }
        }

        /// <summary>
        /// The type of the object being proxied (read-only).
        /// </summary>
        public string ObjectType
        {
            get { return _objectType; }
        }

        /// <summary>
        /// The UniqueId of this object.
        /// </summary>
        public Guid UniqueId
        {
            get { return CurrentObject.UniqueId; }
            set { CurrentObject.UniqueId = value; }
        }

        /// <summary>
        /// The parent's unique identifier of this object.
        /// </summary>
        /// <remarks>
        /// When CEAF is asked to add an object with a parent identifier, it will attempt to locate
        /// the following information based on the CEAF object definition either from with in the
        /// definition document, or from the other CEAF objects both of which can be retrieved from
        /// the server:
        /// 
        /// 1) If any of the definitions has a property that's set as "is_parent_id", then the value
        /// in this property is used
        /// 2) If not, and if a property named "parentId" is used within this or any child objects, this 
        /// value is used instead of the one specified in this interface for the same property as a default.
        /// </remarks>
        public Guid ParentGuid
        {
            get
            {
                return CurrentObject.ParentGuid;
            }
            set
            {
                CurrentObject.ParentGuid = value;
            }
        }

        /// <summary>
        /// The organization unique identifier of the parent of this object.
        /// </summary>
        /// <remarks>
        /// When CEAF is asked to add an object with a organization identifier, it will attempt to locate
        /// the following information based on the CEAF object definition either from with in the
        /// definition document, or from the other CEAF objects both of which can be retrieved from
        /// the server:
        /// 
        /// 1) If any of the definitions has a property that's set as "is_org_id", then the value
        /// in this property is used
        /// 2) If not, and if a property named "orgId" is used within this or any child objects, this 
        /// value is used instead of the one specified in this interface for the same property as a default.
        /// </remarks>
        public Guid OrganizationGuid
        {
            get
            {
                return CurrentObject.OrganizationGuid;
            }
            set
            {
                CurrentObject.OrganizationGuid = value;
            }
        }

        #region Related Objects

        /// <summary>
        /// Adds one or more related objects by associating them with one or more properties. 
        ///             If a property has a previous related object, this will throw an exception.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="relatedObjects"></param>
        public void AddRelatedObjects(string propertyName, ICeafObjectProxy[] relatedObjects)
        {
            // Delegates with isOrdered set to false.
            AddRelatedObjects(propertyName, relatedObjects, false);
        }

        /// <summary>
        /// Adds one or more related objects by associating them all with the specified property.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="relatedObjects"></param>
        /// <param name="isOrdered"></param>
        public void AddRelatedObjects(string propertyName, ICeafObjectProxy[] relatedObjects, bool isOrdered)
        {
            if (relatedObjects == null)
            {
                throw new ArgumentNullException("relatedObjects");
            }

            ICeafObject[] objs = new ICeafObject[relatedObjects.Length];
            for (int i = 0; i < relatedObjects.Length; i++)
            {
                // Touching CurrentObject on each related proxy creates its object if it had none;
                // a null entry in the array throws NullReferenceException.
                objs[i] = relatedObjects[i].CurrentObject;
            }
            CurrentObject.AddRelatedObjects(propertyName, objs, isOrdered);
        }

        /// <summary>
        /// Adds a related object by associating it with the specified property.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="relatedObject"></param>
        public void AddRelatedObject(string propertyName, ICeafObjectProxy relatedObject)
        {
            CurrentObject.AddRelatedObject(propertyName, relatedObject.CurrentObject);
        }

        /// <summary>
        /// Sets a list of related objects without loading their content from the store.
        ///             The related objects are lazy-evaluated. These objects must be already in
        ///             existence before referencing them here.
        /// </summary>
        /// <remarks>
        /// Once the CEAF object is added, the values of these objects' UniqueIds will be stored
        /// within the corresponding CEAF object. There is no need to store these identifiers
        /// within custom property values for this purpose.
        /// </remarks>
        /// <param name="propertyName"></param>
        /// <param name="relatedObjectIds"></param>
        public void SetRelatedObjectIds(string propertyName, Guid[] relatedObjectIds)
        {
            // Unordered variant of the overload below.
            CurrentObject.SetRelatedObjectIds(propertyName, relatedObjectIds, false);
        }

        /// <summary>
        /// Sets a list of related objects without loading their content from the store.
        ///             The related objects are lazy-evaluated. These objects must be already in
        ///             existence before referencing them here.
        /// </summary>
        /// <remarks>
        /// Once the CEAF object is added, the values of these objects' UniqueIds will be stored
        /// within the corresponding CEAF object. There is no need to store these identifiers
        /// within custom property values for this purpose.
        /// </remarks>
        /// <param name="propertyName"></param>
        /// <param name="relatedObjectIds"></param>
        public void SetRelatedObjectIds(string propertyName, Guid[] relatedObjectIds, bool isOrdered)
        {
            CurrentObject.SetRelatedObjectIds(propertyName, relatedObjectIds, isOrdered);
        }

        /// <summary>
        /// Sets a related object without loading its content from the store. The related object
        ///             is lazy-evaluated. This object must be already in
        ///             existence before referencing it here.
        /// </summary>
        /// <remarks>
        /// Once the CEAF object is added, the value of the related object's UniqueIds will be stored
        /// within the corresponding CEAF object. There is no need to store this identifier
        /// within custom property values for this purpose.
        /// </remarks>
        /// <param name="propertyName"></param>
        /// <param name="relatedObjectId"></param>
        public void SetRelatedObjectId(string propertyName, Guid? relatedObjectId)
        {
            CurrentObject.SetRelatedObjectId(propertyName, relatedObjectId);
        }

        /// <summary>
        /// Returns a related object as indicated by this property. This will load the relevant object from 
        ///             the store.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public T GetRelatedObject<T>(string propertyName) where T : ICeafObjectProxy
        {
            return CurrentObject.GetRelatedObject<T>(propertyName);
        }

        /// <summary>
        /// Returns a set of related objects associated with this property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public T[] GetRelatedObjects<T>(string propertyName) where T : ICeafObjectProxy
        {
            return CurrentObject.GetRelatedObjects<T>(propertyName);
        }

        /// <summary>
        /// Returns a related object based on the specified property name.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public ICeafObjectProxy GetRelatedObject(string propertyName)
        {
            ICeafObject obj = CurrentObject.GetRelatedObject(propertyName);
            // The object returned by the wrapped object is not checked; if it is null, the proxy
            // constructor throws ArgumentNullException.
            return new CeafObjectProxy(obj);
        }

        /// <summary>
        /// Returns a set of related objects as indicated by this property. This only
        ///             returns loaded values, so object references that are yet to be resolved
        ///             from the store will not be returned.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public ICeafObjectProxy[] GetRelatedObjects(string propertyName)
        {
            // A null array from the wrapped object means no related objects, as in GetRelatedObjectIds.
            ICeafObject[] objs = CurrentObject.GetRelatedObjects(propertyName);
            if (objs == null)
            {
                return new ICeafObjectProxy[0];
            }
            List<ICeafObjectProxy> list = new List<ICeafObjectProxy>(objs.Length);

            foreach (ICeafObject obj in objs)
            {
                list.Add(new CeafObjectProxy(obj));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns a set of related object Ids as indicated by this property. This only
        ///             returns the UniqueIds of the related objects that are loaded, so object 
        ///             references that are yet to be resolved from the store will not be returned.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public Guid[] GetRelatedObjectIds(string propertyName)
        {
            ICeafObject[] objs = CurrentObject.GetRelatedObjects(propertyName);
            // Null means no related objects, which returns an empty array.
            if (objs != null)
            {
                List<Guid> list = new List<Guid>(objs.Length);

                foreach (ICeafObject obj in objs)
                {
                    list.Add(obj.UniqueId);
                }

                return list.ToArray();
            }

            return new Guid[0];
        }

        /// <summary>
        /// Returns a set of child objects of the specified type. This will load the relevant childs
        ///             from the store.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public T[] GetChildObjects<T>(string objectType) where T : ICeafObjectProxy
        {
            return CurrentObject.GetChildObjects<T>(objectType);
        }

        /// <summary>
        /// Returns a set of child objects of the specified type. This will load the relevant childs
        ///             from the store.
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public ICeafObjectProxy[] GetChildObjects(string objectType)
        {
            // Each child is wrapped in a new proxy that shares the same underlying object rather
            // than a copy.
            ICeafObject[] objs = CurrentObject.GetChildObjects(objectType);
            List<ICeafObjectProxy> list = new List<ICeafObjectProxy>(objs.Length);
            foreach (ICeafObject obj in objs)
            {
                list.Add(new CeafObjectProxy(obj));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Adds a child object to this object.
        /// </summary>
        /// <param name="childObject"></param>
        public void AddChildObject(ICeafObjectProxy childObject)
        {
            CurrentObject.AddChildObject(childObject.CurrentObject);
        }

        /// <summary>
        /// Adds a set of child objects.
        /// </summary>
        /// <param name="childObjects"></param>
        public void AddChildObjects(ICeafObjectProxy[] childObjects)
        {
            // A null array or a null entry throws NullReferenceException; children added before
            // the failing entry remain added.
            foreach (ICeafObjectProxy childObject in childObjects)
            {
                CurrentObject.AddChildObject(childObject.CurrentObject);
            }
        }

        #endregion

        #region ToXml

        /// <summary>
        /// Converts the entire object, as described in this class, as an XML string.
        /// </summary>
        public string ToXml()
        {
            return CurrentObject.ToXml();
        }

        /// <summary>
        /// Converts the entire object, as described in this class, as an XML string.
        /// </summary>
        public string ToXml(CeafSerializationOptions options)
        {
            return CurrentObject.ToXml(options);
        }

        /// <summary>
        /// This proxy is already the object model's own.
        /// </summary>
        public ICeafObjectProxy ToManagedEntity()
        {
            return this;
        }

        /// <summary>
        /// Returns the XML value of this object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // ToString produces the full XML and creates the underlying object if none exists yet.
            return ToXml();
        }

        #endregion

        #endregion

        #region ICustomDataEntity Members

        #region GetCustomProperty

        /// <summary>
        /// Gets a way of storing custom properties with objects.
        ///             Custom data provides us a method of storing augmenting information with
        ///             an object.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public XmlDocument GetCustomProperty(string propertyName)
        {
            return CurrentObject.GetCustomProperty(propertyName);
        }

        /// <summary>
        /// Returns the XML value of the custom property on this object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public virtual T GetCustomProperty<T>(string propertyName) where T : IXmlSerializable, new()
        {
            // Delegates with default reader settings (null).
            return this.GetObject<T>(propertyName, null);
        }

        #endregion

        #region SetProperty

        /// <summary>
        /// Sets a custom property for this object.
        /// This will cause it to use XmlSerialization to serialize it and store it as a string.
        /// The underlying object is assumed to fully define the object being serialized.
        /// </summary>
        /// <param name="propertyName">The property name corresponding to the entry in CEAF object</param>
        /// <param name="value">Serializable property being set</param>
        public void SetProperty(string propertyName, XmlDocument value)
        {
            CurrentObject.SetProperty(propertyName, value);
        }

        #endregion

        #region Pick list API

        /// <summary>
        /// Returns the value of the picklist property value as set by calling one of the SetPickListValue method calls.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string GetPickListValue(string propertyName)
        {
            return CurrentObject.GetPickListValue(propertyName);
        }

        /// <summary>
        /// Associates a value with a pick list property on the CEAF object.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetPickListValue(string propertyName,
            string value)
        {
            CurrentObject.SetPickListValue(propertyName, value);
        }

        #endregion

        #region Bit API

        /// <summary>
        /// Return latest value for the Bit type property
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public bool GetBit(string propertyName)
        {
            // The cast reaches the ICustomDataEntity members of the wrapped object; it throws
            // InvalidCastException if the object does not implement that interface.
            return ((ICustomDataEntity)CurrentObject).GetBit(propertyName);
        }

        /// <summary>
        /// Get a bit array type property.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public bool[] GetBitArray(string propertyName)
        {
            return ((ICustomDataEntity)CurrentObject).GetBitArray(propertyName);
        }

        /// <summary>
        /// Get the most recent version of the DateTime type property.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public DateTime GetDateTime(string propertyName)
        {
            return ((ICustomDataEntity)CurrentObject).GetDateTime(propertyName);
        }

        /// <summary>
        /// Get a DateTime type property as an array.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public DateTime[] GetDateTimeArray(string propertyName)
        {
            return ((ICustomDataEntity)CurrentObject).GetDateTimeArray(propertyName);
        }

        /// <summary>
        /// Get the most recent version of the Decimal type property.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public decimal GetDecimal(string propertyName)
        {
            return ((ICustomDataEntity)CurrentObject).GetDecimal(propertyName);
        }

        /// <summary>
        /// Get a Decimal type property as an array.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public decimal[] GetDecimalArray(string propertyName)
        {
            return ((ICustomDataEntity)CurrentObject).GetDecimalArray(propertyName);
        }

        /// <summary>
        /// Get the most recent version of the Int type property.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public int GetInt32(string propertyName)
        {
            return ((ICustomDataEntity)CurrentObject).GetInt32(propertyName);
        }

        /// <summary>
        /// Get a Int32 type property as an array.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public int[] GetInt32Array(string propertyName)
        {
            return  ((ICustomDataEntity)CurrentObject).GetInt32Array(propertyName);
        }

        /// <summary>
        /// Get the most recent version of an Int64 type property.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public long GetInt64(string propertyName)
        {
            return ((ICustomDataEntity)CurrentObject).GetInt64(propertyName);
        }

        /// <summary>
        /// Get the most recent version of an Int64 type property as an array.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public long[] GetInt64Array(string propertyName)
        {
            return ((ICustomDataEntity)CurrentObject).GetInt64Array(propertyName);
        }

        /// <summary>
        /// Get the most recent version of a serializable type property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public T GetObject<T>(string propertyName, XmlReaderSettings readerSettings) where T : IXmlSerializable, new()
        {
            return ((ICustomDataEntity)CurrentObject).GetObject<T>(propertyName, readerSettings);
        }

        /// <summary>
        /// Get the most recent version of the string type property.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string GetString(string propertyName)
        {
            return ((ICustomDataEntity)CurrentObject).GetString(propertyName);
        }

        /// <summary>
        /// Get a String type property as an array.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string[] GetStringArray(string propertyName)
        {
            return ((ICustomDataEntity)CurrentObject).GetStringArray(propertyName);
        }

        /// <summary>
        /// Set a Decimal type property with an array of values.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, decimal[] value)
        {
            ((ICustomDataEntity)CurrentObject).SetProperty(propertyName, value);
        }

        /// <summary>
        /// Set a property of type Int64 with an array of values.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, long[] value)
        {
            ((ICustomDataEntity)CurrentObject).SetProperty(propertyName, value);
        }

        /// <summary>
        /// Set a property of type int[] (int array).
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, int[] value)
        {
            ((ICustomDataEntity)CurrentObject).SetProperty(propertyName, value);
        }

        /// <summary>
        /// Set a property of type bool[] (bool array).
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, bool[] value)
        {
            ((ICustomDataEntity)CurrentObject).SetProperty(propertyName, value);
        }

        /// <summary>
        /// Set a property of type DateTime[] (DateTime array).
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, DateTime[] value)
        {
            ((ICustomDataEntity)CurrentObject).SetProperty(propertyName, value);
        }

        /// <summary>
        /// Set a property of type String[] (String array).
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, string[] value)
        {
            ((ICustomDataEntity)CurrentObject).SetProperty(propertyName, value);
        }

        /// <summary>
        /// Set a property of a serializable data type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty<T>(string propertyName, T value, XmlWriterSettings writerSettings)
            where T : IXmlSerializable
        {
            ((ICustomDataEntity)CurrentObject).SetProperty<T>(propertyName, value, writerSettings);
        }

        /// <summary>
        /// Set a property of type decimal(123.45f).
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, decimal value)
        {
            ((ICustomDataEntity)CurrentObject).SetProperty(propertyName, value);
        }

        /// <summary>
        /// Set a property of type long(1234).
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, long value)
        {
            ((ICustomDataEntity)CurrentObject).SetProperty(propertyName, value);
        }

        /// <summary>
        /// Set a property of type int(1234).
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, int value)
        {
            // Goes through the nullable overload instead of the ICustomDataEntity cast used by the
            // other setters, so an int and an int? are stored the same way.
            CurrentObject.SetProperty(propertyName, (int?)value);

        }

        /// <summary>
        /// Set a property of type bool.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, bool value)
        {
            ((ICustomDataEntity)CurrentObject).SetProperty(propertyName, value);
        }

        /// <summary>
        /// Set a property of type DateTime.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, DateTime value)
        {
            ((ICustomDataEntity)CurrentObject).SetProperty(propertyName, value);
        }

        /// <summary>
        /// Set a property of type String.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, string value)
        {
            ((ICustomDataEntity)CurrentObject).SetProperty(propertyName, value);
        }

        #endregion

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // A proxy with no object yet reads into a new one; without a type to create it with,
            // the object is created untyped and takes its type from the XML.
            if (_ceafObject == null && _objectType == null)
            {
                _ceafObject = new CeafObject();
            }
            ((IXmlSerializable)CurrentObject).ReadXml(reader);
        }

        public void WriteXml(XmlWriter writer)
        {
            // A proxy whose object was never created writes nothing, not even an empty element.
            if (_ceafObject != null)
            {
                ((IXmlSerializable)CurrentObject).WriteXml(writer);
            }
        }

        #endregion

        #region ICeafObjectProxy Members

        #region Methods
        /// <summary>
        /// Sets and gets the object attributes.
        /// </summary>
        public ObjectAttributes Attributes
        {
            get
            {
                // Combines the three flags of the wrapped object, e.g. pending and static give
                // Pending | Static.
                ObjectAttributes result = ObjectAttributes.None;

                if (CurrentObject.IsPending)
                {
                    result = result | ObjectAttributes.Pending;
                }
                if (CurrentObject.IsPrivate)
                {
                    result = result | ObjectAttributes.Private;
                }
                if (CurrentObject.IsStatic)
                {
                    result = result | ObjectAttributes.Static;
                }

                return result;
            }
            // Only the Pending flag is applied; Private and Static in the value are ignored, and
            // clearing Pending switches it off.
            set
            {
                if ((value & ObjectAttributes.Pending) == ObjectAttributes.Pending)
                {
                    // The flag is written only when it actually changes.
                    if (!CurrentObject.IsPending)
                    {
                        CurrentObject.IsPending = true;
                    }
                }
                else
                {
                    if (CurrentObject.IsPending)
                    {
                        CurrentObject.IsPending = false;
                    }
                }
            }
        }

        /// <summary>
        /// Get a custom serializable value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public T GetCustomDataContract<T>(string propertyName) where T : class
        {
            return CurrentObject.GetCustomDataContract<T>(propertyName);
        }

        /// <summary>
        /// Set a custom serializable value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <param name="customData"></param>
        public void SetCustomDataContract<T>(string propertyName, T customData) where T : class
        {
            CurrentObject.SetCustomDataContract<T>(propertyName, customData);
        }

        /// <summary>
        /// Get a custom <see cref="Nullable{System.Int32}"/>.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns><see cref="Nullable{int}"/>.</returns>
        public int? GetNullableInt32(string propertyName)
        {
            return CurrentObject.GetNullableInt32(propertyName);
        }

        /// <summary>
        /// Sets the custom property to value specified in <see cref="Nullable{int}"/>.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, int? value)
        {
            CurrentObject.SetProperty(propertyName, value);
        }

        #endregion
        #endregion
    }
}
