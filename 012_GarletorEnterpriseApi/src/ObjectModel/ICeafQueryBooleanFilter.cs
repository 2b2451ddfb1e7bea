/*
 * A filter that matches a definition's boolean against Value.
 */
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafQueryBooleanFilter : ICeafQueryFilterBase, IXmlSerializable
    {
        bool Value { get; set; }
    }
}
