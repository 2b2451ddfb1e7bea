/*
 * Declares a token that groups an object, its organization and its parent as object references
 * along with an object type name, serializable both by the runtime serializer and to XML.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelroTec.Security
{
    public interface IGarletorResourceToken : ISerializable, IXmlSerializable, IEquatable<IGarletorResourceToken>
    {
        IGarletorObjectToken Object { get; set; }
        IGarletorObjectToken Organization { get; set; }
        IGarletorObjectToken Parent { get; set; }
        string ObjectType { get; set; }
        IDictionary<string, string> Metadata { get; }
        bool HasParent { get; }
        bool HasOrganization { get; }
        bool HasObject { get; }
        bool HasMetadata { get; }
    }
}
