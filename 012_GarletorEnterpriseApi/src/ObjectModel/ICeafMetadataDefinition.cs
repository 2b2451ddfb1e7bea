/*
 * Describes a property definition that is itself an object, since it extends ICeafObject.
 * InitializeMetadataDefinition takes every flag as nullable, while IsKey, IsReadOnly, IsRequired
 * and IsArray read back as plain bools. The order, permission, localizable and system arguments
 * have no getter on this interface.
 */
namespace Garletor.Enterprise.Api.ObjectModel
{
    using System.Collections.Generic;

    public interface ICeafMetadataDefinition : ICeafObject
    {
        void InitializeMetadataDefinition(string definitionName, MetadataDefinitionType definitionType,
                                          int? order, int? permissionId, bool? isRequired, bool? isKey, bool? isReadOnly,
                                          bool? isArray, bool? isLocalizable, bool? isSystem);

        MetadataDefinitionType DefinitionType { get; }
        bool IsKey { get; }
        bool IsReadOnly { get; }
        bool IsRequired { get; }
        bool IsArray { get; }
        IList<string> ObjectTypes { get; }
        int ObjectTypesCount { get; }
        IList<ICeafPickListOption> PickListOptions { get; }
        int PickListOptionsCount { get; }
        /// <summary>
        /// Validations are keyed by int rather than listed. Each collection here pairs with a Count
        /// member that gives its size.
        /// </summary>
        IDictionary<int, ICeafValidation> Validations { get; }
        int ValidationsCount { get; }
        IList<string> RelatedObjectTypes { get; }
        int RelatedObjectTypesCount { get; }
        string Name { get; set; }
        string Description { get; set; }
    }
}
