using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// Represents an object type and object type count.
    /// </summary>
    public interface ITypeCount : IXmlSerializable
    {
        /// <summary>
        /// Gets the object type.
        /// </summary>
        string ObjectType { get; }

        /// <summary>
        /// Gets the count.
        /// </summary>
        int Count { get; }
    }
}
