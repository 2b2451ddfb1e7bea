/*
 * Defines the shape shared by query object types: which type, which definitions and object ids,
 * nested related and child types, a limit, and include and exclude switches. The array properties
 * are read-only, so their contents change only through the Add and Remove pairs. Every Remove
 * returns a bool.
 */
using System;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafObjectTypeBase : IXmlSerializable
    {
        string ObjectType { get; set; }
        string[] DefinitionNames { get; }
        Guid[] ObjectIds { get; }
        ICeafRelatedObjectType[] RelatedObjectTypes { get; }
        ICeafChildObjectType[] ChildObjectTypes { get; }
        ICeafQueryLimit Limit { get; set; }
        bool ExcludeObjects { get; set; }
        bool ExcludeRelatedObjects { get; set; }
        bool IncludeAuditing { get; set; }
        bool IncludeTags { get; set; }
        bool IncludeValidation { get; set; }
        /// <summary>
        /// SetOptions takes a QueryOptions value, the same type the query manager's factories
        /// accept.
        /// </summary>
        void SetOptions(QueryOptions options);
        void AddDefinition(string definitionName);
        bool RemoveDefinition(string definitionName);
        void AddObject(Guid objectId);
        bool RemoveObject(Guid objectId);
        void AddChildObjectType(ICeafChildObjectType child);
        bool RemoveChildObjectType(ICeafChildObjectType child);
        void AddRelatedObjectType(ICeafRelatedObjectType related);
        bool RemoveRelatedObjectType(ICeafRelatedObjectType related);
    }
}
