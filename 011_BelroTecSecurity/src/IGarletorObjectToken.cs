/*
 * Declares an XML-serializable, equatable reference to an object, identified by a numeric id or a
 * guid.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace BelroTec.Security
{
    public interface IGarletorObjectToken : IXmlSerializable, IEquatable<IGarletorObjectToken>
    {
        /// <summary>
        /// Role XPath building uses Id first, then UniqueId; a token with neither set makes it
        /// throw.
        /// </summary>
        int? Id { get; set; }
        Guid? UniqueId { get; set; }
        string FieldName { get; set; }
        string FieldValue { get; set; }
        IDictionary<string, string> Metadata { get; }
        string Resource { get; set; }
    }
}
