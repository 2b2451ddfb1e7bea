using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BelroTec.Api.Data;
using BelroTec.Security;
using BelroTec.Utilities;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.ObjectModel.Types;

namespace Garletor.Enterprise.ObjectModel
{
    internal class CeafObject : ICeafObject, ICustomDataEntity, IXmlSerializable
    {
        #region Fields

        private static log4net.ILog _log = log4net.LogManager.GetLogger(typeof(CeafObject));

        private const string CeafDataNamespace = "http://schemas.garletor.com/2008/CeafData";
        
        /// <summary>
        /// Resource Token that contains identity information for the object.
        /// </summary>
        private GarletorResourceToken _garletorResourceToken = null;
        private ICeafObjectCollection _container = null;
        private bool _isPrivate = false;
        private bool _isStatic = false;
        private bool _isPending = false;

        private readonly CeafPropertySetManager _propertySetManager = 
            new CeafPropertySetManager();

        private bool _isModified = false;
        #endregion

        #region Events
        /// <summary>
        /// Occurs when the system needs to report that a property requested
        /// was not found in the contents of the properties hosted by an object
        /// of this class.
        /// </summary>
        /// <remarks>This event will be raised primarily by the property
        /// getter methods.</remarks>
        public event EventHandler<CeafMissingPropertyEventArgs> MissingProperty;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafObject"/> class.
        /// </summary>
        /// <remarks>The object type of the instantiated object will be Guid.Empty.
        /// It is important to set the object type to a more specific value if
        /// the object will be persisted in a database or other non-memory storage mechansim.</remarks>
        public CeafObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafObject"/> class.
        /// </summary>
        /// <param name="objectType">The <see cref="GUID"/> that identifies
        /// the schema of this object.</param>
        public CeafObject(string objectType)
        {
            // An empty string is rejected with the same ArgumentNullException as a null one.
            if (string.IsNullOrEmpty(objectType))
            {
                throw new ArgumentNullException("objectType");
            }
            this.ObjectType = objectType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CeafObject"/> class.
        /// </summary>
        /// <param name="objectType">The <see cref="GUID"/> that identifies
        /// the schema of this object.</param>
        /// <param name="objectId">The <see cref="GUID"/> that identifies
        /// the unique identity of this object.</param>
        public CeafObject(string objectType, Guid objectId)
            : this(objectType)
        {
            // Guid.Empty is refused here, so an object built with this constructor always has a
            // real unique id.
            if (objectId.Equals(Guid.Empty))
            {
                throw new ArgumentOutOfRangeException("objectId");
            }
            this.UniqueId = objectId;
        }

        #endregion

        #region Little helpers

        /// <summary>
        /// Call this before any container use, so that a missing container shows up as
        /// InvalidOperationException rather than NullReferenceException.
        /// </summary>
        private void _assertContainerContext()
        {
            if (this.Container == null)
            {
                throw new InvalidOperationException(
                    "This object does not belong to an ICeafObjectCollection container.");
            }
        }
        #endregion

        #region ICeafObject Members

        /// <summary>
        /// Gets or sets the <see cref="ICeafObject"/> object's attributes.
        /// </summary>
        /// <value>Object's attributes.</value>
        /// <remarks>
        /// By default, an instance of this class will have an Attributes 
        /// value equal to <see cref="ObjectAttributes.None"/>. When an object 
        /// is persisted in a SQL database one or more bits will be updated if 
        /// any conditions about the object are true such as if it has pending 
        /// changes or if it is static or if it is private.
        /// </remarks>
        public ObjectAttributes Attributes
        {
            get
            {
                // The bits are built from the three flags each time they are read. For example,
                // with pending and static set and private clear, the result is Pending | Static.
                ObjectAttributes attr = ObjectAttributes.None;
                if (this.IsPending)
                {
                    attr = attr | ObjectAttributes.Pending;
                }
                if (this.IsPrivate)
                {
                    attr = attr | ObjectAttributes.Private;
                }
                if (this.IsStatic)
                {
                    attr = attr | ObjectAttributes.Static;
                }
                return attr;
            }
            set
            {
                // Only the Pending bit is applied when this property is set. Private and Static in
                // the value are ignored, so setting Attributes to what the getter returned does
                // not clear or set those two flags.
                if ((value & ObjectAttributes.Pending) == ObjectAttributes.Pending)
                {
                    if (!this.IsPending)
                        this.IsPending = true;
                }                                                          
                else if (this.IsPending) 
                    this.IsPending = false;
            }
        }
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        /// <param name="id">Id from data source.</param>
        /// <param name="uniqueId">Unique identifier.</param>
        /// <param name="parentId">Parent object's Id.</param>
        /// <param name="organizationId">Organization Id.</param>
        /// <param name="isPrivate">
        /// When using nullable types, null value means no modification is to be made to current state 
        /// and if a default value is passed, it will be honored.
        /// </param>
        /// <param name="isStatic">
        /// When using nullable types, null value means no modification is to be made to current state 
        /// and if a default value is passed, it will be honored.
        /// </param>
        /// <param name="isPending">
        /// When using nullable types, null value means no modification is to be made to current state 
        /// and if a default value is passed, it will be honored.
        /// </param>
        public void Initialize(int id, Guid uniqueId, int parentId, 
            int organizationId, bool? isPrivate, bool? isStatic, bool? isPending)
        {
            // The order matters: UniqueId is set after Id, and its setter may re-key the object in
            // its container. With no container the id is stored directly.
            this.Id = id;
            this.UniqueId = uniqueId;
            ParentId = parentId;
            OrganizationId = organizationId;
            // A null flag leaves the current state untouched, and a false value is applied as
            // given. IsPrivate and IsPending mark the object modified when they change; IsStatic
            // does not.
            if (isPrivate.HasValue)
                IsPrivate = isPrivate.Value;
            if (isStatic.HasValue)
                IsStatic = isStatic.Value;
            if (isPending.HasValue)
                IsPending = isPending.Value;
        }

        /// <summary>
        /// Initializes the instance.
        /// </summary>
        /// <param name="id">Id from data source.</param>
        /// <param name="uniqueId">Unique identifier.</param>
        /// <param name="parentId">Parent object's Id.</param>
        /// <param name="organizationId">Organization Id.</param>
        /// <param name="isPrivate">
        /// When using nullable types, null value means no modification is to be made to current state 
        /// and if a default value is passed, it will be honored.
        /// </param>
        /// <param name="isStatic">
        /// When using nullable types, null value means no modification is to be made to current state 
        /// and if a default value is passed, it will be honored.
        /// </param>
        /// <param name="isPending">
        /// When using nullable types, null value means no modification is to be made to current state 
        /// and if a default value is passed, it will be honored.
        /// </param>
        /// <param name="parentGuid">Passed if parent is persisted.</param>
        /// <param name="organizationGuid">Passed if parent is persisted.</param>
        public void Initialize(
            int id, Guid uniqueId, int parentId,
            int organizationId, Guid parentGuid,
            Guid organizationGuid, bool? isPrivate,
            bool? isStatic, bool? isPending)
        {
            this.Id = id;
            this.UniqueId = uniqueId;
            ParentId = parentId;
            OrganizationId = organizationId;
            // The parent and organisation guids are assigned even when they equal Guid.Empty. In
            // that case ParentGuid and OrganizationGuid still read back as empty, but the token
            // holds a value rather than none.
            ParentGuid = parentGuid;
            OrganizationGuid = organizationGuid;
            if (isPrivate.HasValue)
                IsPrivate = isPrivate.Value;
            if (isStatic.HasValue)
                IsStatic = isStatic.Value;
            if (isPending.HasValue)
                IsPending = isPending.Value;
        }
        /// <summary>
        /// An <see cref="ICeafObjectCollection"/> this instance belongs to.
        /// </summary>
        /// <value>This property is read / write.</value>
        public ICeafObjectCollection Container
        {
            get { return _container; }
            set { _container = value; }
        }

        /// <summary>
        /// Gets the garletor resource token.
        /// </summary>
        /// <value>The garletor resource token.</value>
        public IGarletorResourceToken GarletorResourceToken
        {
            get
            {
                // The token is created the first time it is read, so ObjectType, Id and the other
                // identity members never see a null token.
                if (_garletorResourceToken == null)
                {
                    _garletorResourceToken = new GarletorResourceToken();
                }
                return _garletorResourceToken;
            }
            private set
            {
                // The given token is passed to a new GarletorResourceToken instead of being stored
                // directly.
                _garletorResourceToken = new GarletorResourceToken(value);
            }
        }

        /// <summary>
        /// Adds a child object.
        /// </summary>
        /// <param name="childObject">Child object.</param>
        /// <remarks>Requires that the current object belongs to
        /// an <see cref="ICeafObjectCollection"/> container.</remarks>
        /// <exception cref="InvalidCastException">Attempting to
        /// mix different hierarchical element types in the same
        /// container.</exception>
        public void AddChildObject(ICeafObject childObject)
        {
            #region Ensure relationships are set
            if (childObject == null)
            {
                throw new ArgumentNullException("childObject");
            }

            // An empty parent or organisation guid on the child is filled in from this object
            // first. Those assignments stay on the child even if a later check, such as the
            // container check, throws.
            if (childObject.ParentGuid == Guid.Empty)
            {
                childObject.ParentGuid = this.UniqueId;
            }

            if (childObject.OrganizationGuid == Guid.Empty)
            {
                childObject.OrganizationGuid = this.OrganizationGuid;
            }

            // A child that already names a different parent or organisation is rejected rather
            // than changed.
            if (this.UniqueId != childObject.ParentGuid)
            {
                // the renderer shouldn't be trying to do this.
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture,
                    Resources.ChildObjectParentGuidException,
                    childObject.ParentGuid, this.UniqueId), 
                    "childObject");
            }

