using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// This class implements the ICeafQueryFilterBase interface
    /// </summary>
    internal abstract class CeafQueryFilterBase : ICeafQueryFilterBase, IXmlSerializable
    {
        #region Construction (2) 

        /// <summary>
        /// Protected empty constructor to enable overrides in child classes
        /// </summary>
        protected CeafQueryFilterBase()
        {
        }

        /// <summary>
        /// Constructor with a faceted metadata definition name
        /// </summary>
        /// <param name="definitionName">The name of the faceted metadata definition to search
        /// against</param>
        public CeafQueryFilterBase(String definitionName)
        {
            // A null or empty name throws ArgumentNullException, even though an empty string is
            // not null.
            if (String.IsNullOrEmpty(definitionName))
            {
                throw new ArgumentNullException("definitionName");
            }
            // The parameterless constructor leaves the name null so that ReadXml can fill it in
            // through the setter.
            _definitionName = definitionName;
        }

        #endregion Construction 

        #region Fields 

        private String _definitionName;

        #endregion Fields 

        #region Properties 

        /// <summary>
        /// Gets or sets the name of the searching faceted metadata definition
        /// </summary>
        public String DefinitionName
        {
            get { return _definitionName; }
            set { _definitionName = value; }
        }

        #endregion Properties 
        /// <summary>
        /// Subclasses define their own element shape, so no schema is supplied.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        #region Abstract (2) 
        /// <summary>
        /// Implement in sub class in order to match the XML schema for this filter type.
        /// </summary>
        /// <param name="reader"></param>
        public abstract void ReadXml(XmlReader reader);

        /// <summary>
        /// Implement in sub class in order to match the XML schema for this filter type.
        /// </summary>
        /// <param name="writer"></param>
        public abstract void WriteXml(XmlWriter writer);

        #endregion Abstract 
    }
}
