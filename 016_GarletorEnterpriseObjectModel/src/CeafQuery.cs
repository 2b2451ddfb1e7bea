using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;
using BelroTec.Utilities;
using System.IO;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// Holds one search request and reads or writes it as a Query element in the CeafQuery
    /// namespace. Object types are keyed by their ObjectType string, so each type can appear at
    /// most once.
    /// </summary>
    internal class CeafQuery: ICeafQuery, IXmlSerializable
    {
        #region Fields (8) 

        private SearchScope _searchScope;
        private bool _includeDefinitions;
        private bool _includeTimestamps;
        private bool _includeParentData;
        private bool _includeUnassociatedRelatedObjects;
        private Guid _parentId;
        private Guid _orgId;
        private Dictionary<String, ICeafObjectType> _ceafObjectTypes;

        #endregion Fields 

        #region Constructors (4) 

        /// <summary>
        /// Create from a ceaf:Query xml element content
        /// </summary>
        /// <param name="reader">XmlReader positioned at Query element</param>
        private CeafQuery(XmlReader reader)
        {
            // All fields start at their defaults before reading, so flags and ids missing from the
            // element stay false or Guid.Empty.
            ReadXml(reader);
        }
        
        /// <summary>
        /// Construct based on a search scope
        /// </summary>
        /// <param name="scope">The scope search is performed on</param>
        private CeafQuery(SearchScope scope, bool includeDefinitions, bool includeTimestamps, bool includeParentData, bool includeUnassociatedRelatedObjects)
        {
            _searchScope = scope;
            _includeDefinitions = includeDefinitions;
            _includeTimestamps = includeTimestamps;
            _includeParentData = includeParentData;
            _includeUnassociatedRelatedObjects = includeUnassociatedRelatedObjects;
        }
        /// <summary>
        /// Defaults to the System scope with every include flag off and no parent or organization
        /// id.
        /// </summary>
        public CeafQuery()
            : this(SearchScope.System, false, false, false, false)
        {

        }
        public CeafQuery(SearchScope scope)
            : this(scope, false, false, false, false)
        {

        }
        
        #endregion Constructors 

        #region Properties (8) 

        /// <summary>
        /// Search scope
        /// </summary>
        public SearchScope SearchScope
        {
            get { return _searchScope; }
            set { _searchScope = value; }
        }

        /// <summary>
        /// Optional. Gets or sets the Include definitions flag of the query.
        /// </summary>
        public bool IncludeDefinitions
        {
            get { return _includeDefinitions; }
            set { _includeDefinitions = value; }
        }

        /// <summary>
        /// Optional. Gets or sets the include Modification Information (Created, Modified on/by) flag of the query.
        /// </summary>
        public bool IncludeTimestamps
        {
            get { return _includeTimestamps; }
            set { _includeTimestamps = value; }
        }

        /// <summary>
        /// Optional. Gets or sets the Include the Parent Data flag of the query.
        /// </summary>
        public bool IncludeParentData
        {
            get { return _includeParentData; }
            set { _includeParentData = value; }
        }

        /// <summary>
        /// Optional. Gets or sets the Include objects related to Parent Data but not directly associated flag of the query.
        /// </summary>
        public bool IncludeUnassociatedRelatedObjects
        {
            get { return _includeUnassociatedRelatedObjects; }
            set { _includeUnassociatedRelatedObjects = value; }
        }

        /// <summary>
        /// Optional. Gets or sets the parent id of the query.
        /// </summary>
        public Guid ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }

        /// <summary>
        /// Optional. Gets or sets the Organization id within which the objects should be returned.
        /// </summary>
        public Guid OrganizationId
        {
            get { return _orgId; }
            set { _orgId = value; }
        }

        /// <summary>
        /// Gets the query object types, keyed by object type.
        /// </summary>
        public IDictionary<String, ICeafObjectType> ObjectTypes
        {
            get
            {
                if(this._ceafObjectTypes == null)
                {
                    // Created on first access, so a query that never touches object types writes
                    // no objType children.
                    this._ceafObjectTypes = new Dictionary<String, ICeafObjectType>(0);
                }
                return this._ceafObjectTypes;
            }
        }

        #endregion Properties 

        #region Public methods (4) 

        /// <summary>
        /// Add an object type to this query.
        /// </summary>
        /// <param name="ceafObjectType"></param>
        public void AddObjectType(ICeafObjectType ceafObjectType)
        {
            if (ceafObjectType == null)
            {
                throw new ArgumentNullException("ceafObjectType");
            }
            // Dictionary.Add throws ArgumentException when an object type with the same ObjectType
            // key is already present.
            ObjectTypes.Add(ceafObjectType.ObjectType, ceafObjectType);
        }
        
        /// <summary>
        /// Output the query as an XML string.
        /// </summary>
        /// <returns></returns>
        public String ToXml()
        {
            // The writer is disposed before the StringWriter is read, which flushes any buffered
            // output into it.
            StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
            using (XmlWriter writer = XmlWriter.Create(sw))
            {
                this.WriteXml(writer);
            }
            return sw.ToString();
        }
        
        /// <summary>
        /// Create a query from an XML string.
        /// </summary>
        /// <param name="queryXml">The XML query document</param>
        public static ICeafQuery Create(String queryXml)
        {
            return XmlUtil.Deserialize<CeafQuery>(queryXml);
        }
        
        /// <summary>
        /// Create a query from an XmlReader.
        /// </summary>
        /// <param name="reader">The XmlReader to read from</param>
        public static ICeafQuery Create(XmlReader reader)
        {
            return new CeafQuery(reader);
        }

        #endregion Public methods 

        #region IXmlSerializable Members (3) 

        /// <summary>
        /// Returns null because the element shape is defined by ReadXml and WriteXml rather than by
        /// a schema.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // A do-while loop is used so the element the reader is already on is examined before
            // the first Read. This lets a reader positioned on Query pick up its attributes, and
            // reading stops after the end of the element the reader started on.
            reader.MoveToContent();
            int startDepth = reader.Depth;
            bool isEmpty = reader.IsEmptyElement;
            do
            {
                if (reader.IsStartElement("Query", "http://schemas.garletor.com/2008/CeafQuery"))
                {
                    // searchScope is required and must match an enum name or number. A missing
                    // attribute passes null to Enum.Parse, which throws.
                    _searchScope = (SearchScope)(Enum.Parse(typeof(SearchScope), reader.GetAttribute("searchScope")));

                    // Any non-empty value turns the flag on, so "0" or "false" also count as true.
                    // The writer only ever writes "1".
                    if(!String.IsNullOrEmpty(reader.GetAttribute("includeDefinitions")))
                    {
                        _includeDefinitions = true;
                    }

                    if(!String.IsNullOrEmpty(reader.GetAttribute("includeTimestamps")))
                    {
                        _includeTimestamps = true;
                    }

                    if(!String.IsNullOrEmpty(reader.GetAttribute("includeParentData")))
                    {
                        _includeParentData = true;
                    }

                    if(!String.IsNullOrEmpty(reader.GetAttribute("includeUnassociatedRelatedObjects")))
                    {
                        _includeUnassociatedRelatedObjects = true;
                    }

                    if (!String.IsNullOrEmpty(reader.GetAttribute("parentId")))
                    {
                        // The Guid constructor throws FormatException when the text is not a valid
                        // Guid.
                        _parentId = new Guid(reader.GetAttribute("parentId"));
                    }

                    if (!String.IsNullOrEmpty(reader.GetAttribute("orgId")))
                    {
                        _orgId = new Guid(reader.GetAttribute("orgId"));
                    }
                }
                else if (reader.IsStartElement("objType", "http://schemas.garletor.com/2008/CeafQuery"))
                {
                    // ReadSubtree limits the object type reader to this objType element. A
                    // repeated object type throws on Add.
                    CeafObjectType objType = CeafObjectType.Create(reader.ReadSubtree());
                    ObjectTypes.Add(objType.ObjectType, objType);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == startDepth)
                {
                    // IsStartElement has moved past any whitespace, so the end tag is seen here.
                    break;
                }
            } while (!isEmpty && reader.Read());
            if (isEmpty || reader.NodeType == XmlNodeType.EndElement)
            {
                reader.Read();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            
            writer.WriteStartElement("Query", "http://schemas.garletor.com/2008/CeafQuery");

            // Writes the enum name, which is what ReadXml parses back.
            writer.WriteAttributeString("searchScope", Enum.GetName(typeof(SearchScope), _searchScope));
            
            if(_includeDefinitions)
            {
                writer.WriteAttributeString("includeDefinitions", "1");
            }

            if(_includeTimestamps)
            {
                writer.WriteAttributeString("includeTimestamps", "1");
            }

            if(_includeParentData)
            {
                writer.WriteAttributeString("includeParentData", "1");
            }

            if(_includeUnassociatedRelatedObjects)
            {
                writer.WriteAttributeString("includeUnassociatedRelatedObjects", "1");
            }

            // Guid.Empty means not set, so no attribute is written and a round trip leaves the id
            // empty.
            if(!_parentId.Equals(Guid.Empty))
            {
                writer.WriteAttributeString("parentId", _parentId.ToString());
            }

            if(!_orgId.Equals(Guid.Empty))
            {
                writer.WriteAttributeString("orgId", _orgId.ToString());
            }

            if (_ceafObjectTypes != null)
            {
                // Each value is cast to the concrete CeafObjectType. An ICeafObjectType of any
                // other type throws InvalidCastException.
                foreach (CeafObjectType objType in this.ObjectTypes.Values)
                {
                    objType.WriteXml(writer);
                }
            }

            writer.WriteEndElement();
        }

        #endregion IXmlSerializable Members 
    } 
}
