/*
 * String filter with an operator, a case-sensitivity switch and a value; CaseSensitive is set
 * here, not in the factory.
 */
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafQueryStringFilter : ICeafQueryFilterBase, IXmlSerializable
    {
        StringFilterOperator FilterOperator { get; set; }
        bool CaseSensitive { get; set; }
        string Value { get; set; }
    }
}