            if (this.OrganizationGuid != childObject.OrganizationGuid)
            {
                throw new ArgumentException(
                    Resources.InvalidChildObjectOrganizationException, 
                    "childObject");
            }
            #endregion

            // The container is checked only after the child's guids have been filled in.
            this._assertContainerContext();

            this.Container.Add(childObject);
        }

        /// <summary>
        /// Adds the child objects.
        /// </summary>
        /// <param name="childObjects">Array of ICeafObjects to be added as children to the object.</param>
        public void AddChildObjects(ICeafObject[] childObjects)
        {
            // Children are added one by one. An exception partway through leaves the earlier
            // children already added. A null array throws NullReferenceException, not
            // ArgumentNullException.
            foreach (var obj in childObjects)
            {
                this.AddChildObject(obj);
            }
        }

        /// <summary>
        /// Gets the child objects.
        /// </summary>
        /// <param name="objectType">Object type.</param>
        /// <remarks>Requires that the current object belongs to
        /// an <see cref="ICeafObjectCollection"/> container.</remarks>
        public ICeafObject[] GetChildObjects(string objectType)
        {
            // The object type has to be given; null and empty both throw before the container is
            // checked.
            if (string.IsNullOrEmpty(objectType))
            {
                throw new ArgumentNullException("objectType");
            }

            this._assertContainerContext();

            return this.Container.GetChildObjects(this.UniqueId,
                objectType);
        }

        /// <summary>
        /// Gets the child objects.
        /// </summary>
        /// <typeparam name="T">An expected data type as translated from
        /// XML.</typeparam>
        /// <param name="objectType">Object type.</param>
        /// <remarks>Requires that the current object belongs to
        /// an <see cref="ICeafObjectCollection"/> container.</remarks>
        public T[] GetChildObjects<T>(string objectType)
            where T : ICeafObjectProxy
        {
            if (string.IsNullOrEmpty(objectType))
            {
                throw new ArgumentNullException("objectType");
            }

            this._assertContainerContext();

            return this.Container.GetChildObjects<T>(this.UniqueId, 
                objectType);
        }

