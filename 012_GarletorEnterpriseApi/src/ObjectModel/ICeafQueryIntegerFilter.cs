/*
 * Integer filter in which Value1 is required and Value2 is nullable, so a filter can hold one
 * bound or two.
 */
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafQueryIntegerFilter : ICeafQueryFilterBase, IXmlSerializable
    {
        IntegerFilterOperator FilterOperator { get; set; }
        int Value1 { get; set; }
        int? Value2 { get; set; }
    }
}
