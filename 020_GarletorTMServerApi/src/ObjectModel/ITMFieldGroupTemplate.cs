using System;

using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.Enterprise.Api.ObjectModel;

using BelroTec.Api;
using BelroTec.Api.Data;

namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// This interface defines the behaviour of a set of fiels (attribute fields - here defined as a field group template) that can 
    /// then be used to differentiate data in a Translation Memory (Tm).
    /// </summary>
    public interface ITMFieldGroupTemplate : ICeafObjectProxy, ICustomDataEntity, System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Gets or sets the template description.
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Gets or sets the template name.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the update status of the template.
        /// </summary>
        /// <remarks>This flag is set when the template is being updated.</remarks>
        bool Updating { get; set; }
        /// <summary>
        /// Gets or sets the field (attribute) definitions of the object. These definitions determine the style
        /// and params of the actual field, or attribute to again be used in searching for 
        /// data.
        /// </summary>
        FieldDefinitions FieldDefinitions { get; set; }
    }
}
