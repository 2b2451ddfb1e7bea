using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// Base class for object query definitions.
    /// </summary>
    abstract class CeafObjectTypeBase
    {
        string _objectType;

        private bool _includeAuditing;
        private bool _includeValidation;
        private bool _includeTags;
        private bool _excludeObjects;
        private bool _excludeRelatedObjects;
        /// <summary>
        /// Lists stay null until the first add; readers below check for null rather than for empty.
        /// </summary>
        private List<string> _definitionNames;
        private List<Guid> _objectGuids;
        private List<ICeafRelatedObjectType> _relatedObjects;
        private List<ICeafChildObjectType> _childObjects;
        private ICeafQueryLimit _limit;

        /// <summary>
        /// Default Constructor.
        /// </summary>
        protected CeafObjectTypeBase()
        {
        }

        public CeafObjectTypeBase(string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                throw new ArgumentNullException("objectType");
            }
            _objectType = objectType;
        }

        public CeafObjectTypeBase(string objectType, QueryOptions options)
            : this(objectType)
        {
            // The options are a flag set; each flag present sets its matching boolean to true.
            if ((options & QueryOptions.IncludeAuditing) == QueryOptions.IncludeAuditing)
            {
                _includeAuditing = true;
            }
            if ((options & QueryOptions.IncludeTags) == QueryOptions.IncludeTags)
            {
                _includeTags = true;
            }
            if ((options & QueryOptions.IncludeValidation) == QueryOptions.IncludeValidation)
            {
                _includeValidation = true;
            }
            if ((options & QueryOptions.ExcludeObjects) == QueryOptions.ExcludeObjects)
            {
                _excludeObjects = true;
            }
            if ((options & QueryOptions.ExcludeRelatedObjects) == QueryOptions.ExcludeRelatedObjects)
            {
                _excludeRelatedObjects = true;
            }
        }

        /// <summary>
        /// Adds a definition name to the list of names to include in the query.
        /// </summary>
        public void AddDefinition(string definitionName)
        {
            // if the list has not been initializes, do so here
            if (_definitionNames == null)
            {
                _definitionNames = new List<string>(1);
            }
            // only add the definition if one does not already exist
            if (!_definitionNames.Contains(definitionName))
            {
                _definitionNames.Add(definitionName);
            }
        }

        /// <summary>
        /// Removes a definition name from the names to include in the query.
        /// </summary>
        public bool RemoveDefinition(string definitionName)
        {
            return _definitionNames != null && _definitionNames.Remove(definitionName);
        }

        /// <summary>
        /// Adds an object identifier to the list of objects to include.  Only applicable on top-level object types.
        /// </summary>
        public void AddObject(Guid objectId)
        {
            // if the list has not been initializes, do so here
            if (_objectGuids == null)
            {
                _objectGuids = new List<Guid>(1);
            }
            // only add the objectId if it does not already exist
            if (!_objectGuids.Contains(objectId))
            {
                _objectGuids.Add(objectId);
            }
        }

        /// <summary>
        /// Removes an object identifier from the list of objects to include.
        /// </summary>
        public bool RemoveObject(Guid objectId)
        {
            return _objectGuids != null && _objectGuids.Remove(objectId);
        }

        /// <summary>
        /// Adds a new <see cref="ICeafRelatedObjectType"/> instance to the collection of related objects.
        /// </summary>
        public void AddRelatedObjectType(ICeafRelatedObjectType relatedObject)
        {
            // if the list has not been initializes, do so here
            if (_relatedObjects == null)
            {
                _relatedObjects = new List<ICeafRelatedObjectType>(1);
            }
            // only add the relatedObject if it does not already exist
            if (!_relatedObjects.Contains(relatedObject))
            {
                _relatedObjects.Add(relatedObject);
            }
        }

        public bool RemoveRelatedObjectType(ICeafRelatedObjectType relatedObject)
        {
            return _relatedObjects != null && _relatedObjects.Remove(relatedObject);
        }

        /// <summary>
        /// Adds a new <see cref="ICeafChildObjectType"/> instance to the collection of child objects.
        /// </summary>
        public void AddChildObjectType(ICeafChildObjectType childObject)
        {
            // if the list has not been initializes, do so here
            if (_childObjects == null)
            {
                _childObjects = new List<ICeafChildObjectType>(1);
            }
            // only add the childObject if it does not already exist
            if (!_childObjects.Contains(childObject))
            {
                _childObjects.Add(childObject);
            }
        }

        /// <summary>
        /// Removes the specified child object from the collection of objects to include.
        /// </summary>
        public bool RemoveChildObjectType(ICeafChildObjectType childObject)
        {
            return _childObjects != null && _childObjects.Remove(childObject);
        }

        public void SetOptions(QueryOptions options)
        {
            // Only turns flags on; a flag already set stays set even if options leaves it out, so
            // clearing needs the individual property setters.
            if ((options & QueryOptions.IncludeAuditing) == QueryOptions.IncludeAuditing)
            {
                _includeAuditing = true;
            }
            if ((options & QueryOptions.IncludeValidation) == QueryOptions.IncludeValidation)
            {
                _includeValidation = true;
            }
            if ((options & QueryOptions.IncludeTags) == QueryOptions.IncludeTags)
            {
                _includeTags = true;
            }
            if ((options & QueryOptions.ExcludeObjects) == QueryOptions.ExcludeObjects)
            {
                _excludeObjects = true;
            }
            if ((options & QueryOptions.ExcludeRelatedObjects) == QueryOptions.ExcludeRelatedObjects)
            {
                _excludeRelatedObjects = true;
            }
        }

        #region ICeafObjectTypeBase Members

        /// <summary>
        /// Gets or sets the object type to include.
        /// </summary>
        public string ObjectType
        {
            get
            {
                return _objectType;
            }
            set
            {
                _objectType = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to include auditing data.
        /// </summary>
        public bool IncludeAuditing
        {
            get
            {
                return _includeAuditing;
            }
            set
            {
                _includeAuditing = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to include tags.
        /// </summary>
        public bool IncludeTags
        {
            get
            {
                return _includeTags;
            }
            set
            {
                _includeTags = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to include validation results.
        /// </summary>
        public bool IncludeValidation
        {
            get
            {
                return _includeValidation;
            }
            set
            {
                _includeValidation = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to exclude object data.
        /// </summary>
        public bool ExcludeObjects
        {
            get
            {
                return _excludeObjects;
            }
            set
            {
                _excludeObjects = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to exclude related objects.
        /// </summary>
        public bool ExcludeRelatedObjects
        {
            get
            {
                return _excludeRelatedObjects;
            }
            set
            {
                _excludeRelatedObjects = value;
            }
        }

        /// <summary>
        /// Gets an array containing all the definition names to include.
        /// </summary>
        public string[] DefinitionNames
        {
            get
            {
                if (_definitionNames != null)
                {
                    // Returns a copy, so changing the array does not change the query.
                    return _definitionNames.ToArray();
                }
                return new string[0];
            }
        }

        /// <summary>
        /// Gets an array containing all the object identifiers.
        /// </summary>
        public Guid[] ObjectIds
        {
            get
            {
                if (_objectGuids != null)
                {
                    return _objectGuids.ToArray();
                }
                return new Guid[0];
            }
        }

        /// <summary>
        /// Returns null rather than an empty array when nothing was added; WriteXml checks for this
        /// before writing.
        /// </summary>
        public ICeafRelatedObjectType[] RelatedObjectTypes
        {
            get
            {
                if (_relatedObjects != null)
                {
                    return _relatedObjects.ToArray();
                }
                return null;
            }
        }

        public ICeafChildObjectType[] ChildObjectTypes
        {
            get
            {
                if (_childObjects != null)
                {
                    return _childObjects.ToArray();
                }
                return null;
            }
        }

        public ICeafQueryLimit Limit
        {
            get
            {
                return _limit;
            }
            set
            {
                _limit = value;
            }
        }

        #endregion

        /// <summary>
        /// Writes the type and attributes of this instance.
        /// </summary>        
        protected void WriteTypeAndOptions(XmlWriter writer)
        {
            writer.WriteAttributeString("type", _objectType);

            if (_includeAuditing)
            {
                writer.WriteAttributeString("includeAuditing", "1");
            }
            if (_includeValidation)
            {
                writer.WriteAttributeString("includeValidation", "1");
            }
            if (_includeTags)
            {
                writer.WriteAttributeString("includeTags", "1");
            }
            if (_excludeObjects)
            {
                writer.WriteAttributeString("excludeObjects", "1");
            }
            if (_excludeRelatedObjects)
            {
                writer.WriteAttributeString("excludeRelatedObjects", "1");
            }
        }

        /// <summary>
        /// Writes the list of requested definition names.
        /// </summary>
        protected void WriteDefinitionNames(XmlWriter writer)
        {
            if (_definitionNames != null)
            {
                // Goes through the DefinitionNames property, so the names are copied into an array
                // before writing.
                foreach (string definitionName in this.DefinitionNames)
                {
                    // Child elements are written without a namespace argument, so they take the
                    // namespace in scope from the enclosing element.
                    writer.WriteStartElement("def");
                    writer.WriteAttributeString("name", definitionName);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the list of request objects.
        /// </summary>
        protected void WriteObjectGuids(XmlWriter writer)
        {
            if (_objectGuids != null)
            {
                foreach (Guid objectId in _objectGuids)
                {
                    writer.WriteStartElement("obj");
                    // GUIDs are written in the default lowercase form; ReadObject's Guid
                    // constructor accepts either case.
                    writer.WriteAttributeString("guid", objectId.ToString());
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the list of requested related objects.
        /// </summary>
        protected void WriteRelatedObjects(XmlWriter writer)
        {
            if (_relatedObjects != null)
            {
                // The loop casts each item to the concrete type, so a different
                // ICeafRelatedObjectType implementation added through AddRelatedObjectType throws
                // InvalidCastException here.
                foreach (CeafRelatedObjectType relatedObjectType in _relatedObjects)
                {
                    relatedObjectType.WriteXml(writer);
                }
            }
        }

        /// <summary>
        /// Writes the list of requested child objects.
        /// </summary>
        protected void WriteChildObjects(XmlWriter writer)
        {
            if (_childObjects != null)
            {
                // Same cast rule as for related objects: only CeafChildObjectType instances can be
                // written.
                foreach (CeafChildObjectType childObjectType in _childObjects)
                {
                    childObjectType.WriteXml(writer);
                }
            }
        }

        /// <summary>
        /// Writes the limit of this instance.
        /// </summary>
        protected void WriteLimit(XmlWriter writer)
        {
            if (_limit != null)
            {
                ((IXmlSerializable)_limit).WriteXml(writer);
            }
        }

        /// <summary>
        /// Reads the attribute of this instance.
        /// </summary>
        protected void ReadTypeAndOptions(XmlReader reader)
        {
            // A missing type attribute leaves ObjectType null rather than throwing.
            _objectType = reader.GetAttribute("type");

            // Any non-empty value sets the flag, which matches the "1" that WriteTypeAndOptions
            // writes.
            if (!string.IsNullOrEmpty(reader.GetAttribute("includeAuditing")))
            {
                _includeAuditing = true;
            }
            if (!string.IsNullOrEmpty(reader.GetAttribute("includeValidation")))
            {
                _includeValidation = true;
            }
            if (!string.IsNullOrEmpty(reader.GetAttribute("includeTags")))
            {
                _includeTags = true;
            }
            if (!string.IsNullOrEmpty(reader.GetAttribute("excludeObjects")))
            {
                _excludeObjects = true;
            }
            if (!string.IsNullOrEmpty(reader.GetAttribute("excludeRelatedObjects")))
            {
                _excludeRelatedObjects = true;
            }
        }

        /// <summary>
        /// Reads a single definition name.
        /// </summary>
        protected void ReadDefinitionName(XmlReader reader)
        {
            if (reader.IsStartElement("def", "http://schemas.garletor.com/2008/CeafQuery"))
            {
                this.AddDefinition(reader.GetAttribute("name"));
            }
        }

        /// <summary>
        /// Reads a single object identifier.
        /// </summary>
        protected void ReadObject(XmlReader reader)
        {
            if (!string.IsNullOrEmpty(reader.GetAttribute("guid")))
            {
                // A guid that is not well formed throws FormatException.
                Guid objGuid = new Guid(reader.GetAttribute("guid"));
                // if the list has not been initializes, do so here
                if (_objectGuids == null)
                {
                    _objectGuids = new List<Guid>(1);
                }
                // only add the objectId if it does not already exist
                if (!_objectGuids.Contains(objGuid))
                {
                    _objectGuids.Add(objGuid);
                }
            }
        }

        /// <summary>
        /// Reads a single <see cref="CeafRelatedObjectType"/>
        /// </summary>
        protected void ReadRelatedObjectType(XmlReader reader)
        {
            // Each instance read from XML is new, so under reference equality the Contains check
            // never finds a duplicate.
            CeafRelatedObjectType relatedObjectType = CeafRelatedObjectType.Create(reader);
            if (_relatedObjects == null)
            {
                _relatedObjects = new List<ICeafRelatedObjectType>(1);
            }
            if (!_relatedObjects.Contains(relatedObjectType))
            {
                _relatedObjects.Add(relatedObjectType);
            }
        }

        /// <summary>
        /// Reads a single <see cref="CeafChildObjectType"/>
        /// </summary>
        protected void ReadChildObjectType(XmlReader reader)
        {
            CeafChildObjectType childObjectType = CeafChildObjectType.Create(reader);
            if (_childObjects == null)
            {
                _childObjects = new List<ICeafChildObjectType>(1);
            }
            if (!_childObjects.Contains(childObjectType))
            {
                _childObjects.Add(childObjectType);
            }
        }
    }
}
