using System;

using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Entities;

using BelroTec.Api;
using BelroTec.Api.Data;

using Garletor.LanguagePlatform.Core.Resources;


namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// This object holds language resources for the Tm.
    /// </summary>
    public interface ITMLanguageResource : ICeafObjectProxy, ICustomDataEntity, System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Gets the language culture.
        /// </summary>
        ICeafLanguage Culture { get; }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the resource data in xml format.
        /// </summary>
        string ResourceXml { get; set; }
        /// <summary>
        /// Gets or sets whether this language resource is the default.
        /// </summary>
        bool IsDefault { get; set; }
        /// <summary>
        /// Gets or sets the resource type.
        /// </summary>
        LanguageResourceType Type { get; set; }
    }
}
