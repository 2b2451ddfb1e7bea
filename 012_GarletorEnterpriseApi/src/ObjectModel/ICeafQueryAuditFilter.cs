/*
 * Filters by audit action over a date range. It still inherits DefinitionName, although
 * CreateAuditFilter takes no field name.
 */
using System;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafQueryAuditFilter : ICeafQueryFilterBase, IXmlSerializable
    {
        AuditFilterAction Action { get; set; }      
        DateTime StartDate { get; set; }
        DateTime EndDate { get; set; }
    }
}
