/*
 * Caps a query at MaxObjects in a given Direction, keyed either by DefinitionName or by an
 * optional audit Action.
 */
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafQueryLimit : IXmlSerializable
    {
        string DefinitionName { get; set; }
        int MaxObjects { get; set; }
        Direction Direction { get; set; }
        AuditFilterAction? Action { get; set; }                
    }
}
