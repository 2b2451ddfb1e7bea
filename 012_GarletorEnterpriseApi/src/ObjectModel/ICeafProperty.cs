/*
 * A named, typed property that tracks IsNew and IsModified and raises Modified. A handler attached
 * to Modified stays referenced by the property until it is removed.
 */
using System;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafProperty : IXmlSerializable
    {
        bool IsModified { get; }
        bool IsNew { get; }
        event EventHandler<EventArgs> Modified;
        string Name { get; }
        long? Timestamp { get; }
        MetadataDefinitionType MetadataDefinitionType { get; }
      
        // Applies to objects of type object or picklist
        bool IsArray { get; set; }
    }
}
