/*
 * Base for instance parameters: a name, a CLR Type, and read-only flags for array and
 * IXmlSerializable.
 */
using System;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel.InstanceParameters
{
    public interface IParameterBase : IXmlSerializable
    {
        string Name { get; set; }               
        bool IsIXmlSerializable { get; }
        bool IsArray { get;}
        Type Type { get; }
    }
}
