/*
 * Reports per-object-type Total and Limit counts and serializes as XML. A collection exposes an
 * array of these.
 */
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafCollectionInfo : IXmlSerializable
    {
        string ObjectType { get; }
        int Total { get; }
        int Limit { get; }
    }
}
