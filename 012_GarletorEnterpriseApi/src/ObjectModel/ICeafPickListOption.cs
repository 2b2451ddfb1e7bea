/*
 * A read-only pick-list value, as listed by a metadata definition's PickListOptions.
 */
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafPickListOption : IXmlSerializable
    {
        string Value { get;}
    }
}
