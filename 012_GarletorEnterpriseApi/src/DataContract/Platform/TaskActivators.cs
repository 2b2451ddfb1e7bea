using System;
using System.Xml;
using System.Xml.Serialization;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Platform;
using BelroTec.Utilities;
using System.Xml.Schema;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Implementaton of <see cref="TaskActivator"/> Collections, based on generic dictionary implementing <see cref="IXmlSerializable"/>.
    /// </summary>
    public class TaskActivators : XmlSerializableDictionary<Guid, TaskActivator>, IXmlSerializable
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public TaskActivators()
            : base("Activators", "Activator")
        {
        }
        /// <summary>
        /// Constructor taking an XmlReader.
        /// </summary>
        /// <param name="reader"></param>
        public TaskActivators( XmlReader reader )
            : base( reader, "Activators", "Activator" )
        {
        }

        /// <summary>
        /// Constructor taking size parameter.
        /// </summary>
        /// <param name="size">
        /// Sets the inital capacity of the underlying dictionary - 
        /// useful to set for efficient memory usage.
        /// </param>
        public TaskActivators( int size )
            : base( "Activators", "Activator", size )
        {
        }

        #region Factory Methods
        /// <summary>
        /// Deserialization Helper
        /// </summary>
        /// <param name="objectXml">Xml serialized <see cref="TaskActivators"/>, typically from <see cref="TaskActivators.ToXml()"/></param>
        /// <returns>New <see cref="TaskActivators"/></returns>
        public static TaskActivators Create( string objectXml )
        {
            // Parses a whole serialized collection. Each entry follows TaskActivator's reading
            // rules, such as NEWID ids and a type required unless success is given.
            return XmlUtil.Deserialize<TaskActivators>( objectXml );
        }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        public string ToXml()
        {
            return XmlUtil.Serialize<TaskActivators>( this );
        }

        /// <summary>
        /// Override default implementation.
        /// </summary>
        public override string ToString()
        {
            // Serializes the whole collection, so it can be large and throws whatever
            // serialization throws.
            return ToXml();
        }

        #endregion
    }
}