        /// <summary>
        /// Adds a related object.
        /// </summary>
        /// <param name="propertyName">The relationship.</param>
        /// <param name="relatedObject">The object to relate.</param>
        /// <remarks>Requires that the current object belongs to
        /// an <see cref="ICeafObjectCollection"/> container.</remarks>
        public void AddRelatedObject(string propertyName, ICeafObject relatedObject)
        {
            #region Arg Checks
            if (relatedObject == null)
            {
                throw new ArgumentNullException("relatedObject");
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            #endregion

            // The relationship is recorded before the container check. With no container, the
            // property is still set and the method then throws.
            SetValue<CeafRelatedObject, Guid>(new CeafRelatedObject(propertyName, 
                relatedObject.UniqueId), this.PropertyManager.RelatedObjectItems);

            // ensure that the related object is in the corpus as well
            this._assertContainerContext();
            
            this.Container.Add(relatedObject);
        }

        /// <summary>
        /// Sets a related object id.
        /// </summary>
        /// <param name="propertyName">The relationship.</param>
        /// <param name="relatedObjectId">The object to relate.</param>
        public void SetRelatedObjectId(string propertyName, Guid? relatedObjectId)
        {

            #region Arg Checks            
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            #endregion

            // A null id is passed through, so it sets the relationship to null on an existing
            // entry instead of removing it.
            SetValue<CeafRelatedObject, Guid>(new CeafRelatedObject(propertyName,
                relatedObjectId), this.PropertyManager.RelatedObjectItems);
        }

        /// <summary>
        /// Appends a related object id.
        /// </summary>
        /// <param name="propertyName">The relationship.</param>
        /// <param name="relatedObjectId">The object to relate.</param>
        public void AppendRelatedObjectId(string propertyName, Guid? relatedObjectId)
        {

            #region Arg Checks            
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            #endregion

            AppendValue<CeafRelatedObject, Guid>(new CeafRelatedObject(propertyName,
                relatedObjectId), this.PropertyManager.RelatedObjectItems);
        }

        /// <summary>
        /// Adds the related objects.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="relatedObjects">The related objects.</param>
        /// <param name="isOrdered">if set to <c>true</c> [is ordered].</param>
        /// <remarks>Requires that the current object belongs to
        /// an <see cref="ICeafObjectCollection"/> container.</remarks>
        public void AddRelatedObjects(string propertyName,
            ICeafObject[] relatedObjects, bool isOrdered)
        {
            #region Arg Checks
            if (relatedObjects == null)
            {
                throw new ArgumentNullException("relatedObjects");
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            #endregion

            // The container is checked before any item is built, so a missing container changes
            // nothing. A null element in the array throws while the loop runs, after earlier
            // objects have already been added to the container.
            this._assertContainerContext();

            var relatedObjectCol = new List<CeafRelatedObject>(
                relatedObjects.Length);
            int i = 0;
            foreach (var relatedObject in relatedObjects)
            {
                // When ordered, the items are numbered 0, 1, 2 in array order. An empty array
                // still calls SetValue with an empty array.
                if (isOrdered)
                {
                    relatedObjectCol.Add(new CeafRelatedObject(propertyName, 
                        relatedObject.UniqueId, i)); 
                    i++;
                }
                else
                {
                    relatedObjectCol.Add(new CeafRelatedObject(propertyName,
                        relatedObject.UniqueId));
                }

                // ensure each ICeafObject is in the root container
                this.Container.Add(relatedObject);
            }

            // Add the CeafRelatedObject to the properties
            SetValue<CeafRelatedObject, Guid>(relatedObjectCol.ToArray(),
                this.PropertyManager.RelatedObjectItems);                
        }

        /// <summary>
        /// Sets the related objects.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="relatedObjectIds">The ids of the related objects.</param>
        /// <param name="isOrdered">if set to <c>true</c> [is ordered].</param>
        public void SetRelatedObjectIds(string propertyName, Guid[] relatedObjectIds, bool isOrdered)
        {
            #region Arg Checks
            if (relatedObjectIds == null)
            {
                throw new ArgumentNullException("relatedObjectIds");
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            #endregion

            var relatedObjectCol = new List<CeafRelatedObject>(
                relatedObjectIds.Length);
            int i = 0;
            foreach (var relatedObjectId in relatedObjectIds)
            {
                if (isOrdered)
                {
                    relatedObjectCol.Add(new CeafRelatedObject(propertyName,
                        relatedObjectId, i));
                    i++;
                }
                else
                {
                    relatedObjectCol.Add(new CeafRelatedObject(propertyName,
                        relatedObjectId));
                }
            }

            // Add the CeafRelatedObject to the properties

            SetValue<CeafRelatedObject, Guid>(relatedObjectCol.ToArray(),
                this.PropertyManager.RelatedObjectItems);
        }

        /// <summary>
        /// Gets the related object.
        /// </summary>
        /// <typeparam name="T">An expected data type as translated from
        /// XML.</typeparam>
        /// <param name="propertyName">The relationship.</param>
        /// <remarks>Requires that the current object belongs to
        /// an <see cref="ICeafObjectCollection"/> container.</remarks>
        public T GetRelatedObject<T>(string propertyName)
            where T : ICeafObjectProxy
        {
            #region Arg Checks
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            #endregion

            var relatedObject = this.PropertyManager.RelatedObjectItems.GetItem(propertyName);

            if (relatedObject != null)
            {
                this._assertContainerContext();

                // Only the first entry for the name is used. The container is required only when
                // such an entry exists; when there is none, default(T) comes back with or without
                // a container.
                return this.Container.GetObject<T>(relatedObject.Value);
            }
            return default(T);
        }

        /// <summary>
        /// Gets the related objects.
        /// </summary>
        /// <typeparam name="T">An expected data type as translated from
        /// XML.</typeparam>
        /// <param name="propertyName">The relationship.</param>
        /// <remarks>Requires that the current object belongs to
        /// an <see cref="ICeafObjectCollection"/> container.</remarks>
        public T[] GetRelatedObjects<T>(string propertyName)
            where T : ICeafObjectProxy
        {
            #region Arg Checks
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            #endregion

            var relatedObjects = new List<T>();

            // The container is required even when the name has no entries. Ids that the container
            // cannot resolve are left out, so the result may be shorter than the number of stored
            // ids.
            this._assertContainerContext();
            
            foreach (var relatedObject 
                     in this.PropertyManager.RelatedObjectItems.GetItems(propertyName))
            {
                // get the item out of the container if one is available
                T obj = this.Container.GetObject<T>(relatedObject.Value);
                
                // if the item is null, do not bother to add it
                if (obj != null)
                    // add item to the collection
                    relatedObjects.Add(obj);
            }

            return relatedObjects.ToArray();
        }

        ///<summary>
        /// Gets the value of the related object property.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <exception cref="InvalidOperationException">Current object does
        /// not belong to an <see cref="ICeafObjectCollection"/> container.
        /// </exception>
        public ICeafObject GetRelatedObject(string propertyName)
        {
            #region Arg Checks
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            #endregion

            var relatedObject = this.PropertyManager.RelatedObjectItems.GetItem(propertyName);

            if (relatedObject != null)
            {
                this._assertContainerContext();

                return this.Container.GetObject(relatedObject.Value);
            }
            return null;
        }

        /// <summary>
        /// Gets the value of the related object property id.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        public Guid? GetRelatedObjectId(string propertyName)
        {
            #region Arg Checks
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            #endregion

            var relatedObject = this.PropertyManager.RelatedObjectItems.GetItem(propertyName);

            if (relatedObject == null) return null;

            return relatedObject.Value;
        }

        /// <summary>
        /// Gets the value of the related object property.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <exception cref="InvalidOperationException">Current object does
        /// not belong to an <see cref="ICeafObjectCollection"/> container.
        /// </exception>
        public ICeafObject[] GetRelatedObjects(string propertyName)
        {
            #region Arg Checks
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            #endregion
            
            var retVal = new List<ICeafObject>();

            this._assertContainerContext();    
            
            foreach (var relatedObject 
                in this.PropertyManager.RelatedObjectItems.GetItems(propertyName))
            {
                ICeafObject obj = this.Container.GetObject(relatedObject.Value);

                if (obj != null)
                retVal.Add(obj);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Gets the related objects.
        /// </summary>
        /// <exception cref="InvalidOperationException">Current object does
        /// not belong to an <see cref="ICeafObjectCollection"/> container.
        /// </exception>
        public ICeafObject[] GetRelatedObjects()
        {
            var retVal = new List<ICeafObject>();

            this._assertContainerContext();

            foreach (var relatedObject 
                in this.PropertyManager.RelatedObjectItems.GetItems())
            {
                ICeafObject obj = this.Container.GetObject(relatedObject.Value);
                if (obj != null)
                    retVal.Add(obj);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Gets the related objects.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <exception cref="InvalidOperationException">Current object does
        /// not belong to an <see cref="ICeafObjectCollection"/> container.
        /// </exception>
        public Guid[] GetRelatedObjectIds(string propertyName)
        {
            #region Arg Checks
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            #endregion

            var retVal = new List<Guid>();

            // Only stored ids are returned and the container is never queried, yet the container
            // is still required.
            this._assertContainerContext();

            foreach (var relatedObject in this.PropertyManager
                .RelatedObjectItems.GetItems(propertyName))
            {
                retVal.Add(relatedObject.Value);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Adds a tag.
        /// </summary>
        /// <param name="tag">A tag to insert.</param>
        /// <remarks>This convenience method will create a new 
        /// <see cref="CeafTag"/> object and add it to the internal 
        /// collection.</remarks>
        public void AddTag(ICeafTag tag)
        {
            #region Arg Checks
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }
            #endregion

            // The tag is copied into a new CeafTag, so later changes to the caller's object do not
            // reach the stored item.
            this.PropertyManager.TagItems.Add(new CeafTag()
            {
                Count = tag.Count,
                CurrentUser = tag.CurrentUser,
                Value = tag.Value
            });

            this._setModified();
        }

        /// <summary>
        /// Adds an audit into the object.
        /// </summary>
        /// <param name="audit">The audit.</param>
        public void AddAudit(ICeafAudit audit)
        {
            #region Arg checks
            if (audit == null)
            {
                throw new ArgumentNullException("audit");
            }
            #endregion

            // The audit is copied field by field; the caller's instance is not stored.
            this.PropertyManager.AuditItems.Add(
                new CeafAudit()
                {
                    Action = audit.Action,
                    Created = audit.Created,
                    Message = audit.Message,
                    UserId = audit.UserId,
                    IsNew = audit.IsNew
                });

            this._setModified();
        }

        /// <summary>
        /// Adds an audit event based on <see cref="Exception"/>.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <exception cref="ArgumentNullException"><c>exception</c> is a null.</exception>
        public void AddAudit(Exception exception)
        {
            #region Arg checks
            if (exception == null) throw new ArgumentNullException("exception");
            #endregion

            // The overload called here already marks the object modified, so the next call changes
            // nothing.
            this.AddAudit(CeafAudit.ErrorAudit(exception));

            this._setModified();
        }

        /// <summary>
        /// Gets a bool indicating whether the object contains any properties.
        /// </summary>
        /// <see cref="ICeafObject.Properties"/>
        public bool HasProperties
        {
            get { return this.PropertyManager.HasValues; }
        }

        /// <summary>
        /// Internal use property manager object.
        /// </summary>
        internal CeafPropertySetManager PropertyManager
        {
            get { return this._propertySetManager; }
        }

        /// <summary>
        /// Gets or sets the object type.
        /// </summary>
        /// <value>The object type.</value>
        public string ObjectType
        {
            get { return this.GarletorResourceToken.ObjectType; }
            private set
            {
                this.GarletorResourceToken.ObjectType = value;
            }
        }

        /// <summary>
        /// Gets or sets the unique id.
        /// </summary>
        /// <value>The unique id.</value>
        public Guid UniqueId
        {
            // Reading the unique id throws when none has been set. This includes an object made
            // with the parameterless constructor. Guard reads with HasUniqueId wherever the id may
            // be missing, for example in logging or ToString.
            get 
            {
                if (this.GarletorResourceToken.Object.UniqueId.HasValue)
                    return this.GarletorResourceToken.Object.UniqueId.Value;

                throw new InvalidOperationException(
                    "An ICeafObject must have a Unique Identifier. This object is invalid.");
            }
            // Setting the id while the object sits in a container takes it out under its old id
            // and adds it back under the new one, so the container's lookup stays keyed on the
            // current id. That happens only when an id was already present; if the object is in a
            // container but has no id yet, the new value is stored without re-keying. Outside a
            // container the id is simply stored.
            set 
            {
                if (this.Container == null)
                {
                    this.GarletorResourceToken.Object.UniqueId = value;
                } 
                else
                {
                    if (this.GarletorResourceToken.Object.UniqueId.HasValue)
                    {
                        // since we are changing the unique id, if the object
                        // is already in a container, it needs re-hashing
                        this.Container.Remove(
                            this.GarletorResourceToken.Object.UniqueId.Value);

                        this.GarletorResourceToken.Object.UniqueId = value;

                        this.Container.Add(this);
                    }
                    else
                    {
                        this.GarletorResourceToken.Object.UniqueId = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public int? Id
        {
            get { return this.GarletorResourceToken.Object.Id; }
            set { this.GarletorResourceToken.Object.Id = value; }
        }

        /// <summary>
        /// Gets or sets the parent id.
        /// </summary>
        /// <value>The parent id.</value>
        public int? ParentId
        {
            get { return this.GarletorResourceToken.Parent.Id; }
            set { this.GarletorResourceToken.Parent.Id = value; }
        }

        /// <summary>
        /// Gets or sets the parent guid.
        /// </summary>
        /// <value>The parent guid.</value>
        public Guid ParentGuid
        {
            get 
            {
                if (this.GarletorResourceToken.Parent.UniqueId.HasValue)
                    return this.GarletorResourceToken.Parent.UniqueId.Value;

                return Guid.Empty;
            }
            set 
            {
                this.GarletorResourceToken.Parent.UniqueId = value; 
            }
        }

        /// <summary>
        /// Gets or sets the organization guid.
        /// </summary>
        /// <value>The organization guid.</value>
        public Guid OrganizationGuid
        {
            get 
            {
                if (this.GarletorResourceToken.Organization.UniqueId.HasValue)
                    return this.GarletorResourceToken.Organization.UniqueId.Value;

                return Guid.Empty;
            }
            set 
            { 
                this.GarletorResourceToken.Organization.UniqueId = value; 
            }
        }

        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        /// <value>The organization id.</value>
        public int? OrganizationId
        {
            get { return this.GarletorResourceToken.Organization.Id; }
            set { this.GarletorResourceToken.Organization.Id = value; }
        }

        /// <summary>
        /// Gets or sets is private.
        /// </summary>
        /// <value>Is private.</value>
        public bool IsPrivate
        {
            get { return this._isPrivate; }
            // The flag is marked modified only when the value actually changes. Assigning the same
            // value leaves IsModified as it is.
            set 
            {
                if (this._isPrivate != value)
                {
                    // don't let the object get "un-set"
                    this._setModified();    
                }
                
                this._isPrivate = value; 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is static.
        /// </summary>
        /// <value><c>true</c> if this instance is static; otherwise, <c>false</c>.</value>
        public bool IsStatic
        {
            get { return this._isStatic; }
            // Unlike IsPrivate and IsPending, changing this flag never marks the object modified.
            set { this._isStatic = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is pending.
        /// </summary>
        /// <value><c>true</c> if this instance is pending; otherwise, <c>false</c>.</value>
        public bool IsPending
        {
            get { return this._isPending; }
            set 
            {
                if (this._isPending != value)
                {
                    // don't let the object get "un-set"
                    this._setModified();
                }
                this._isPending = value; 
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is modified.
        /// </summary>
        /// <value><c>true</c> if this instance is modified; otherwise, <c>false</c>.</value>
        /// <remarks>This property is not serialized.</remarks>
        public bool IsModified
        {
            get { return this._isModified; }
        }

        /// <summary>
        /// The modified flag is never cleared in this class. Once it is set, it stays true.
        /// </summary>
        private void _setModified()
        {
            if (!this._isModified)
                this._isModified = true;
        }

        /// <summary>
        /// Gets a value indicating whether this instance [properties modified].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [properties modified]; otherwise, <c>false</c>.
        /// </value>
        public bool PropertiesModified
        {
            get
            {
                // This reflects changes held by the property manager. IsModified is a separate
                // flag that is raised by tags, audits and the private and pending flags.
                return this.PropertyManager.HasModifiedValues
                       ||
                       this.PropertyManager.HasNewValues;
            }
        }

        #endregion

        #region Public ICeafObject Methods
        /// <summary>
        /// To be called by the property getters to indicate a property 
        /// wasn't found.
        /// </summary>
        /// <param name="propertyName">The name of the property requested.</param>
        internal void OnMissingProperty(string propertyName)
        {
            // The log entry reads UniqueId, so a missing-property report on an object without an
            // id throws InvalidOperationException before any handler is called.
            _log.DebugFormat("Property [{0}] is missing from object [{1}] object type [{2}]",
                        propertyName,
                        this.UniqueId,
                        this.ObjectType);
            if (this.MissingProperty != null)
            {
                this.MissingProperty(this,
                               new CeafMissingPropertyEventArgs()
                               {
                                   ObjectId = this.UniqueId,
                                   ParentId = this.ParentGuid,
                                   OrganizationId = this.OrganizationGuid,
                                   ObjectType = this.ObjectType,
                                   PropertyName = propertyName
                               });
            }
        }

        /// <summary>
        /// A property that is missing and one that is present but null both count as missing. Each
        /// raises MissingProperty and returns null.
        /// </summary>
        private static T GetRefValue<T>(string propertyName,
            ICeafReferenceProperty<T> prop, CeafObject currentObj) where T:class
        {
            if (prop != null && !prop.IsNull)
            {
                return prop.Value;
            }
            
            // notify the client about the missing element
            currentObj.OnMissingProperty(propertyName);

            return null;
        }

        /// <summary>
        /// Null entries are dropped, so the array may be shorter than the number of stored items.
        /// </summary>
        private static TArray[] ToRefArray<TCol, TArray>(ICollection<TCol> col)
            where TCol : ICeafReferenceProperty<TArray>
            where TArray : class
        {
            var arrList = new List<TArray>(col.Count);
            foreach (var prop in col)
            {
                if (!prop.IsNull)
                    arrList.Add(prop.Value);
            }
            return arrList.ToArray();
        }

        /// <summary>
        /// A missing value returns the type's default, for example false, 0 or DateTime.MinValue,
        /// and cannot be told apart from a stored default. Use GetNullableInt32 or the IsDefined
        /// methods when the difference matters.
        /// </summary>
        private static T GetValue<T>(string propertyName,
            ICeafValueProperty<T> prop, CeafObject currentObj) where T : struct
        {
            if (prop != null && !prop.IsNull)
            {
                return prop.Value;
            }

            // notify the client about the missing element
            currentObj.OnMissingProperty(propertyName);

            return default(T);
        }

        private static TArray[] ToValueArray<TCol, TArray>(ICollection<TCol> col)
            where TCol : ICeafValueProperty<TArray>
            where TArray : struct
        {
            var arrList = new List<TArray>(col.Count);
            foreach(var prop in col)
            {
                if (!prop.IsNull)
                    arrList.Add(prop.Value);
            }
            return arrList.ToArray();
        }

        private static void SetRefValue<TProp, TVal>(TProp[] props,
            CeafPropertyTypeSet<TProp> col)
            where TProp: ICeafReferenceProperty<TVal>
            where TVal : class
        {
            if (props == null)
            {
                throw new ArgumentNullException("props");
            }
            col.Add(props);
        }

        /// <summary>
        /// When the name is already present, the existing item is updated in place instead of being
        /// replaced. Only Value is copied.
        /// </summary>
        private static void SetRefValue<TProp, TVal>(TProp p,
            CeafPropertyTypeSet<TProp> col)
            where TProp : ICeafReferenceProperty<TVal>
            where TVal: class
        {
            if (!col.Contains(p))
            {
                col.Add(p);
            }
            else
            {
                // yeah, it's already there. let's edit the existing
                // property and modify the M.T from "Old" to "Updated"
                // and assign this value value.
                TProp existingP = col.GetItem(p.Name);
                if (existingP != null)
                {
                    existingP.Value = p.Value;
                }
            }
        }

        /// <summary>
        /// The whole array is handed to Add on the collection. A null array throws here, before the
        /// collection is touched.
        /// </summary>
        private static void SetValue<TProp, TVal>(TProp[] props,
            CeafPropertyTypeSet<TProp> col)
            where TProp : ICeafValueProperty<TVal>
            where TVal : struct
        {
            if (props == null)
            {
                throw new ArgumentNullException("props");
            }
            col.Add(props);
        }

        /// <summary>
        /// For value types a null is copied as NullableValue = null, so an existing entry can be
        /// cleared. A plain Value assignment would carry the type's default instead.
        /// </summary>
        private static void SetValue<TProp, TVal>(TProp p,
            CeafPropertyTypeSet<TProp> col)
            where TProp : ICeafValueProperty<TVal>
            where TVal : struct
        {
            if (!col.Contains(p))
            {
                col.Add(p);
            }
            else
            {
                // yeah, it's already there. let's edit the existing
                // property and modify the M.T from "Old" to "Updated"
                // and assign this value value.
                TProp existingP = col.GetItem(p.Name);
                if (existingP != null)
                {
                    if (p.IsNull)
                    {
                        // setting it to null
                        existingP.NullableValue = null;
                    }
                    else
                    {
                        existingP.Value = p.Value;
                    }
                }
            }
        }

        private static void AppendRefValue<TProp, TVal>(TProp p,
            CeafPropertyTypeSet<TProp> col)
            where TProp : ICeafReferenceProperty<TVal>
            where TVal : class
        {
            if (p == null)
            {
                throw new ArgumentNullException("p");
            }

            col.Append(p);
        }

        private static void AppendValue<TProp, TVal>(TProp p,
            CeafPropertyTypeSet<TProp> col)
            where TProp : ICeafValueProperty<TVal>
            where TVal : struct
        {
            if (p == null)
            {
                throw new ArgumentNullException("p");
            }

            col.Append(p);
        }

        /// <summary>
        /// Gets the tag values.
        /// </summary>
        /// <value>The tag values.</value>
        public ICeafTag[] TagItems
        {
            get
            {
                // Only items stored under the name "Tag" are returned.
                return this.PropertyManager
                    .TagItems.GetItems("Tag").ToArray();
            }
        }

        /// <summary>
        /// Gets the audit values.
        /// </summary>
        public ICeafAudit[] AuditItems
        {
            get
            {
                // Only items stored under the name "Audit" are returned.
                return this.PropertyManager
                    .AuditItems.GetItems("Audit").ToArray();
            }
        }

        /// <summary>
        /// Gets the value of a PickList property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The value or null if no value exists for that property.</returns>
        /// <remarks>
        /// The PickList is a string intended for enumeration and the value must start with
        /// a letter and all subsequent characters must be letters, numbers or space.
        /// </remarks>
        public string GetPickListValue(string propertyName)
        {
            return GetRefValue(propertyName,
                this.PropertyManager.PickListItems.GetItem(propertyName),
                this);
        }

        /// <summary>
        /// Gets the value of the Custom property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The value or null if no value exists for that property.</returns>
        public XmlDocument GetCustomProperty(string propertyName)
        {
            return GetRefValue(propertyName,
                this.PropertyManager.CustomItems.GetItem(propertyName),
                this);
        }

        /// <summary>
        /// Gets the custom property.
        /// </summary>
        /// <typeparam name="T">
        /// Type of IXmlSerializable implementation in use by caller that would like 
        /// the value returned to be of.
        /// </typeparam>
        /// <param name="propertyName">Name of the property.</param>
        /// <remarks>Implementors should stay away from overloaded methods as much as
        /// possible as consumers may find themselves in an omgiuous situation where
        /// they can't specify the type they want back. Use a named overloaded method
        /// if you want more control over the implementation details.
        /// </remarks>
        public virtual T GetCustomProperty<T>(string propertyName)
            where T : IXmlSerializable, new()
        {
            return this.GetObject<T>(propertyName, null);
        }

        /// <summary>
        /// Gets the custom data contract.
        /// </summary>
        /// <typeparam name="T">
        /// Type of data contract implementation in use by caller that would like 
        /// the value returned to be of.
        /// </typeparam>
        /// <param name="propertyName">Name of the property.</param>
        /// <remarks>Implementors should stay away from overloaded methods as much as
        /// possible as consumers may find themselves in an omgiuous situation where
        /// they can't specify the type they want back. Use a named overloaded method
        /// if you want more control over the implementation details.</remarks>
        public T GetCustomDataContract<T>(string propertyName)
            where T : class
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            // A missing property yields null; it does not reach the serializer.
            XmlDocument xmlData = this.GetCustomProperty(propertyName);

            if (xmlData != null)
            {
                // The serializer reads the stored document as it is. It has to contain a root that
                // DataContractSerializer recognises for T.
                using (var rdr = new XmlNodeReader(xmlData))
                {
                    var ser = new DataContractSerializer(typeof(T));
                    return (T)ser.ReadObject(rdr);
                }
            }
            return default(T);
        }
        
        /// <summary>
        /// Sets a custom property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">
        /// Value of the property as an XmlDocument whose root element must not
        /// already be a "Custom" element of the data namespace.
        /// </param>
        public void SetProperty(string propertyName, XmlDocument value)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // The document is refused if its root is already a Custom element of the data
            // namespace. The Custom wrapper belongs to the property layer and is added there.
            var nsManager = new XmlNamespaceManager(value.NameTable);
            nsManager.AddNamespace("cd", CeafDataNamespace);

            XmlNode customNode = value.SelectSingleNode(string.Format(
                CultureInfo.InvariantCulture, "/{0}:{1}", "cd", "Custom"), nsManager);
            if (customNode != null)
            {
                throw new InvalidOperationException("Found existing Custom element.");
            }

            SetRefValue<CeafCustom, XmlDocument>(
                new CeafCustom(propertyName, value),
                this.PropertyManager.CustomItems);
        }

        /// <summary>
        /// Sets the data contract custom property.
        /// </summary>
        /// <typeparam name="T">Type of data contract.</typeparam>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="customData">
        /// The data contract container with the data to serialize.
        /// </param>
        public void SetCustomDataContract<T>(string propertyName, T customData)
            where T : class
        {
            // the only way to get the xml data is to stream it out and
            // import the xml stream into the document.
            
            XmlDocument xmlData = new XmlDocument();

            // The serializer writes into a memory stream, which is then loaded back into the
            // document. The writer has to be disposed first so that all of its output has reached
            // the stream.
            using (var ms = new MemoryStream())
            {
                using (var wtr = XmlWriter.Create(ms))
                {
                    var ser = new DataContractSerializer(typeof(T));
                    ser.WriteObject(wtr, customData);
                }

                ms.Flush();

                // The stream is rewound to the start; loading from the end position would find no
                // XML.
                ms.Seek(0, SeekOrigin.Begin);

                xmlData.Load(ms);
            }

            this.SetProperty(propertyName, xmlData);
        }

        /// <summary>
        /// Sets the value of a PickList property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        /// <remarks>
        /// The PickList is a string intended for enumeration and the value must start with
        /// a letter and all subsequent characters must be letters, numbers or space.
        /// </remarks>
        public void SetPickListValue(string propertyName, string value)
        {
            SetRefValue<CeafPickListItem, string>(
                new CeafPickListItem(propertyName, value),
                this.PropertyManager.PickListItems);
        }

        /// <summary>
        /// Sets a related object object where the related object has a unique id.
        /// </summary>
        /// <typeparam name="T">Type of object.</typeparam>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value to set.</param>
        public void SetRelatedObject<T>(string propertyName, T value)
            where T : ICeafObjectProxy
        {
            // The null check matters only for reference types that implement the interface; a
            // value type is never null.
            if (value == null)
                throw new ArgumentNullException("value");

            this.SetRelatedObjectId(propertyName, value.UniqueId);
        }
        #endregion

        #region Other Public Properties


        /// <summary>
        /// Gets a value indicating whether [garletor resource token has unique id].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [has unique id]; otherwise, <c>false</c>.
        /// </value>
        public bool HasUniqueId
        {
            get { return this.GarletorResourceToken.Object.UniqueId.HasValue; }
        }

        /// <summary>
        /// Gets a value indicating whether [garletor resource token has id].
        /// </summary>
        /// <value><c>true</c> if [has id]; otherwise, <c>false</c>.</value>
        public bool HasId
        {
            get { return this.Id.HasValue; }
        }

        /// <summary>
        /// Gets a value indicating whether [garletor resource token has parent id].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [has parent id]; otherwise, <c>false</c>.
        /// </value>
        public bool HasParentId
        {
            get { return this.ParentId.HasValue; }
        }

        /// <summary>
        /// Gets a value indicating whether [garletor resource token has organization id].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [has organization id]; otherwise, <c>false</c>.
        /// </value>
        public bool HasOrganizationId
        {
            get { return this.OrganizationId.HasValue; }
        }

        #endregion

        #region Public Property Helpers
        /// <summary>
        /// Determines whether the specified property is defined.
        /// </summary>
        /// <param name="propertyName">Name of a <see cref="Bit"/> property.</param>
        /// <returns>
        /// 	<c>true</c> if defined; otherwise, <c>false</c>.
        /// </returns>
        public bool IsBooleanDefined(string propertyName)
        {
            return this.IsDefined(propertyName, MetadataDefinitionType.Boolean);
        }

        /// <summary>
        /// Determines whether the specified property is defined.
        /// </summary>
        /// <param name="propertyName">Name of a <see cref="Date"/> property.</param>
        /// <returns>
        /// 	<c>true</c> if defined; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDateDefined(string propertyName)
        {
            return this.IsDefined(propertyName, MetadataDefinitionType.DateTime);
        }

        /// <summary>
        /// Determines whether the specified property is defined.
        /// </summary>
        /// <param name="propertyName">Name of a <see cref="Cost"/> property.</param>
        /// <returns>
        /// 	<c>true</c> if defined; otherwise, <c>false</c>.
        /// </returns>
        public bool IsCostDefined(string propertyName)
        {
            return this.IsDefined(propertyName, MetadataDefinitionType.Decimal);
        }

        /// <summary>
        /// Determines whether the specified property is defined.
        /// </summary>
        /// <param name="propertyName">Name of a <see cref="Integer"/> property.</param>
        /// <returns>
        /// 	<c>true</c> if defined; otherwise, <c>false</c>.
        /// </returns>
        public bool IsIntegerDefined(string propertyName)
        {
            return this.IsDefined(propertyName, MetadataDefinitionType.Int32);
        }

        /// <summary>
        /// Determines whether the specified property is defined.
        /// </summary>
        /// <param name="propertyName">Name of a <see cref="RelatedObject"/> property.</param>
        /// <returns>
        /// 	<c>true</c> if defined; otherwise, <c>false</c>.
        /// </returns>
        public bool IsObjectDefined(string propertyName)
        {
            return this.IsDefined(propertyName, MetadataDefinitionType.CeafObject);
        }

        /// <summary>
        /// Determines whether the specified property is defined.
        /// </summary>
        /// <param name="propertyName">Name of a <see cref="PickList"/> property.</param>
        /// <returns>
        /// 	<c>true</c> if defined; otherwise, <c>false</c>.
        /// </returns>
        public bool IsPickListDefined(string propertyName)
        {
            return this.IsDefined(propertyName, MetadataDefinitionType.PickList);
        }

        /// <summary>
        /// Determines whether the specified property is defined.
        /// </summary>
        /// <param name="propertyName">Name of a <see cref="String"/> property.</param>
        /// <returns>
        /// 	<c>true</c> if defined; otherwise, <c>false</c>.
        /// </returns>
        public bool IsStringDefined(string propertyName)
        {
            return this.IsDefined(propertyName, MetadataDefinitionType.String);
        }

        /// <summary>
        /// Determines whether the specified property is defined.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="type">Type of the property.</param>
        /// <returns>
        /// 	<c>true</c> if defined; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDefined(string propertyName, MetadataDefinitionType type)
        {
            // An empty name is accepted here and simply looks for that name. A null name throws.
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            switch (type)
            {
                case MetadataDefinitionType.Boolean:
                    return this.PropertyManager.BooleanItems.Contains(propertyName);
                case MetadataDefinitionType.DateTime:
                    return this.PropertyManager.DateItems.Contains(propertyName);
                case MetadataDefinitionType.Decimal:
                    return this.PropertyManager.MoneyItems.Contains(propertyName);
                case MetadataDefinitionType.Int32:
                    return this.PropertyManager.IntegerItems.Contains(propertyName);
                case MetadataDefinitionType.CeafObject:
                    return this.PropertyManager.RelatedObjectItems.Contains(propertyName);
                case MetadataDefinitionType.PickList:
                    return this.PropertyManager.PickListItems.Contains(propertyName);
                case MetadataDefinitionType.String:
                    return this.PropertyManager.StringItems.Contains(propertyName);
                case MetadataDefinitionType.Custom:
                    return this.PropertyManager.CustomItems.Contains(propertyName);
            }
            // This is reached for MetadataDefinitionType values not covered above, including any
            // types added later.
            throw new InvalidOperationException(string.Format(
                CultureInfo.CurrentCulture, Resources.PropertyTypeUnsupportedException,
                type.ToString()));
        }

        /// <summary>
        /// Gets the value of a bit property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The value or false if no value exists for that property.</returns>
        public bool GetBit(string propertyName)
        {
            return GetValue(propertyName, this.PropertyManager.BooleanItems.GetItem(propertyName), this);
        }

        /// <summary>
        /// Gets the values of a bit property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The non-null values of that property.</returns>
        public bool[] GetBitArray(string propertyName)
        {
            return ToValueArray<CeafBoolean, bool>(this.PropertyManager.BooleanItems.GetItems(propertyName));
        }

        /// <summary>
        /// Gets the value of a date-time property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The value or date-time min value if no value exists for that property.</returns>
        public DateTime GetDateTime(string propertyName)
        {
            return GetValue(propertyName, this.PropertyManager.DateItems.GetItem(propertyName), this);
        }

        /// <summary>
        /// Gets the values of a date-time property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The non-null values of that property.</returns>
        public DateTime[] GetDateTimeArray(string propertyName)
        {
            return ToValueArray<CeafDate, DateTime>(this.PropertyManager.DateItems.GetItems(propertyName));
        }

        /// <summary>
        /// Gets the value of a decimal property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The value or zero if no value exists for that property.</returns>
        public decimal GetDecimal(string propertyName)
        {
            return GetValue(propertyName, this.PropertyManager.MoneyItems.GetItem(propertyName), this);
        }

        /// <summary>
        /// Gets the values of a decimal property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The non-null values of that property.</returns>
        public decimal[] GetDecimalArray(string propertyName)
        {
            return ToValueArray<CeafMoney, decimal>(this.PropertyManager.MoneyItems.GetItems(propertyName));
        }

        /// <summary>
        /// Gets the value of an int32 property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The value or zero if no value exists for that property.</returns>
        public int GetInt32(string propertyName)
        {
            return GetValue(propertyName, this.PropertyManager.IntegerItems.GetItem(propertyName), this);
        }

        /// <summary>
        /// Gets the values of an int32 property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The non-null values of that property.</returns>
        public int[] GetInt32Array(string propertyName)
        {
            return ToValueArray<CeafInt32, int>(this.PropertyManager.IntegerItems.GetItems(propertyName));
        }

        /// <summary>
        /// Gets the value of an int64 property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <remarks>This method isn't supported.</remarks>
        public long GetInt64(string propertyName)
        {
            // Int64 is not supported; every Int64 overload throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the values of an int64 property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <remarks>This method isn't supported.</remarks>
        public long[] GetInt64Array(string propertyName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the value of an IXmlSerializable property by objet type.
        /// </summary>
        /// <typeparam name="T">Type to return</typeparam>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="readerSettings">Settings to be used by the serializer.</param>
        /// <returns>
        /// The value or null if no value exists for that property.
        /// </returns>
        /// <remarks>This should never be used unless you are storing object graphs in a CeafObject 
        /// that isn't in a collection. This is intended for non-Pillar usage.</remarks>
        public T GetObject<T>(string propertyName, XmlReaderSettings readerSettings)
            where T : IXmlSerializable, new()
        {
            var xmlData = this.GetCustomProperty(propertyName);
            if (xmlData != null)
            {
                T obj = new T();
                // The reader settings argument is not used. The reader is not disposed here.
                obj.ReadXml(new XmlNodeReader(xmlData));
                return obj;
            }
            return default(T);
        }

        /// <summary>
        /// Gets the value of a string property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The value or null if no value exists for that property.</returns>
        public string GetString(string propertyName)
        {
            return GetRefValue(propertyName, this.PropertyManager.StringItems.GetItem(propertyName), this);
        }

        /// <summary>
        /// Gets the values of a string by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The non-null values of that property.</returns>
        public string[] GetStringArray(string propertyName)
        {
            return ToRefArray<CeafString, string>(this.PropertyManager.StringItems.GetItems(propertyName));
        }

        /// <summary>
        /// Sets the value of a decimal property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, decimal[] value)
        {
            SetValue<CeafMoney, decimal>(CeafMoney.ToArray(propertyName, value), this.PropertyManager.MoneyItems);
        }

        /// <summary>
        /// Sets the value of an int64 property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        /// <remarks>This method isn't supported.</remarks>
        public void SetProperty(string propertyName, long[] value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sets the value of an int32 property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, int[] value)
        {
            SetValue<CeafInt32, int>(
                CeafInt32.ToArray(propertyName, value),
                this.PropertyManager.IntegerItems);
        }

        /// <summary>
        /// Sets the value of a bit property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, bool[] value)
        {
            SetValue<CeafBoolean, bool>(
                CeafBoolean.ToArray(propertyName, value),
                this.PropertyManager.BooleanItems);
        }

        /// <summary>
        /// Sets the value of a date-time property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, DateTime[] value)
        {
            SetValue<CeafDate, DateTime>(
                CeafDate.ToArray(propertyName, value),
                this.PropertyManager.DateItems);
        }

        /// <summary>
        /// Sets the value of a string property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, string[] value)
        {
            SetRefValue<CeafString, string>(
                CeafString.ToArray(propertyName, value),
                this.PropertyManager.StringItems);
        }

        /// <summary>
        /// Sets the value of an xml serializable property by property name.
        /// </summary>
        /// <typeparam name="T">
        /// Type of IXmlSerializable implementation in use by caller that would like 
        /// the value returned to be of.
        /// </typeparam>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        /// <param name="writerSettings">Settings to be used by the serializer.</param>
        public virtual void SetProperty<T>(string propertyName, T value,
            XmlWriterSettings writerSettings)
            where T : IXmlSerializable
        {
            // since we don't know how much data could be available
            // and we want to be able to serialize the ICeafObjects
            // in a corpus we do this by streaming out of one XmlDocument
            // into another and then off to the relational schema.

            XmlDocument xmlData = new XmlDocument();

            // When no writer settings are given, output is written without indentation, so no
            // whitespace nodes are added to the stored XML.
            XmlWriterSettings wtrSettings = writerSettings;
            if (wtrSettings == null)
            {
                wtrSettings = new XmlWriterSettings();
                wtrSettings.Indent = false;
            }
                
            using (var ms = new MemoryStream())
            {
                using (var wtr = XmlWriter.Create(ms, wtrSettings))
                {
                    // WriteXml runs with no wrapping element, so T has to write its own single
                    // root for the document to load.
                    value.WriteXml(wtr);
                }
                ms.Flush();
                ms.Seek(0, SeekOrigin.Begin);
                // The stored document is then passed to SetProperty, which rejects it if its root
                // is already a Custom element of the data namespace.
                xmlData.Load(ms);
            }
            this.SetProperty(propertyName, xmlData);
        }

        /// <summary>
        /// Sets the value of a decimal property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, decimal value)
        {
            SetValue<CeafMoney, decimal>(
                new CeafMoney(propertyName, value),
                this.PropertyManager.MoneyItems);
        }

        /// <summary>
        /// Sets the value of an int64 property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        /// <remarks>This method isn't supported.</remarks>
        public void SetProperty(string propertyName, long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sets the value of an int32 property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, int value)
        {
            SetValue<CeafInt32, int>(
                new CeafInt32(propertyName, value),
                this.PropertyManager.IntegerItems);
        }

        /// <summary>
        /// Sets the value of a bit property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, bool value)
        {
            SetValue<CeafBoolean, bool>(
                new CeafBoolean(propertyName, value),
                this.PropertyManager.BooleanItems);
        }

        /// <summary>
        /// Sets the value of a date-time property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, DateTime value)
        {
            SetValue<CeafDate, DateTime>(new CeafDate(propertyName, value), this.PropertyManager.DateItems);
        }        

        /// <summary>
        /// Sets the value of a string property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, string value)
        {
            SetRefValue<CeafString, string>(
                new CeafString(propertyName, value),
                this.PropertyManager.StringItems);
        }

        /// <summary>
        /// Appends a value to a decimal property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void AppendProperty(string propertyName, decimal value)
        {
            AppendValue<CeafMoney, decimal>(new CeafMoney(propertyName, value),
                this.PropertyManager.MoneyItems);
        }

        /// <summary>
        /// Appends a value to an int32 property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void AppendProperty(string propertyName, int value)
        {
            AppendValue<CeafInt32, int>(new CeafInt32(propertyName, value),
                this.PropertyManager.IntegerItems);
        }

        /// <summary>
        /// Appends a value to a bit property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void AppendProperty(string propertyName, bool value)
        {
            AppendValue<CeafBoolean, bool>(new CeafBoolean(propertyName, value),
                this.PropertyManager.BooleanItems);
        }

        /// <summary>
        /// Appends a value to a date-time property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void AppendProperty(string propertyName, DateTime value)
        {
            AppendValue<CeafDate, DateTime>(new CeafDate(propertyName, value),
                this.PropertyManager.DateItems);
        }

        /// <summary>
        /// Appends a value to a string property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void AppendProperty(string propertyName, string value)
        {
            AppendRefValue<CeafString, string>(new CeafString(propertyName, value),
                this.PropertyManager.StringItems);
        }

        /// <summary>
        /// Gets the value of an int32 property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        public int? GetNullableInt32(string propertyName)
        {
            var prop = this.PropertyManager.IntegerItems.GetItem(propertyName);

            // A missing property and a null property both return null, and MissingProperty is not
            // raised here.
            if (prop != null && !prop.IsNull)
                return prop.Value;

            return null;
        }

        /// <summary>
        /// Sets the value of an int32 property by property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, int? value)
        {
            SetValue<CeafInt32, int>(
                new CeafInt32(propertyName, value),
                this.PropertyManager.IntegerItems);
        }

        #endregion

        #region IXmlSerializable Members
        /// <summary>
        /// This method is reserved and should not be used.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Xml.Schema.XmlSchema"/> that describes the XML representation of the object
        /// that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"/>
        /// method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"/>
        /// method.
        /// </returns>
		public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Returns the XML representation of the object.
        /// </summary>
        /// <returns>XML string value.</returns>
        public override string ToString()
        {
            return this.ToXml();
        }

        /// <summary>
        /// Generates a <see cref="String"/> that is an XML representation
        /// of the object, not making any assumptions about namespaces.
        /// </summary>
        /// <returns>XML string value.</returns>
        /// <remarks>This method is not the same as using
        /// <see cref="XmlSerializer.Serialize(Stream, object)"/>. This method is specifically
        /// to serialize the data of one instance. It will not make any assumptions about
        /// namespaces. The aforementioned method is good for creating proper SOAP (or RPC)
        /// messages.</remarks>
        public string ToXml()
        {
            return this.ToXml(CeafSerializationOptions.Property
                | CeafSerializationOptions.Custom
                | CeafSerializationOptions.Metadata);
        }

        /// <summary>
        /// Generates a <see cref="String"/> that is an XML representation
        /// of the object, not making any assumptions about namespaces.
        /// </summary>
        /// <param name="options">Serialization options.</param>
        /// <returns>
        /// XML string value.
        /// </returns>
        /// <remarks>This method is not the same as using
        /// <see cref="XmlSerializer.Serialize(Stream, object)"/>. This method is specifically
        /// to serialize the data of one instance. It will not make any assumptions about
        /// namespaces. The aforementioned method is good for creating proper SOAP (or RPC)
        /// messages.</remarks>
        public string ToXml(CeafSerializationOptions options)
        {
            // ToXml wraps the object in a Data element of the data namespace. ToMemoryStream below
            // does not, so the two outputs have different roots.
            StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
            
            using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter))
            {
                // The Data wrapper element is written before the object and closed after it, so
                // both are closed before the string is read.
                xmlWriter.WriteStartElement(
                    "Data", 
                    CeafDataNamespace);
                this.WriteXml(xmlWriter, options);
                xmlWriter.WriteEndElement();
            }
            return stringWriter.ToString();
        }

        /// <summary>
        /// Serializes the instance to a <see cref="MemoryStream"/>.
        /// </summary>
        /// <returns>A memory stream that must be disposed by the caller upon
        /// completion of usage.</returns>
        public System.IO.MemoryStream ToMemoryStream()
        {
            return this.ToMemoryStream(
                CeafSerializationOptions.Property
                | CeafSerializationOptions.Custom
                | CeafSerializationOptions.Metadata);
        }

        /// <summary>
        /// Serializes the instance to a <see cref="Stream"/>.
        /// </summary>
        /// <param name="options">The serialization options.</param>
        /// <returns>A memory stream of the instance.</returns>
        /// <remarks>The caller is responsible for disposing of the memory stream when
        /// it is finished.</remarks>
        public MemoryStream ToMemoryStream(CeafSerializationOptions options)
        {
            var resultMs = new MemoryStream();

            // The writer is disposed before the stream is rewound. XmlWriter disposal is
            // documented to close the underlying stream by default (CloseOutput is false), so the
            // stream returned to the caller is still open.
            using (XmlWriter xtw = XmlWriter.Create(resultMs))
            {
                // this is basically what the method ToXml does
                this.WriteXml(xtw, options);
                xtw.Flush();
            }

            // The stream is rewound so the caller reads from the first byte.
            resultMs.Seek(0, SeekOrigin.Begin);

            return resultMs;
        }

        /// <summary>
        /// Writes data to an <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">An XmlWriter into which the content of the class
        /// will be rendered.</param>
        public virtual void WriteXml(XmlWriter writer)
        {
            this.WriteXml(writer, 
                CeafSerializationOptions.Property
                | CeafSerializationOptions.Custom
                | CeafSerializationOptions.Metadata);
        }

        /// <summary>
        /// Writes data to an <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">An XmlWriter into which the content of the class
        /// will be rendered.</param>
        /// <param name="options">Serialization options.</param>
        public virtual void WriteXml(XmlWriter writer, 
            CeafSerializationOptions options)
        {
            #region Arg checks
            if (writer == null) throw new ArgumentNullException("writer");            
            #endregion
            
            // The "guid" attribute below always reads UniqueId, so writing an object that has no
            // unique id throws before any property data is written.
            writer.WriteStartElement(
                "Object", 
                CeafDataNamespace);

            writer.WriteAttributeString(
                "objType", 
                this.GarletorResourceToken.ObjectType);
            
            if (this.Id.HasValue)
                writer.WriteAttributeString("id",
                    this.Id.Value.ToString(CultureInfo.InvariantCulture));
                    
            // The guid is written in upper case with the invariant culture, so two objects with
            // the same id always produce the same text.
            writer.WriteAttributeString("guid",
                this.UniqueId.ToString().ToUpper(CultureInfo.InvariantCulture));
            
            // skip the root when serializing for storage transit
            if ((options & CeafSerializationOptions.SkipRootData) != CeafSerializationOptions.SkipRootData)
            {
                #region Important parent and organization nodes
                // parent and organization is necessary when not serialized for
                // storage transit, but for local storage.
                bool foundRecord = false;
                if (this.ParentId.HasValue)
                {
                    writer.WriteAttributeString("parentId",
                        this.ParentId.Value.ToString(CultureInfo.InvariantCulture));
                    foundRecord = true;
                }
                if (this.ParentGuid != Guid.Empty)
                {
                    writer.WriteAttributeString("parentGuid",
                        this.ParentGuid.ToString().ToUpper(CultureInfo.InvariantCulture));
                    if (!foundRecord) foundRecord = true;
                }
                if (!foundRecord)
                {
                    throw new InvalidOperationException(
                        "An object must specify it's parent.");
                }

                // The flag is reused here, so it has to be reset before the organisation check.
                // Without the reset, a parent match would let an object with no organisation pass.
                foundRecord = false;
                if (this.OrganizationId.HasValue)
                {
                    writer.WriteAttributeString("orgId",
                        this.OrganizationId.Value.ToString(CultureInfo.InvariantCulture));
                    foundRecord = true;
                }
                if (this.OrganizationGuid != Guid.Empty)
                {
                    writer.WriteAttributeString(
                        "orgGuid",
                        this.OrganizationGuid.ToString().ToUpper(CultureInfo.InvariantCulture));
                    if (!foundRecord) foundRecord = true;
                }
                if (!foundRecord)
                {
                    throw new InvalidOperationException(
                        "An object must specify the organization to which it belongs.");
                }
                #endregion
            }

            if (this.IsPrivate)
                writer.WriteAttributeString(
                    "private", "1");

            if (this.IsStatic)
                writer.WriteAttributeString(
                    "static",
                    "1");
            
            if (this.IsPending)
                writer.WriteAttributeString(
                    "pending",
                    "1");

            // The property set is written only when it holds values and the options do not skip
            // property data. Custom items are written separately below, so SkipPropertyData on its
            // own does not leave them out.
            if (this.PropertyManager.HasValues)
            {
                if ((options & CeafSerializationOptions.SkipPropertyData)
                        != CeafSerializationOptions.SkipPropertyData)
                {
                    this.PropertyManager.WriteXml(writer, options);
                }
            }    
    
            // Custom items are written on every call, whatever options are given. The options are
            // only passed on to the collection's writer.
            this.WriteCustomXml(writer, options);

            this.WriteMetadataXml(writer, options);
            
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the custom XML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="options">The options.</param>
        public virtual void WriteCustomXml(XmlWriter writer, CeafSerializationOptions options)
        {
            #region Arg checks
            if (writer == null) throw new ArgumentNullException("writer");
            #endregion

            // Nothing is written when there are no custom items.
            if (this.PropertyManager.CustomItems.Count > 0)
            {
                this.PropertyManager.CustomItems.WriteXml(writer,
                    options);
            }
        }

        /// <summary>
        /// Writes the metadata XML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="options">The options.</param>
        public virtual void WriteMetadataXml(XmlWriter writer, CeafSerializationOptions options)
        {
        }
        /// <summary>
        /// Reads data from an <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">An XmlReader with which the content of the class
        /// will be populated.</param>
        public virtual void ReadXml(XmlReader reader)
        {
            this.ReadXml(reader, 
                CeafSerializationOptions.Property
                | CeafSerializationOptions.Custom
                | CeafSerializationOptions.Metadata);
        }

        /// <summary>
        /// Reads data from an <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">An XmlReader with which the content of the class
        /// will be populated.</param>
        /// <param name="options">Serialization options.</param>
        public virtual void ReadXml(XmlReader reader, CeafSerializationOptions options)
        {
            if (reader == null) throw new ArgumentNullException("reader");

            // Every element in the stream is read, including elements nested inside a type the
            // switch does not match. Each known element is handed to its property type through
            // ReadSubtree. A String, Integer, Bit, Date, Cost, RelatedObject, PickList, Tag,
            // Audit, Custom or Definition element is matched only in the data namespace; any other
            // element throws.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        #region Element node
                        // The Object element also hits this branch when it is met again, so a
                        // second Object element in the same stream overwrites the attributes
                        // already read.
                        if (reader.IsStartElement("Object", CeafDataNamespace))
                        {
                            #region Read object attributes

                            /*
                             * Workbench/General/CeafObject.xsd:
                                <xs:complexType name="CeafObject.M.T">
                                    <xs:attribute name="objType" type="GUID.M.T" use="required" />
                                    <xs:attribute name="id" type="xs:int" use="optional" />
                                    <xs:attribute name="guid" type="GUID.M.T" use="optional" />
                                    <xs:attribute name="parentId" type="xs:int" use="optional" />
                                    <xs:attribute name="parentGuid" type="GUID.M.T" use="optional" />
                                    <xs:attribute name="orgId" type="xs:int" use="optional" />
                                    <xs:attribute name="orgGuid" type="GUID.M.T" use="optional" />
                                </xs:complexType>
                            */
                            this._readObjectAttributes(reader, options);
                            #endregion
                        }
                        else if (reader.IsStartElement(
                            "String", CeafDataNamespace))
                        {
                            var t = new CeafString();
                            t.ReadXml(reader.ReadSubtree());
                            // Items are added with false. Judging by the matching calls, this
                            // keeps values read from XML from being taken as new or modified
                            // changes.
                            this.PropertyManager.StringItems.Add(t, false);
                        }
                        else if (reader.IsStartElement(
                            "Integer", CeafDataNamespace))
                        {
                            var t = new CeafInt32();
                            t.ReadXml(reader.ReadSubtree());                            
                            this.PropertyManager.IntegerItems.Add(t, false);
                        }
                        else if (reader.IsStartElement(
                            "Bit", CeafDataNamespace))
                        {
                            var t = new CeafBoolean();
                            t.ReadXml(reader.ReadSubtree()); 
                            this.PropertyManager.BooleanItems.Add(t, false);
                        }
                        else if (reader.IsStartElement(
                            "Date", CeafDataNamespace))
                        {
                            var t = new CeafDate();
                            t.ReadXml(reader.ReadSubtree()); 
                            this.PropertyManager.DateItems.Add(t, false);
                        }
                        else if (reader.IsStartElement(
                            "Cost", CeafDataNamespace))
                        {
                            var t = new CeafMoney();
                            t.ReadXml(reader.ReadSubtree()); 
                            this.PropertyManager.MoneyItems.Add(t, false);
                        }
                        else if (reader.IsStartElement(
                            "RelatedObject", CeafDataNamespace))
                        {
                            var t = new CeafRelatedObject();
                            t.ReadXml(reader.ReadSubtree()); 
                            this.PropertyManager.RelatedObjectItems.Add(t, false);
                        }
                        else if (reader.IsStartElement(
                            "PickList", CeafDataNamespace))
                        {
                            var t = new CeafPickListItem();
                            t.ReadXml(reader.ReadSubtree());
                            this.PropertyManager.PickListItems.Add(t, false);
                        }
                        else if (reader.IsStartElement(
                            "Tag", CeafDataNamespace))
                        {
                            var t = new CeafTag();
                            t.ReadXml(reader.ReadSubtree());                            
                            this.PropertyManager.TagItems.Add(t, false);
                        }
                        else if (reader.IsStartElement(
                            "Audit", CeafDataNamespace))
                        {
                            var t = new CeafAudit();
                            t.ReadXml(reader.ReadSubtree());
                            this.PropertyManager.AuditItems.Add(t, false);
                        }
                        else if (reader.IsStartElement(
                            "Custom", CeafDataNamespace))
                        {
                            this.ReadCustomElementXml(reader.ReadSubtree());
                        }
                        else if (reader.IsStartElement(
                            "Definition", CeafDataNamespace))
                        {                            
                            // ReadMetadataElementXml throws NotSupportedException in this class,
                            // so any Definition element makes reading fail unless a subclass
                            // overrides it.
                            this.ReadMetadataElementXml(reader.ReadSubtree());
                        }
                        else
                        {
                            // The resource format string receives both a literal message and the
                            // element name as arguments. The text produced depends on which
                            // placeholders that resource uses.
                            throw new InvalidOperationException(string.Format(
                                CultureInfo.CurrentCulture, Resources.ElementUnsupportedException, 
                                "Element [{0}] not supported.", reader.Name));
                        }
                        break;
                        #endregion
                    case XmlNodeType.EndElement:
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the custom element.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public virtual void ReadCustomElementXml(XmlReader reader)
        {
            #region Arg checks
            if (reader == null) throw new ArgumentNullException("reader");
            #endregion

            // Only a Custom start element is read; on any other node this method does nothing.
            if (reader.IsStartElement("Custom",
                CeafDataNamespace))
            {
                var t = new CeafCustom();
                t.ReadXml(reader.ReadSubtree()); 
                this.PropertyManager.CustomItems.Add(t, false);
            }
        }

        /// <summary>
        /// Reads the metadata element.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <remarks>This method isn't supported.</remarks>
        public virtual void ReadMetadataElementXml(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The object attributes are read in a fixed order, and ObjectType has to be present.
        /// </summary>
        private void _readObjectAttributes(XmlReader reader, CeafSerializationOptions options)
        {
            #region Arg check
            if (reader == null) throw new ArgumentNullException("reader");
            #endregion
                       
            // ObjectType is set before it is checked, so a missing objType still overwrites the
            // previous value with null before the exception is thrown.
            this.ObjectType = reader.GetAttribute(
                "objType");
            if (string.IsNullOrEmpty(this.ObjectType))
            {
                throw new InvalidOperationException(string.Format(
                    CultureInfo.CurrentCulture, Resources.AttributeMissingException,
                    "objType",
                    "Object"));
            }
                        
            // int.Parse and the Guid constructor throw on malformed text. Only a missing or empty
            // attribute is skipped.
            string tmp = reader.GetAttribute("id");
            if (!string.IsNullOrEmpty(tmp))
                this.Id = int.Parse(tmp, CultureInfo.InvariantCulture);

            tmp= reader.GetAttribute("guid");
            // This goes through the UniqueId setter, so an object that is already in a container
            // is re-keyed to the id read from the XML.
            if (!string.IsNullOrEmpty(tmp))
                this.UniqueId = new Guid(tmp);
            
            // skip the root when serializing for storage transit
            if ((options & CeafSerializationOptions.SkipRootData) != CeafSerializationOptions.SkipRootData)
            {
                tmp = reader.GetAttribute("parentId");
                if (!string.IsNullOrEmpty(tmp))
                    this.ParentId = int.Parse(tmp, CultureInfo.InvariantCulture);
                tmp = reader.GetAttribute("parentGuid");
                if (!string.IsNullOrEmpty(tmp))
                    this.ParentGuid = new Guid(tmp);
                tmp = reader.GetAttribute("orgId");
                if (!string.IsNullOrEmpty(tmp))
                    this.OrganizationId = int.Parse(tmp, CultureInfo.InvariantCulture);
                tmp = reader.GetAttribute("orgGuid");
                if (!string.IsNullOrEmpty(tmp))
                    this.OrganizationGuid = new Guid(tmp);
            }

            // Only the presence of these attributes counts, not their value; "0" also sets the
            // flag. A missing attribute leaves the current flag as it is and never clears it.
            if (reader.GetAttribute("private") != null)
                this.IsPrivate = true;
            if (reader.GetAttribute("static") != null)
                this.IsStatic = true;
            if (reader.GetAttribute("pending") != null)
                this.IsPending = true;
        }
        
        #endregion
    }
}
