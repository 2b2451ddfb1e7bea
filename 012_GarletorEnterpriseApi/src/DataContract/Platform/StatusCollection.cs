using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using Garletor.Enterprise.Api.Platform;
using BelroTec.Utilities;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Status collection is a collection of Status Reports.
    /// </summary>
    public class StatusCollection : IStatusCollection, ICollection<IStatusReport>, IEnumerable<IStatusReport>, IEnumerable, IXmlSerializable
    {
        private List<IStatusReport> _reports;

        /// <summary>
        /// Constructor.
        /// </summary>
        public StatusCollection()
        {
            // Created eagerly, so Count, enumeration and WriteXml never meet a null list.
            _reports = new List<IStatusReport>();
        }

        #region IStatusCollection Members

        /// <summary>
        /// Gets execution status for the activator id.
        /// </summary>
        /// <param name="activatorId"></param>
        /// <returns></returns>
        public IStatusReport GetTaskStatusReport( Guid activatorId )
        {
            throw new Exception( "The method or operation is not implemented." );
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// See <see cref="ICollection{T}"/>
        /// </summary>
        public void Add( IStatusReport item )
        {
            // Duplicates and null entries are not rejected. A null entry would throw in WriteXml.
            _reports.Add( item );
        }

        /// <summary>
        /// See <see cref="ICollection{T}"/>
        /// </summary>
        public void Clear()
        {
            _reports.Clear();
        }

        /// <summary>
        /// See <see cref="ICollection{T}"/>
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains( IStatusReport item )
        {
            // Uses the report's own Equals. StatusReport does not override it, so this compares
            // references.
            return _reports.Contains( item );
        }

        /// <summary>
        /// See <see cref="ICollection{T}"/>
        /// </summary>
        public void CopyTo( IStatusReport[] array, int arrayIndex )
        {
            _reports.CopyTo( array, arrayIndex );
        }

        /// <summary>
        /// See <see cref="ICollection{T}"/>
        /// </summary>
        public int Count
        {
            get { return _reports.Count; }
        }

        /// <summary>
        /// See <see cref="ICollection{T}"/>
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// See <see cref="ICollection{T}"/>
        /// </summary>
        public bool Remove( IStatusReport item )
        {
            return _reports.Remove( item );
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// See <see cref="ICollection{T}"/>
        /// </summary>
        public IEnumerator<IStatusReport> GetEnumerator()
        {
            // Enumerates the live list, so adding or removing during enumeration throws
            // InvalidOperationException.
            return ( (IEnumerable<IStatusReport>)_reports ).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// See <see cref="ICollection{T}"/>
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Delegates to the generic enumerator so both paths behave the same.
            return ( (IEnumerable<IStatusReport>)this ).GetEnumerator();
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// For implementing interface <see cref="IXmlSerializable"/>, but not used.
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// <see cref="IXmlSerializable"/>
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml( XmlReader reader )
        {
            if( reader == null ) throw new ArgumentNullException( "reader" );

            // Reads until the reader is exhausted and adds a report for every Report start element
            // found, at any depth.
            while( reader.Read() )
            {
                if( reader.IsStartElement( "Report" ) )
                {
                    StatusReport report = new StatusReport();
                    // The subtree keeps the report from reading past its own end tag. The outer
                    // reader then moves on from that end tag.
                    report.ReadXml( reader.ReadSubtree() );
                    this.Add( report );
                }
            }
        }

        /// <summary>
        /// <see cref="IXmlSerializable"/>
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml( XmlWriter writer )
        {
            if( writer == null ) throw new ArgumentNullException( "writer" );

            // An empty collection writes no element at all, not an empty Status element.
            if( _reports.Count > 0 )
            {
                writer.WriteStartElement( "Status" );

                for( int i = 0; i < _reports.Count; i++ )
                    _reports[i].WriteXml( writer );

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Deserialize this instance.
        /// </summary>
        public static StatusCollection Create( string collectionXml )
        {
            return XmlUtil.Deserialize<StatusCollection>( collectionXml );
        }

        /// <summary>
        /// Serialize this instance.
        /// </summary>
        public string ToXml()
        {
            return XmlUtil.Serialize<StatusCollection>( this );
        }

        /// <summary>
        /// Overrides default implementation.
        /// </summary>
        public override string ToString()
        {
            // Serializes the whole collection, so this can be costly and throws whatever
            // serialization throws.
            return ToXml();
        }

        #endregion

        /// <summary>
        /// Returns an item at the specified index.
        /// </summary>
        public IStatusReport this[int index]
        {
            get
            {
                // List indexing, so an out-of-range index throws ArgumentOutOfRangeException.
                return _reports[index];
            }
        }
    }
}
