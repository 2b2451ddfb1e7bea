/*
 * Holds object types in a dictionary keyed by string, filled through AddObjectType, along with the
 * scope, include switches and parent and organization Guids. ToXml renders the whole query as
 * text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafQuery : IXmlSerializable
    {
         void AddObjectType(ICeafObjectType ceafObjectType);                
         string ToXml();
         IDictionary<string, ICeafObjectType> ObjectTypes { get; }
         SearchScope SearchScope { get; set; }
         bool IncludeDefinitions { get; set; } 
         bool IncludeTimestamps { get; set; }
         bool IncludeParentData { get; set; }
         bool IncludeUnassociatedRelatedObjects { get; set; }
         Guid ParentId { get; set; }
         Guid OrganizationId { get; set; }
    }
}
