/*
 * A settable pick-list option with default and selected flags, unlike the read-only ObjectModel
 * ICeafPickListOption.
 */
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel.InstanceParameters
{
    public interface IPicklistOption : IXmlSerializable
    {
        string Value { get; set; }
        bool IsDefault { get; set; }    
        bool IsSelected { get; set; }
    }
}
