using System.Collections.Generic;

using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.Enterprise.Api.ObjectModel;

using Garletor.TMServer.Api.ObjectModel;

using BelroTec.Api;
using BelroTec.Api.Data;

namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// The interface definition of a Language Resource Group Template that holds a set of Language
    /// Resources together.
    /// </summary>
    public interface ITMLanguageResourceGroupTemplate : ICeafObjectProxy, ICustomDataEntity, System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Gets or sets the name of the object.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the description of the object.
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Gets or sets an update status flag. The update status turns to true when the object is updating. 
        /// </summary>
        bool Updating { get; set; }
        /// <summary>
        /// Gets or sets the collection of Language Resources.
        /// </summary>
        CeafLanguageResourceCollection LanguageResources { get; set; }
        /// <summary>
        /// Performs an update of the object with a set of Language Resource objects.
        /// </summary>
        void UpdateLanguageResources(IEnumerable<LanguageResourceEntity> updates);
    }
}
