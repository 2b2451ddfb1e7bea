using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.Entities
{
    /// <summary>
    /// Represents server archive object type statistics.
    /// </summary>
    public interface ICeafObjectTypeStats : IXmlSerializable
    {
        /// <summary>
        /// Gets the object type stats collection.
        /// </summary>
        ITypeCount[] TypeCounts { get; }

        /// <summary>
        /// Gets the object type item count of the specified <paramref name="objectType">object type</paramref>. Returns zero if no such items are found.
        /// </summary>
        /// <param name="objectType">The object type.</param>
        /// <returns>Count of items or zero if no such items exists.</returns>
        int GetObjectTypeCount(string objectType);
    }
}
