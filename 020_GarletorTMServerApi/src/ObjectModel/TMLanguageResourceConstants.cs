using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;

using BelroTec.Api.Data;

using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.TranslationMemoryApi;

using Garletor.TMServer.Entities;

namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// Keys for a stored language resource. The namespace values below qualify the XML that holds
    /// the resource data.
    /// </summary>
    public static class TMLanguageResourceConstants
    {
        /// <summary>
        /// Defines the CIM Custom Data Object Type.
        /// </summary>
        public const string ObjectType = "garletor.tmserver.tmlr";
        /// <summary>
        /// Defines the Tm Language Resource property objName.
        /// </summary>
        public const string Name = "objName";
        /// <summary>
        /// Defines the Tm Language Resource property objDesc.
        /// </summary>
        public const string Description = "objDesc";
        /// <summary>
        /// Defines the Tm Language Resource property tmlrCulture.
        /// </summary>
        public const string Culture = "tmlrCulture";

        public const string ResourceData = "tmlrData";

        public const string Type = "tmlrType";
        
        public const string NamespacePrefix = "tm";

        /// <summary>
        /// Used as an XML namespace identifier, so changing it breaks reading existing resource
        /// XML.
        /// </summary>
        public const string NamespaceURI = "http://schemas.garletor.example/2008/TMLanguageResource";

        public const string Resource = "Resource";

        public const string IsDefault = "tmlrIsDefault";
    }
}
