/*
 * One named value, flagged when it holds an array, exposed untyped through ParameterValue and
 * writable as XML.
 */
namespace Garletor.Enterprise.Api.Platform
{
    using System.Xml.Serialization;

    public interface IParameter : IXmlSerializable
    {
        bool IsArray { get; }

        string Name { get; }

        object ParameterValue { get; }
    }
}
