using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using BelroTec.Api.Data;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// LanguageResources is the key under which the serialized CeafLanguageResourceCollection is
    /// stored.
    /// </summary>
    public static class TMLanguageResourceGroupTemplateConstants
    {
        /// <summary>
        /// Defines the CIM Custom Data Object Type.
        /// </summary>
        public const string ObjectType = "garletor.tmserver.tmlrgt";

        /// <summary>
        /// Defines the Tm Language Resource property objName.
        /// </summary>
		public const string Name = "objName";


        /// <summary>
        /// Defines the Tm Language Resource property objDesc.
        /// </summary>
		public const string Description = "objDesc";

        public const string LanguageResources = "tmlrgtData";

        /// <summary>
        /// This key differs from the field group template's tmfgUpdating; keep each one as it is.
        /// </summary>
        public const string Updating = "tmlrgtUpdating";

    }
}
