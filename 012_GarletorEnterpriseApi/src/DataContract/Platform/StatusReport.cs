/*
 * Carries one execution status report: a unique id plus a parameter bag, with the error flag and
 * exception details kept as named entries in that bag rather than as fields. Those values
 * therefore reach XML only through the nested Parameters element inside a Report element that
 * carries a uniqueId attribute. StatusCollection reads each Report subtree into a new instance and
 * writes its reports back in list order through WriteXml.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Platform;
using BelroTec.Security;
using BelroTec.Utilities;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Information about execution status.
    /// </summary>
    public class StatusReport : IStatusReport, IXmlSerializable
    {
        private Guid _uniqueId;
        /// <summary>
        /// Stays null until the Parameters property is read or assigned; WriteXml checks this
        /// field, so an untouched report writes no Parameters element.
        /// </summary>
        private IParameters _parameters;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public StatusReport()
        {
        }

        /// <summary>
        /// Unique Id of the status report.
        /// </summary>
        public Guid UniqueId
        {
            get
            {
                return _uniqueId;
            }

            set
            {
                _uniqueId = value;
            }
        }

        /// <summary>
        /// See <see cref="IStatusReport"/>
        /// </summary>
        public IParameters Parameters
        {
            get
            {
                // Creating the bag here lets every getter and setter below work on a fresh report;
                // the first such call allocates it.
                if( _parameters == null )
                {
                    _parameters = new Parameters();
                }
                return _parameters;
            }

            set
            {
                _parameters = value;
            }
        }

        /// <summary>
        /// See <see cref="IStatusReport"/>
        /// </summary>
        public bool IsError
        {
            get
            {
                // Parameters upper-cases keys, so any casing of this name matches. A missing entry
                // gives false, and an entry stored under another type fails the cast to
                // Parameter<bool> with InvalidCastException.
                return this.Parameters.GetBoolean( "isError" );
            }

            set
            {
                this.Parameters.SetValue( "isError", value );
            }
        }
        /// <summary>
        /// See <see cref="IStatusReport"/>
        /// </summary>
        public string ExceptionMessage
        {
            get
            {
                // A missing entry gives null.
                return this.Parameters.GetString( "executionExMessage" );
            }

            set
            {
                // A null value throws ArgumentNullException from the string overload of SetValue;
                // the other exception setters behave the same way.
                this.Parameters.SetValue( "executionExMessage", value );
            }
        }
        /// <summary>
        /// See <see cref="IStatusReport"/>
        /// </summary>
        public string ExceptionSource
        {
            get
            {
                return this.Parameters.GetString( "executionExSource" );
            }

            set
            {
                this.Parameters.SetValue( "executionExSource", value );
            }
        }
        /// <summary>
        /// See <see cref="IStatusReport"/>
        /// </summary>
        public string ExceptionStack
        {
            get
            {
                return this.Parameters.GetString( "executionExStack" );
            }

            set
            {
                this.Parameters.SetValue( "executionExStack", value );
            }
        }
        /// <summary>
        /// See <see cref="IStatusReport"/>
        /// </summary>
        public string ExceptionType
        {
            get
            {
                return this.Parameters.GetString( "executionExType" );
            }

            set
            {
                this.Parameters.SetValue( "executionExType", value );
            }
        }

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
        /// See <see cref="IXmlSerializable"/>
        /// </summary>
        public void ReadXml( XmlReader reader )
        {
            if( reader == null ) throw new ArgumentNullException( "reader" );
            // Tests the current node before the first Read, so a reader already on the Report
            // start tag still has its id taken.
            do
            {
                if( reader.IsStartElement( "Report" ) )
                {
                    // The Guid constructor throws ArgumentNullException if the attribute is
                    // missing and FormatException if it is malformed.
                    _uniqueId = new Guid( reader.GetAttribute( "uniqueId" ) );
                }
                else if( reader.IsStartElement( "Parameters" ) )
                {
                    // Entries are added to the existing bag, and a name already present makes
                    // Parameters.ReadXml throw from Dictionary.Add.
                    this.Parameters.ReadXml( reader.ReadSubtree() );
                }
            }
            while( reader.Read() );
        }

        /// <summary>
        /// See <see cref="IXmlSerializable"/>
        /// </summary>
        public void WriteXml( XmlWriter writer )
        {
            if( writer == null ) throw new ArgumentNullException( "writer" );

            writer.WriteStartElement( "Report" );
            // The default Guid format written here is the one the Guid constructor in ReadXml
            // parses back.
            writer.WriteAttributeString( "uniqueId", _uniqueId.ToString() );

            if( _parameters != null )
                _parameters.WriteXml( writer );

            writer.WriteEndElement();
        }

        #endregion
    }
}
