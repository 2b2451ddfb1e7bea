/*
 * Records the outcome of one unit of work as settable, XML-serializable fields: an error flag, the
 * exception's type, message, source and stack, a parameter bag and an id.
 */
namespace Garletor.Enterprise.Api.Platform
{
    using System;
    using System.Xml.Serialization;

    public interface IStatusReport : IXmlSerializable
    {
        string ExceptionMessage { get; set; }

        string ExceptionSource { get; set; }

        string ExceptionStack { get; set; }

        string ExceptionType { get; set; }

        bool IsError { get; set; }

        IParameters Parameters { get; set; }

        Guid UniqueId { get; set; }
    }
}
