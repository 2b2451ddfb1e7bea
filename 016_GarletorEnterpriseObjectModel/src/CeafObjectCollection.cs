using System;
using System.Collections.Generic;
using System.Xml;
using Garletor.Enterprise.Api.ObjectModel;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Security.Principal;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// Holds ICeafObject instances keyed by UniqueId, at most one per id. Adding an id that is
    /// already present replaces the stored object. The schema provider returns null with IsAny set,
    /// so XmlSerializer treats the content as any XML.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("CeafObjectCollectionSchema", IsAny=true)]
    internal sealed class CeafObjectCollection: 
        ICeafObjectCollection, ICollection<ICeafObject>, IXmlSerializable, System.Runtime.Serialization.ISerializable
    {
        #region Constructors

        /// <summary>
        /// Creates a new, empty ObjectCollection.
        /// </summary>
        public CeafObjectCollection()
        {
        }

        /// <summary>
        /// The runtime serializer calls this for ISerializable types. It parses the string written
        /// by GetObjectData and always uses Default options, whatever options were used when
        /// writing.
        /// </summary>
        private CeafObjectCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info != null)
            {
                // GetString throws SerializationException if the entry is absent.
                string objectXml = info.GetString(OBJECT_XML_SERIALIZATION_ID);
                if (objectXml != null)
                {
                    using (StringReader stringReader = new StringReader(objectXml))
                    {
                        using (XmlReader xmlReader = XmlReader.Create(stringReader))
                        {
                            this.ReadXml(xmlReader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new ObjectCollection based on the content of the provided enumerator.
        /// </summary>
        /// <param name="objectEnumerator"></param>
        public CeafObjectCollection(System.Collections.Generic.IEnumerator<ICeafObject> objectEnumerator)
        {
            // Each item goes through Add, so a non-empty source sets NewObjects, and for duplicate
            // ids the last one wins.
            if (objectEnumerator == null) throw new ArgumentNullException("objectEnumerator");

            while (objectEnumerator.MoveNext())
            {
                Add(objectEnumerator.Current);
            }
        }

        /// <summary>
        /// Creates a new, empty ObjectCollection.
        /// </summary>
        /// <param name="size">The number of initial spaces in the collection. 
        /// If unknown this can be left out or set to zero.</param>
        public CeafObjectCollection(int size)
        {
            if (size < 0) throw new ArgumentOutOfRangeException("size");
            _objects = new Dictionary<Guid, ICeafObject>(10);
        }

        /// <summary>
        /// Creates a new ObjectCollection based on the Generic Object XML supplied.
        /// </summary>
        /// <param name="objectXml">Generic Object XML.</param>
        public CeafObjectCollection(string objectXml)
            : this(objectXml, Api.ObjectModel.CeafSerializationOptions.Default)
        {
        }

        /// <summary>
        /// Creates a new ObjectCollection based on the Generic Object XML supplied.
        /// </summary>
        /// <param name="objectXml">Generic Object XML.</param>
        /// <param name="options"></param>
        public CeafObjectCollection(string objectXml, Api.ObjectModel.CeafSerializationOptions options)
        {
            // Parsing uses the given options. The constructor that takes only the string uses
            // Default.
            if (objectXml == null) throw new ArgumentNullException("objectXml");

            using (StringReader stringReader = new StringReader(objectXml))
            {
                using (XmlReader xmlReader = XmlReader.Create(stringReader))
                {
                    this.ReadXml(xmlReader, options);
                }
            }
        }

        /// <summary>
        /// Creates a new ObjectCollection based on the Generic Object XML stream supplied.
        /// </summary>
        /// <param name="reader">Generic Object XML reader.</param>
        public CeafObjectCollection(XmlReader reader)
        {
            // Parsing starts at the reader's current node and reads to the end of its input.
            if (reader == null) throw new ArgumentNullException("reader");
            this.ReadXml(reader);
        }

        /// <summary>
        /// Creates a new ObjectCollection based on the Generic Object XML stream supplied.
        /// </summary>
        /// <param name="genericObjectXmlStream">Generic Object XML stream.</param>
        public CeafObjectCollection(Stream genericObjectXmlStream)
        {
            if (genericObjectXmlStream == null) throw new ArgumentNullException("genericObjectXmlStream");

            // The stream is rewound so the whole content is parsed even if the caller already read
            // from it or wrote to it. A stream that cannot seek throws NotSupportedException here.
            // The stream stays open after parsing.
            genericObjectXmlStream.Seek(0, System.IO.SeekOrigin.Begin);
            using (XmlReader xmlReader = XmlReader.Create(genericObjectXmlStream))
            {
                this.ReadXml(xmlReader);
            }
        }

        /// <summary>
        /// Creates a new ObjectCollection based on a Generic Object XML document supplied.
        /// </summary>
        /// <param name="genericObjectXmlDocument">Generic Object XML Xml document.</param>
        public CeafObjectCollection(XmlDocument genericObjectXmlDocument)
        {
            if (genericObjectXmlDocument == null) throw new ArgumentNullException("genericObjectXmlDocument");
            // XmlNodeReader starts before the document node, so the read loop moves onto the
            // content itself.
            this.ReadXml(new XmlNodeReader(genericObjectXmlDocument));
        }

        #endregion

        #region Public Properties

        private bool _newDefinitions;
        /// <summary>
        /// Indicates if the collection contains any
        /// newly created metadata definitions.
        /// </summary>
        /// <value>True if there are new metadata definitions, false otherwise.</value>
        public bool NewDefinitions
        {
            get { return _newDefinitions; }

            private set { _newDefinitions = value; }
        }

        private string _locale;
        /// <summary>
        /// Gets or sets the language locale of the entire collection.
        /// </summary>
        /// <value>Locale value.</value>
        public string Locale
        {
            get { return _locale; }
            set { _locale = value; }
        }

        /// <summary>
        /// Returns the array of <see cref="CeafCollectionInfo"/> attached to the collection.
        /// </summary>
        /// <value>An array of <see cref="CeafCollectionInfo"/> if there are any Info nodes attached to the collection.
        /// An empty array if there are none.</value>
        public ICeafCollectionInfo[] Info
        {
            get
            {
                if (_info == null)
                {
                    _info = new List<ICeafCollectionInfo>(1);
                }
                // This returns a copy, so changing the array does not change the collection. Use
                // AddInfo to add entries.
                return _info.ToArray();
            }
        }
        #endregion

        #region Object Creation & Retrieval Methods

        /// <summary>
        /// Creates an ICeafObject of a type defined by the supplied objectType 
        /// within the ObjectCollection.
        /// </summary>
        /// <param name="objectType">The type of object to create.</param>
        /// <returns>An ICeafObject.</returns>
        public ICeafObject CreateObject(string objectType)
        {
            return CreateObject(objectType, true, true);
        }

        /// <summary>
        /// Creates an ICeafObject of a type defined by the supplied objectType 
        /// within the ObjectCollection.
        /// </summary>
        /// <param name="objectType">The type of object to create.</param>
        /// <param name="addToCollection">Whether to add the object to the collection immediately.</param>
        /// <param name="createUniqueId">Whether to create a unique id automatically.</param>
        /// <returns>An ICeafObject.</returns>
        public ICeafObject CreateObject(string objectType, bool addToCollection, bool createUniqueId)
        {
            // An empty type name is also rejected, with ArgumentNullException.
            if (String.IsNullOrEmpty(objectType)) throw new ArgumentNullException("objectType");

            CeafObject obj = new CeafObject(objectType);
            // Without a new id the object keeps whatever UniqueId CeafObject starts with. If it is
            // added, it is keyed by that id, and objects added with the same id replace one
            // another.
            if (createUniqueId)
            {
                obj.UniqueId = Guid.NewGuid();
            }
            if (addToCollection)
            {
                _add(obj, false);
            }

            return obj;
        }

        /// <summary>
        /// Creates an ICeafMetadataDefinition of a type defined by the supplied CeafObjTypes.OBJDEF.
        /// within the ObjectCollection.
        /// </summary>
        /// <param name="addToCollection">Whether to add the metadata definition to the collection immediately.</param>
        /// <param name="createUniqueId">Whether to create a unique id automatically.</param>
        /// <returns>An ICeafObject.</returns>
        public ICeafMetadataDefinition CreateMetadataDefinition(bool addToCollection, bool createUniqueId)
        {
            CeafMetadataDefinition mdf = new CeafMetadataDefinition();
            if (createUniqueId)
            {
                mdf.UniqueId = Guid.NewGuid();
            }
            if (addToCollection)
            {
                Add(mdf);
            }

            return mdf;
        }

        /// <summary>
        /// Creates a CeafObject wrapped in an AbstractCeafObject of a type defined by the
        /// supplied objectType within the ObjectCollection.
        /// </summary>
        /// <typeparam name="T">The type of the ObjectCollection to create.</typeparam>
        /// <param name="objectType">The type of object to create.</param>
        /// <returns>An <see cref="ICeafObject<T>"/> wrapper.</returns>
        public T CreateObject<T>(string objectType)
            where T : ICeafObjectProxy
        {
            // get empty T from factory with the correct schema
            T tempCeafObject = (T)BelroTec.Configuration.Spring.AssemblySpringContextManager.GetObject<T>(objectType);
            // The object is added to the collection with a fresh id before it is wrapped, so the
            // proxy refers to a stored object.
            tempCeafObject.CurrentObject = CreateObject(objectType, true, true);
            return tempCeafObject;
        }

        /// <summary>
        /// Creates a CeafObject wrapped in an AbstractCeafObject of a type defined by the
        /// supplied objectType within the ObjectCollection.
        /// </summary>
        /// <typeparam name="T">The type of the ObjectCollection to create.</typeparam>
        /// <param name="objectType">The type of object to create.</param>
        /// <param name="organizationId">Unique identifier for the organization to which this object should belong.</param>
        /// <param name="parentId">Unique identifier of the containing object for which this object should be a child.</param>
        /// <returns>An <see cref="ICeafObject<T>"/> wrapper.</returns>
        public T CreateObject<T>(string objectType, Guid organizationId, Guid parentId)
            where T : ICeafObjectProxy
        {
            // Both ids are checked before anything is created, so a rejected call leaves the
            // collection unchanged.
            if (organizationId == Guid.Empty) throw new ArgumentException("organization guid must not be empty.", "organizationId");
            if (parentId == Guid.Empty) throw new ArgumentException("parent guid must not be empty.", "parentId");

            T obj = CreateObject<T>(objectType);

            if (obj != null)
            {
                obj.OrganizationGuid = organizationId;
                obj.ParentGuid = parentId;
            }

            return obj;
        }

        /// <summary>
        /// Creates a CeafObject wrapped in an AbstractCeafObject of a type defined by the
        /// supplied objectType within the ObjectCollection.
        /// </summary>
        /// <typeparam name="T">The type of the ObjectCollection to create.</typeparam>
        /// <param name="objectType">The type of object to create.</param>
        /// <param name="organizationId">Unique identifier for the organization to which this object should belong.</param>
        /// <param name="parentId">Unique identifier of the containing object for which this object should be a child.</param>
        /// <param name="objectId">Unique identifier to assign to the new object.</param>
        /// <returns>An <see cref="ICeafObject<T>"/> wrapper.</returns>
        public T CreateObject<T>(string objectType, Guid organizationId, Guid parentId, Guid objectId)
            where T : ICeafObjectProxy
        {
            if (organizationId == Guid.Empty) throw new ArgumentException("organization guid must not be empty.", "organizationId");
            if (parentId == Guid.Empty) throw new ArgumentException("parent guid must not be empty.", "parentId");
            if (objectId == Guid.Empty) throw new ArgumentException("object guid must not be empty.", "objectId");

            T obj = CreateObject<T>(objectType);

            if (obj != null)
            {
                obj.OrganizationGuid = organizationId;
                obj.ParentGuid = parentId;
                obj.UniqueId = objectId;
            }

            return obj;
        }

        /// <summary>
        /// The dictionary is created on first access, so code that reads _objects directly must
        /// allow for null.
        /// </summary>
        private Dictionary<Guid, ICeafObject> Objects
        {
            get
            {
                if (_objects == null)
                {
                    _objects = new Dictionary<Guid, ICeafObject>(10);
                }
                return _objects;
            }
        }

        bool _newObjects;
        /// <summary>
        /// Indicates if the collection contains any
        /// newly created objects.
        /// </summary>
        /// <value>True if there are new objects, false otherwise.</value>
        public bool NewObjects
        {
            get { return _newObjects; }

            private set { _newObjects = value; }
        }

        /// <summary>
        /// Get an ICeafObject for the specified UniqueId.
        /// </summary>
        /// <param name="objectUniqueId">
        /// The ICeafObject to retrieve.  
        /// </param>
        /// <returns>
        /// The requested ICeafObject.  Null if not found.
        /// </returns>
        public ICeafObject GetObject(Guid objectUniqueId)
        {
            // Guid.Empty returns null without a lookup, whereas Contains(Guid) and Remove(Guid)
            // throw for it.
            if (objectUniqueId != Guid.Empty && Objects.ContainsKey(objectUniqueId))
            {
                return Objects[objectUniqueId];
            }
            return null;
        }

        /// <summary>
        /// Get a wrapped ICeafObject&lt;T&gt; from the collection for the specified UniqueId.
        /// </summary>
        /// <typeparam name="T">The type of object to retrieve.</typeparam>
        /// <param name="objectUniqueId">
        /// The ICeafObject&lt;T&gt; to retrieve. 
        /// </param>
        /// <returns>
        /// A wrapped ICeafObject&lt;T&gt;. Null if the object is 
        /// not found.
        /// </returns>
        public T GetObject<T>(Guid objectUniqueId)
            where T : ICeafObjectProxy
        {
            ICeafObject obj = GetObject(objectUniqueId);

            if (obj != null)
            {
                // The proxy is looked up by the stored object's own type. If the context returns
                // something that is not a T, the cast throws InvalidCastException.
                T objectProxy = (T)BelroTec.Configuration.Spring.AssemblySpringContextManager.GetObject<T>(obj.ObjectType);
                objectProxy.CurrentObject = obj;
                return objectProxy;
            }

            return default(T);
        }

        /// <summary>
        /// Get all ICeafObjectProxy instances of the specified object type.
        /// </summary>
        /// <typeparam name="T">The type of object to retrieve.</typeparam>
        /// <param name="objectType">
        /// The object type to retrieve. 
        /// </param>
        /// <returns>
        /// A collection of objects of the requested ICeafObject instances.  Returns
        /// an empty collection if no objects of the requested
        /// type are found.
        /// </returns>
        public T[] GetObjects<T>(string objectType)
            where T : ICeafObjectProxy
        {
            IEnumerator<T> iter = GetEnumerator<T>(objectType);
            List<T> proxies = new List<T>();

            while (iter.MoveNext())
            {
                proxies.Add(iter.Current);
            }

            return proxies.ToArray();
        }

        /// <summary>
        /// Returns an array of ICeafObjects for the specified object type.
        /// </summary>
        /// <param name="objectType">
        /// The object type to retrieve. 
        /// </param>
        /// <returns>
        /// This method always returns an empty array if nothing matches the requested type.
        /// </returns>
        public ICeafObject[] GetObjects(string objectType)
        {
            IEnumerator<ICeafObject> iter = GetEnumerator(objectType);
            List<ICeafObject> cObjects = new List<ICeafObject>();

            while (iter.MoveNext())
            {
                cObjects.Add(iter.Current);
            }

            return cObjects.ToArray();
        }

        /// <summary>
        /// Returns an array of ICeafObjects that are children of a parent.
        /// </summary>
        /// <param name="parentGuid">
        /// The id of the parent object.
        /// </param>
        /// <param name="childObjectType">
        /// The child object type to retrieve.
        /// </param>
        /// <returns>
        /// This method always returns an empty array if nothing matches the requested parent or type.
        /// </returns>
        public ICeafObject[] GetChildObjects(Guid parentGuid, string childObjectType)
        {
            if (String.IsNullOrEmpty(childObjectType)) throw new ArgumentNullException("childObjectType");

            return FindAllObjects(delegate(ICeafObject obj)
            {
                // The type comparison here is ordinal and case-sensitive. The generic overload
                // matches the type ignoring case through GetEnumerator<T>.
                if (obj.ParentGuid == parentGuid && obj.ObjectType == childObjectType)
                {
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Returns an array of ICeafObjectProxy instances that are children of a parent.
        /// </summary>
        /// <param name="parentGuid">
        /// The id of the parent object.
        /// </param>
        /// <param name="childObjectType">
        /// The child object type to retrieve.
        /// </param>
        /// <returns>
        /// This method always returns an empty array if nothing matches the requested parent or type.
        /// </returns>
        public T[] GetChildObjects<T>(Guid parentGuid, string childObjectType)
            where T : ICeafObjectProxy
        {
            if (String.IsNullOrEmpty(childObjectType)) throw new ArgumentNullException("childObjectType");

            return FindAll<T>(childObjectType, delegate(T obj) {
                                                       if (obj.ParentGuid == parentGuid)
                                                       {
                                                           return true;
                                                       }
                                                       return false;
                                                   });
        }

        public ICeafMetadataDefinition GetMetadataDefinition(Guid objectId)
        {
            return GetObject(objectId) as ICeafMetadataDefinition;
        }

        /// <summary>
        /// Get the Unique Identifiers for all objects of the specified type.
        /// </summary>
        /// <param name="objectType">
        /// The object type to retrieve. 
        /// </param>
        /// <returns>
        /// A collection of GUIDs for matching objects.  Returns
        /// an empty collection if no objects of the requested
        /// type are found.
        /// </returns>
        public Guid[] GetObjectUniqueIdentifiers(string objectType)
        {
            if (String.IsNullOrEmpty(objectType)) throw new ArgumentNullException("objectType");

            List<Guid> identifiers = new List<Guid>();
            IEnumerator<ICeafObject> objects = GetEnumerator();
            while (objects.MoveNext())
            {
                // The type match ignores case.
                if (objectType.Equals(objects.Current.ObjectType, StringComparison.OrdinalIgnoreCase))
                {
                    identifiers.Add(objects.Current.UniqueId);
                }
            }
            return identifiers.ToArray();
        }

        #endregion

        #region ICeafObjectCollection Methods

        /// <summary>
        /// Adds a <see cref="ICeafCollectionInfo"/> object to the collection.
        /// </summary>
        /// <param name="info">The <see cref="ICeafCollectionInfo"/> object to insert into the collection.</param>
        public void AddInfo(ICeafCollectionInfo info)
        {
            if (info == null) throw new ArgumentNullException("info");

            if (_info == null)
            {
                _info = new List<ICeafCollectionInfo>(1);
            }
            _info.Add(info);
        }

        /// <summary>
        /// Adds the CeafObject embedded in an AbstractCeafObject to the ObjectCollection.
        /// If an object of the same uniqueId already exists, the new object will replace it.
        /// </summary>
        /// <param name="item"></param>
        public void Add(ICeafObjectProxy item)
        {
            Add(item.CurrentObject, false);
        }

        /// <summary>
        /// Adds the CeafObject embedded in an AbstractCeafObject to the ObjectCollection.
        /// </summary>
        /// <param name="item"></param>
        public void Add(ICeafObjectProxy item, bool withRelatedObjects)
        {
            Add(item.CurrentObject, withRelatedObjects);
        }

        /// <summary>
        /// Adds the CeafObject to the ObjectCollection.
        /// </summary>
        /// <param name="item"></param>
        public void Add(ICeafObject item)
        {
            Add(item, false);
        }

        /// <summary>
        /// Adds the CeafObject to the ObjectCollection.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="withRelatedObjects"></param>
        public void Add(ICeafObject item, bool withRelatedObjects)
        {
            if (withRelatedObjects)
            {
                // Related objects are added before the item itself, each keyed by its own id. They
                // are added one at a time, without their own related objects.
                foreach (var relatedObject in item.GetRelatedObjects())
                    _add(relatedObject, false);                    
            }
            _add(item, false);
        }

        void _add(ICeafObject item, bool serializing)
        {
            if (item == null) throw new ArgumentNullException("item");

            // Container is set even when the id is already present, so a replacing object belongs
            // to this collection too. Replacing never sets NewObjects.
            item.Container = this;
            bool haveObject = Objects.ContainsKey(item.UniqueId);

            if (haveObject)
            {
                // Replace the value in place to preserve ordering.
                Objects[item.UniqueId] = item;
            }
            else
            {
                Objects.Add(item.UniqueId, item);

                // Only flag as new objects outside of serializing.
                if (!serializing && !NewObjects)
                {
                    NewObjects = true;
                }
            }
        }

        /// <summary>
        /// Empties the ObjectCollection.
        /// </summary>
        public void Clear()
        {
            // Only the objects are dropped. Info entries, Locale and the NewObjects flag keep
            // their values.
            Objects.Clear();
        }

        /// <summary>
        /// Returns true if the ICeafObject is found in the collection.
        /// </summary>
        /// <param name="item">The CeafObject to find.</param>
        /// <returns>True if a valid CeafObject was found.</returns>
        public bool Contains(ICeafObject item)
        {
            if (item == null) throw new ArgumentNullException("item");

            return Objects.ContainsKey(item.UniqueId);
        }

        /// <summary>
        /// Returns true if the ICeafObjectProxy is found in the collection.
        /// </summary>
        /// <param name="item">The CeafObject to find.</param>
        /// <returns>True if a valid CeafObject was found.</returns>
        public bool Contains(ICeafObjectProxy item)
        {
            if (item == null) throw new ArgumentNullException("item");
            return Objects.ContainsKey(item.UniqueId);
        }

        /// <summary>
        /// Returns true if the ICeafObjectProxy is found in the collection.
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns>True if a valid CeafObject was found.</returns>
        public bool Contains(Guid objectId)
        {
            Guid empty = Guid.Empty;

            if (empty.Equals(objectId))
                throw new ArgumentNullException("objectId");

            return Objects.ContainsKey(objectId);
        }

        /// <summary>
        /// Copies the objects of the ObjectCollection to the supplied array.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(ICeafObject[] array, int arrayIndex)
        {
            // This throws when array is null, when arrayIndex is negative, or when the space from
            // arrayIndex to the end is shorter than Count.
            Objects.Values.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// The number of objects in the ObjectCollection.
        /// </summary>
        public int Count
        {
            get { return Objects.Count; }
        }

        /// <summary>
        /// Whether the ObjectCollection is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
        }

        private bool _isReadOnly = false;

        /// <summary>
        /// Removes an Object from the ObjectCollection based on a uniqueId.
        /// </summary>
        /// <param name="uniqueId">Identifier of object to remove.</param>
        /// <returns>True if an object was removed.</returns>
        public bool Remove(Guid uniqueId)
        {
            if (uniqueId == Guid.Empty) throw new InvalidOperationException("Cannot remove objects without a uniqueId.");

            return Objects.ContainsKey(uniqueId) && Objects.Remove(uniqueId);
        }

        /// <summary>
        /// Removes an Object from the ObjectCollection.
        /// </summary>
        /// <param name="item">Object to remove.</param>
        /// <returns>True if an object was removed.</returns>
        public bool Remove(ICeafObject item)
        {
            if (item == null) throw new ArgumentNullException("item");

            return Remove(item.UniqueId);
        }

        /// <summary>
        /// Removes an Object from the ObjectCollection.
        /// </summary>
        /// <param name="item">Object to remove.</param>
        /// <returns>True if an object was removed.</returns>
        public bool Remove(ICeafObjectProxy item)
        {
            if (item == null) throw new ArgumentNullException("item");

            return Remove(item.UniqueId);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Reserved.
        /// </summary>
        /// <returns>Nothing.</returns>
        public XmlSchema GetSchema()
        {
            // reserved for future use
            return null;
        }

        /// <summary>
        /// Populates the ObjectCollection from a Generic Object XML reader.
        /// </summary>
        /// <param name="reader">Stream to read from.</param>
        public void ReadXml(XmlReader reader)
        {
            ReadXml(reader, Api.ObjectModel.CeafSerializationOptions.Default);
        }

        /// <summary>
        /// Populates the ObjectCollection from a Generic Object XML reader.
        /// </summary>
        /// <param name="reader">Stream to read from.</param>
        /// <param name="options">Serialization options.</param>
        public void ReadXml(XmlReader reader, Api.ObjectModel.CeafSerializationOptions options)
        {
            if (reader == null) throw new ArgumentNullException("reader");

            // The loop looks at the node the reader is already on before it calls Read. A reader
            // already placed on an element therefore has that element handled, and a fresh reader
            // starting at None just moves forward. Objects already in the collection are kept, and
            // a parsed object with an id that is already present replaces the stored one.
            do
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Elements count only in this namespace. The same names in any other
                        // namespace are passed over.
                        if (reader.IsStartElement("Object", "http://schemas.garletor.com/2008/CeafData"))
                        {
                            ICeafObject obj = null;
                            string objectType = reader.GetAttribute("objType");

                            // This "mdf" match is case-sensitive, unlike the OrdinalIgnoreCase
                            // type matching used by the enumerators.
                            if (objectType.Equals("mdf"))
                            {
                                obj = CreateMetadataDefinition(false, false);
                            }
                            else
                            {
                                obj = CreateObject(objectType, false, false);
                            }

                            // ReadSubtree gives the object only its own element. When that reader
                            // is done, the outer reader sits on the object's end tag, so Object
                            // elements nested inside it are read by that object and are never
                            // added here as separate entries.
                            obj.ReadXml(reader.ReadSubtree(), options);
                            // Passing true keeps loaded objects from setting NewObjects, so only
                            // objects that callers create or add count as new.
                            _add(obj, true);
                        }
                        else if (reader.IsStartElement("Data", "http://schemas.garletor.com/2008/CeafData"))
                        {
                            // Data is not consumed, so the loop carries on into its children. A
                            // missing locale attribute sets Locale to null, which matches WriteXml
                            // leaving the attribute out when Locale is null.
                            Locale = reader.GetAttribute("locale");
                        }
                        else if (reader.IsStartElement("Info", "http://schemas.garletor.com/2008/CeafData"))
                        {
                            if (_info == null)
                            {
                                _info = new List<ICeafCollectionInfo>();
                            }
                            _info.Add(CeafCollectionInfo.Create(reader.ReadSubtree()));
                        }
                        break;
                    case XmlNodeType.EndElement:
                        break;
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Writes the ObjectCollection to the supplied XmlWriter in Generic Object XML.
        /// </summary>
        /// <param name="writer">XmlWriter to write to.</param>
        public void WriteXml(XmlWriter writer)
        {
            this._writeGenericObjectXml(writer, Api.ObjectModel.CeafSerializationOptions.Default);
        }

        /// <summary>
        /// Writes the ObjectCollection to the supplied XmlWriter in Generic Object XML.
        /// </summary>
        /// <param name="writer">XmlWriter to write to.</param>
        /// <param name="options">Serialization options.</param>
        public void WriteXml(XmlWriter writer, Api.ObjectModel.CeafSerializationOptions options)
        {
            this._writeGenericObjectXml(writer, options);
        }

        /// <summary>
        /// Adds a schema for the CeafObjectCollection type to the XML schema set and
        /// returns the name of the type which should be used in the xsi:type attribute.
        /// </summary>
        /// <param name="xs">XML schema set.</param>
        /// <returns>Name of the type.</returns>
        public static XmlQualifiedName CeafObjectCollectionSchema(XmlSchemaSet xs)
        {
            // For the time being, this method should not do anything. 
            // We may need to return something in the future.
            return null;
        }

        private void _writeGenericObjectXml(XmlWriter writer, Api.ObjectModel.CeafSerializationOptions options)
        {
            if (writer == null) throw new ArgumentNullException("writer");

            Stopwatch timer = null;

            // The stopwatch exists only when debug logging is on, so timing costs nothing
            // otherwise.
            if (_log.IsDebugEnabled)
            {
                timer = new Stopwatch();
                timer.Start();
            }

            // Data Node.
            writer.WriteStartElement("Data", "http://schemas.garletor.com/2008/CeafData");

            // Populate document Info node.
            if (_locale != null)
            {
                // The attribute must come before any child element, since XmlWriter accepts
                // attributes only while the start tag is still open.
                writer.WriteAttributeString("locale", Locale);
            }

            if (_info != null)
            {
                foreach (ICeafCollectionInfo info in _info)
                {
                    ((IXmlSerializable)info).WriteXml(writer);
                }
            }

            // Populate the actual object.
            this._writeObjectXml(writer, options);

            writer.WriteEndElement();

            if (_log.IsDebugEnabled)
            {
                timer.Stop();
                // The message reads CeafObjectCollection:WriteXml#12# followed by the current
                // principal's name when writing took 12 ms.
                _log.DebugFormat("CeafObjectCollection:WriteXml" + "#{0}#{1}", 
                                 timer.ElapsedMilliseconds, 
                                 Thread.CurrentPrincipal.Identity.Name);
            }
        }

        private void _writeObjectXml(XmlWriter writer, Garletor.Enterprise.Api.ObjectModel.CeafSerializationOptions options)
        {
            if (writer == null) throw new ArgumentNullException("writer");

            // Reading the field rather than Objects avoids creating an empty dictionary just to
            // write nothing. The caller still writes the Data element.
            if (_objects == null) return;

            IEnumerator<ICeafObject> objectsEnum = GetEnumerator();
            while (objectsEnum.MoveNext())
            {
                // An object is written when ChangedItemsOnly is not set, or when it reports
                // PropertiesModified or IsModified. With that flag set and three objects of which
                // one was edited, only one Object element is written.
                if ((options & Api.ObjectModel.CeafSerializationOptions.ChangedItemsOnly) !=
                    Api.ObjectModel.CeafSerializationOptions.ChangedItemsOnly 
                        || objectsEnum.Current.PropertiesModified 
                        || objectsEnum.Current.IsModified)
                {
                    objectsEnum.Current.WriteXml(writer, options);
                }
            }
        }
        #endregion

        #region Debugging Methods

        /// <summary>
        /// Uses ToXml() method to return the string.
        /// </summary>
        /// <returns>XML string.</returns>
        public override string ToString()
        {
            return ToXml();
        }

        /// <summary>
        /// Uses internal serialization methods to return an XML string.
        /// </summary>
        /// <returns>XML string.</returns>
        public string ToXml()
        {
            return ToXml(Garletor.Enterprise.Api.ObjectModel.CeafSerializationOptions.Default);
        }

        /// <summary>
        /// Uses internal serialization methods to return an XML string.
        /// </summary>
        /// <param name="options">Serialization options.</param>
        /// <returns>XML string.</returns>
        public string ToXml(Garletor.Enterprise.Api.ObjectModel.CeafSerializationOptions options)
        {
            StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
            var settings = new System.Xml.XmlWriterSettings();
            settings.Indent = false;
            using (XmlWriter writer = XmlWriter.Create(stringWriter, settings))
            {
                this.WriteXml(writer, options);
            }
            // The string is read only after the using block, because disposing the writer flushes
            // any buffered output into stringWriter.
            return stringWriter.ToString();
        }

        #endregion

        #region IEnumerables

        /// <summary>
        /// This enumerates the dictionary values directly. Adding or removing objects while any
        /// enumerator or predicate in this class is running makes the next MoveNext throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<ICeafObject> GetEnumerator()
        {
            return Objects.Values.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator forwards to the generic one so both walk the same values.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((CeafObjectCollection)this).GetEnumerator();
        }

        /// <summary>
        /// Enumerates over ICeafObjectProxy instances in the ObjectCollection with the specified objectType.
        /// </summary>
        /// <param name="objectType">Object type to enumerate over.</param>
        /// <returns>ICeafObjectProxy of the requested type.</returns>
        public IEnumerator<T> GetEnumerator<T>(string objectType)
            where T : ICeafObjectProxy
        {
            // Because this is an iterator, the check runs on the first MoveNext, not when the
            // method is called.
            if (String.IsNullOrEmpty(objectType)) throw new ArgumentNullException("objectType");

            foreach (ICeafObject obj in Objects.Values)
            {
                if (objectType.Equals(obj.ObjectType, StringComparison.OrdinalIgnoreCase))
                {
                    // The proxy is looked up by the objectType argument as the caller spelled it,
                    // not by the stored object's spelling, since matching ignores case.
                    T objWrapper = (T)BelroTec.Configuration.Spring.AssemblySpringContextManager.GetObject<T>(objectType);
                    objWrapper.CurrentObject = obj;
                    yield return objWrapper;
                }
            }
        }

        /// <summary>
        /// Enumerates over objects in the collection matching the supplied LINQ expression.
        /// </summary>
        /// <param name="objectType">Object type to enumerate over.</param>
        /// <param name="match">LINQ enumeration instructions.</param>
        /// <returns>Enumerator of CeafObjectProxy instances.</returns>
        public IEnumerator<T> GetEnumerator<T>(string objectType, Predicate<T> match)
            where T : ICeafObjectProxy
        {
            if (match == null) throw new ArgumentNullException("match");

            IEnumerator<T> iter = GetEnumerator<T>(objectType);
            while (iter.MoveNext())
            {
                T obj = iter.Current;
                if (match(obj))
                {
                    yield return obj;
                }
            }
        }

        /// <summary>
        /// Enumerates over CeafObject instances in the ObjectCollection with the specified objectType.
        /// </summary>
        /// <param name="objectType">Object type to enumerate over.</param>
        /// <returns>CeafObject of the requested type.</returns>
        public IEnumerator<ICeafObject> GetEnumerator(string objectType)
        {
            if (objectType == null) throw new ArgumentNullException("objectType");

            IEnumerator<ICeafObject> iter = Objects.Values.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.ObjectType.Equals(objectType, StringComparison.OrdinalIgnoreCase))
                {
                    yield return iter.Current;
                }
            }
        }

        /// <summary>
        /// Enumerates over objects of a specific type stored in the ObjectCollection.
        /// </summary>
        /// <param name="objectType">Type to match.</param>
        /// <returns>An enumeration of ICeafObject instances.</returns>
        public IEnumerator<ICeafObject> GetEnumerator(System.Type objectType)
        {
            if (objectType == null) throw new ArgumentNullException("objectType");

            IEnumerator<ICeafObject> iter = Objects.Values.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.GetType() == objectType)
                {
                    yield return iter.Current;
                }
            }
        }

        /// <summary>
        /// Enumerates over CeafObjects in the ObjectCollection with the specified parentId.
        /// </summary>
        /// <param name="parentId">Parent id to enumerate over.</param>
        /// <returns>CeafObjects of the requested type.</returns>
        public IEnumerator<ICeafObject> GetEnumerator(Guid parentId)
        {
            // This method is not an iterator, so the empty-id check throws at call time. The
            // filtering itself runs lazily in the predicate overload.
            if (parentId == Guid.Empty) throw new InvalidOperationException("Parent GUID cannot be empty.");

            return GetEnumerator(delegate(ICeafObject target)
            {
                return (target.ParentGuid == parentId);
            });
        }

        /// <summary>
        /// Enumerates over objects in the collection matching the supplied LINQ expression.
        /// </summary>
        /// <param name="match">LINQ enumeration instructions.</param>
        /// <returns>Enumerator of CeafObject instances.</returns>
        public IEnumerator<ICeafObject> GetEnumerator(Predicate<ICeafObject> match)
        {
            if (match == null) throw new ArgumentNullException("match");

            IEnumerator<ICeafObject> iter = GetEnumerator();
            while (iter.MoveNext())
            {
                if (match(iter.Current))
                {
                    yield return iter.Current;
                }
            }
        }
        #endregion

        /// <summary>
        /// Checks that all objects of the specified type have the same organization guid.
        /// </summary>
        /// <typeparam name="T">The object proxy type in question.</typeparam>
        /// <param name="objectType">The object type. See <see cref="CeafObjectTypes"/> for examples.</param>
        /// <returns></returns>
        public bool IsOrganizationConsistent<T>(string objectType)
            where T: class, ICeafObjectProxy
        {
            // If no Organization is supplied with a top level object, we have to infer it from the model.
            // For now, we'll just have to check that any top-levels of the same type have the same Organization.
            IEnumerator<T> iter = GetEnumerator<T>(objectType);
            // Each object is compared with the one before it, which is enough because all earlier
            // ones already matched. Organization ids A, A, B return false at the third object, and
            // a type with no objects returns true.
            T temp = default(T);
            while (iter.MoveNext())
            {
                T eachTop = iter.Current;
                // An empty organization throws only if no mismatch was found before it, so the
                // order of enumeration decides which outcome the caller sees.
                if (eachTop.OrganizationGuid.Equals(Guid.Empty))
                {
                    throw new InvalidOperationException("ICeafObject<T> with no Organization detected.");
                }
                if (temp != null && !temp.OrganizationGuid.Equals(eachTop.OrganizationGuid))
                {
                    return false;
                }
                temp = iter.Current;
            }
            return true;
        }

        /// <summary>
        /// Serialize the Object Collection to a MemoryStream.
        /// </summary>
        /// <returns>A MemoryStream instance with the serialized Object Collection data.</returns>
        public MemoryStream ToMemoryStream()
        {
            return ToMemoryStream(Garletor.Enterprise.Api.ObjectModel.CeafSerializationOptions.Default);
        }

        /// <summary>
        /// Serialize the Object Collection to a MemoryStream.
        /// </summary>
        /// <param name="options">Serialization options.</param>
        /// <returns>A MemoryStream instance with the serialized Object Collection data.</returns>
        public MemoryStream ToMemoryStream(Garletor.Enterprise.Api.ObjectModel.CeafSerializationOptions options)
        {
            var ms = new MemoryStream();
            var settings = new System.Xml.XmlWriterSettings();
            settings.Indent = false;
            using (XmlWriter writer = XmlWriter.Create(ms, settings))
            {
                this.WriteXml(writer, options);
            }
            // Disposing the writer flushed it but left the stream open. Rewinding lets the caller
            // read from the start, and the caller owns and disposes the stream.
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            return ms;
        }

        #region Serializable Implementation

        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, 
                                  System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            Garletor.Enterprise.Api.ObjectModel.CeafSerializationOptions options =
                Api.ObjectModel.CeafSerializationOptions.Default;

            // The context supplies options only when it holds a CeafSerializationOptions value.
            // Anything else falls back to Default.
            if (context.Context != null && context.Context is Garletor.Enterprise.Api.ObjectModel.CeafSerializationOptions)
            {
                options = (Garletor.Enterprise.Api.ObjectModel.CeafSerializationOptions)context.Context;
            }

            // The whole collection is stored as one XML string under a single key. If it was
            // written with ChangedItemsOnly, the copy rebuilt by the serialization constructor
            // holds only the changed objects.
            info.AddValue(OBJECT_XML_SERIALIZATION_ID, ToXml(options));
        }

        #endregion

        #region List Simulation
        /// <summary>
        /// Searches the collection for the first object that matches the LINQ criteria supplied.
        /// The search is limited to objects of the specified type.
        /// </summary>
        /// <param name="objectType">The type of objects to search.</param>
        /// <param name="match">LINQ criteria.</param>
        /// <returns>The first matching object.</returns>
        public T Find<T>(string objectType, Predicate<T> match)
            where T : ICeafObjectProxy
        {
            if (match == null) throw new ArgumentNullException("match");

            IEnumerator<T> iter = GetEnumerator<T>(objectType);
            while (iter.MoveNext())
            {
                T obj = iter.Current;
                // This returns the first match in enumeration order, or default(T), which is null
                // for reference-type proxies, when nothing matches.
                if (match(obj))
                {
                    return obj;
                }
            }
            return default(T);
        }

        public ICeafObject FindObject(Predicate<ICeafObject> match)
        {
            if (match == null) throw new ArgumentNullException("match");

            IEnumerator<ICeafObject> iter = GetEnumerator();
            while (iter.MoveNext())
            {
                if (match(iter.Current))
                {
                    return iter.Current;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the collection for all objects that match the LINQ criteria supplied. 
        /// The search is limited to objects of the specified type.
        /// </summary>
        /// <param name="objectType">The type of objects to search.</param>
        /// <param name="match">LINQ criteria.</param>
        /// <returns>An array of matching objects.</returns>
        public T[] FindAll<T>(string objectType, Predicate<T> match)
            where T : ICeafObjectProxy
        {
            if (match == null) throw new ArgumentNullException("match");

            IEnumerator<T> iter = GetEnumerator<T>(objectType);
            List<T> objects = new List<T>();
            while (iter.MoveNext())
            {
                T obj = iter.Current;
                if (match(obj))
                {
                    objects.Add(obj);
                }
            }
            // Matches keep enumeration order. With no match the result is an empty array, not
            // null.
            return objects.ToArray();
        }

        public ICeafObject[] FindAllObjects(Predicate<ICeafObject> match)
        {
            if (match == null) throw new ArgumentNullException("match");

            IEnumerator<ICeafObject> iter = GetEnumerator();
            List<ICeafObject> objects = new List<ICeafObject>();
            while (iter.MoveNext())
            {
                if (match(iter.Current))
                {
                    objects.Add(iter.Current);
                }
            }
            return objects.ToArray();
        }
        #endregion

        #region Members
        private const string OBJECT_XML_SERIALIZATION_ID = "CEAFDATA";
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(CeafObjectCollection));
        private Dictionary<Guid, ICeafObject> _objects;
        private List<ICeafCollectionInfo> _info;

        #endregion
    }
}
