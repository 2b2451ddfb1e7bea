/*
 * A named string value with an Order that is a nullable int.
 */
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafValidationParameter : IXmlSerializable
    {
        string Name { get; set; }
        string Value { get; set; }
        int? Order { get; set; }  
    }
}
