/*
 * Base for each query filter: names the target definition and serializes as XML.
 */
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafQueryFilterBase : IXmlSerializable
    {
        string DefinitionName { get; set; }
    }
}
