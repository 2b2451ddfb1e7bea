using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;

using Garletor.LanguagePlatform.TranslationMemory;

using BelroTec.Api;
using BelroTec.Api.Data;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.TMServer.Api.ObjectModel
{
    /// <summary>
    /// These keys are persisted with stored templates and must stay stable.
    /// </summary>
    public static class TMFieldGroupTemplateConstants
    {
        /// <summary>
        /// Defines the CIM Custom Data Object Type.
        /// </summary>
        public const string ObjectType = "garletor.tmserver.tmfgt";

        /// <summary>
        /// Defines the FieldGroup Template property objName.
        /// </summary>
        public const string Name = "objName";


        /// <summary>
        /// Defines the FieldGroup Template property objDesc.
        /// </summary>
        public const string Description = "objDesc";

        /// <summary>
        /// Defines the FieldGroup Template property tmfgtList.
        /// </summary>
        public const string FieldDefinitions = "tmfgtList"; 


        /// <summary>
        /// Defines the FieldGroup Template property tmfgUpdating.
        /// </summary>
        public const string Updating = "tmfgUpdating";
    }
}
