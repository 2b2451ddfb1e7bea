/*
 * A filter that matches a definition's pick-list value as a string.
 */
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafQueryPickListFilter : ICeafQueryFilterBase, IXmlSerializable
    {
        string Value { get; set; }
    }
}
