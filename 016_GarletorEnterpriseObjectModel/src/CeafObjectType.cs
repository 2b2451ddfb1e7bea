using System;
using System.Collections.Generic;
using System.Xml;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary> 
    /// Represents a type in the Ceaf.  Allows for building a query of complex objects
    /// structure by type (e.g. TaskExecution, Customer, Project).
    /// </summary>
    internal class CeafObjectType : CeafObjectTypeBase, ICeafObjectType, ICeafObjectTypeBase, IXmlSerializable
    {
        // the XML namespace of the query elements
        private const string CeafQueryNamespace = "http://schemas.garletor.com/2008/CeafQuery";

        // the filters that are part of this object type
        private List<ICeafQueryFilterBase> _filters;

        /// <summary>
        /// Creates a CeafObjectType.
        /// </summary>
        public CeafObjectType()
            : base()
        {
        }

        /// <summary>
        ///  Creates a CeafObjectType for the specified type.
        /// </summary>
        /// <param name="objectType">The object type to use for this object.</param>
        public CeafObjectType(string objectType)
            : base(objectType)
        {
        }

        /// <summary>
        ///  Creates a CeafObjectType for the specified type and query options.
        /// </summary>
        /// <param name="objectType">The object type to use for this object.</param>
        /// <param name="options">The query options to use for this object.</param>
        public CeafObjectType(string objectType, QueryOptions options)
            : base(objectType, options)
        {
        }

        /// <summary>
        /// Private so that Create is the way to build an instance from XML.
        /// </summary>
        private CeafObjectType(XmlReader reader)
            : this()
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            this.ReadXml(reader);
        }

        /// <summary>
        /// Creates a CeafObjectType off the specified reader.
        /// </summary>
        /// <param name="reader">The reader to read off the CeafObjectType.</param>
        /// <returns>A newly created query object.</returns>
        public static CeafObjectType Create(XmlReader reader)
        {
            return new CeafObjectType(reader);
        }

        /// <summary>
        /// Adds a filter to this CeafObjectType.
        /// </summary>
        /// <param name="filter">The filter to add.</param>
        public void AddFilter(ICeafQueryFilterBase filter)
        {
            if (_filters == null)
            {
                // The list is created only on first use, so _filters stays null for a type without
                // filters. WriteXml and RemoveFilter both allow for that.
                _filters = new List<ICeafQueryFilterBase>(1);
            }

            // Neither duplicates nor null are rejected. A duplicate filter is written twice.
            _filters.Add(filter);
        }

        /// <summary>
        /// Removes the filter from this CeafObjectType.
        /// </summary>
        /// <param name="filter">Thefilter to remove.</param>
        /// <returns>True if the filter was removed.</returns>
        public bool RemoveFilter(ICeafQueryFilterBase filter)
        {
            // Returns false when no filter has ever been added.
            return (_filters != null) ? _filters.Remove(filter) : false;
        }

        #region XmlSerializable implementation

        /// <summary>
        /// Returns a null schema.
        /// </summary>
        /// <returns>A null schema.</returns>
        public XmlSchema GetSchema()
        {
            // Null means no schema is supplied for this type.
            return (null);
        }

        /// <summary>
        /// Read a CeafObjectType off an XML reader.
        /// </summary>
        /// <param name="reader">The reader to read the CeafObjectType off.</param>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Read() moves forward before each check, so the node the reader is on at entry is
            // never examined. The loop runs until the reader is exhausted, and elements outside
            // the query namespace are ignored.
            while (reader.Read())
            {
                if (reader.IsStartElement("objType", CeafQueryNamespace))
                {
                    ReadTypeAndOptions(reader);
                }
                else if (reader.IsStartElement("def", CeafQueryNamespace))
                {
                    ReadDefinitionName(reader);
                }
                else if (reader.IsStartElement("obj", CeafQueryNamespace))
                {
                    ReadObject(reader);
                }
                else if (reader.IsStartElement("relObjType", CeafQueryNamespace))
                {
                    // The subtree keeps the related type's nested filters and limits from being
                    // read into this object type. Read() puts the subtree on the relObjType
                    // element itself, and an element it cannot move onto is skipped.
                    XmlReader subtree = reader.ReadSubtree();
                    if (subtree.Read())
                    {
                        ReadRelatedObjectType(subtree);
                    }
                }
                else if (reader.IsStartElement("childObjType", CeafQueryNamespace))
                {
                    XmlReader subtree = reader.ReadSubtree();
                    if (subtree.Read())
                    {
                        // The subtree keeps the child type's nested filters and limits from being
                        // read into this object type.
                        ReadChildObjectType(subtree);
                    }
                }
                else if (reader.IsStartElement("stringFilter", CeafQueryNamespace))
                {
                    if (_filters == null)
                    {
                        _filters = new List<ICeafQueryFilterBase>(1);
                    }

                    // Each filter reads only its own subtree, and filters are added in document
                    // order, which is the order WriteXml writes them back in.
                    _filters.Add(CeafQueryStringFilter.Create(reader.ReadSubtree()));
                }
                else if (reader.IsStartElement("relatedObjectFilter", CeafQueryNamespace))
                {
                    if (_filters == null)
                    {
                        _filters = new List<ICeafQueryFilterBase>(1);
                    }

                    _filters.Add(CeafQueryRelatedObjectFilter.Create(reader.ReadSubtree()));
                }
                else if (reader.IsStartElement("picklistFilter", CeafQueryNamespace))
                {
                    if (_filters == null)
                    {
                        _filters = new List<ICeafQueryFilterBase>(1);
                    }

                    _filters.Add(CeafQueryPickListFilter.Create(reader.ReadSubtree()));
                }
                else if (reader.IsStartElement("integerFilter", CeafQueryNamespace))
                {
                    if (_filters == null)
                    {
                        _filters = new List<ICeafQueryFilterBase>(1);
                    }

                    _filters.Add(CeafQueryIntegerFilter.Create(reader.ReadSubtree()));
                }
                else if (reader.IsStartElement("dateFilter", CeafQueryNamespace))
                {
                    if (_filters == null)
                    {
                        _filters = new List<ICeafQueryFilterBase>(1);
                    }

                    _filters.Add(CeafQueryDateFilter.Create(reader.ReadSubtree()));
                }

                else if (reader.IsStartElement("bitFilter", CeafQueryNamespace))
                {
                    if (_filters == null)
                    {
                        _filters = new List<ICeafQueryFilterBase>(1);
                    }

                    _filters.Add(CeafQueryBooleanFilter.Create(reader.ReadSubtree()));
                }
                else if (reader.IsStartElement("auditFilter", CeafQueryNamespace))
                {
                    if (_filters == null)
                    {
                        _filters = new List<ICeafQueryFilterBase>(1);
                    }

                    _filters.Add(CeafQueryAuditFilter.Create(reader.ReadSubtree()));
                }
                else if (reader.IsStartElement("limit", CeafQueryNamespace))
                {
                    // Each limit element replaces the previous one, so the last limit in the
                    // document wins.
                    this.Limit = CeafQueryLimit.Create(reader.ReadSubtree());
                }
            }
        }

        /// <summary>
        /// Writes the CeafObjectType to the writer.
        /// </summary>
        /// <param name="writer">The writer to use.</param>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // root
            writer.WriteStartElement("objType", CeafQueryNamespace);

            // write out type and its options
            WriteTypeAndOptions(writer);

            // limit is special
            WriteLimit(writer);

            // definition names
            WriteDefinitionNames(writer);

            // object guids
            WriteObjectGuids(writer);

            // filters
            if (null != _filters)
            {
                // Every filter must also implement IXmlSerializable. Any other filter type throws
                // InvalidCastException here, and a null filter throws NullReferenceException on
                // the next line.
                foreach (IXmlSerializable filter in _filters)
                {
                    filter.WriteXml(writer);
                }
            }

            // nested objects
            if (null != this.RelatedObjectTypes)
            {
                // Related types are written after the filters and before the child types, all
                // inside the objType root element.
                WriteRelatedObjects(writer);
            }

            // child objects
            if (null != this.ChildObjectTypes)
            {
                WriteChildObjects(writer);
            }

            // end root
            writer.WriteEndElement();
        }

        #endregion
    }
}
