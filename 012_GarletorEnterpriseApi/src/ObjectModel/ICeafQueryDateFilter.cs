/*
 * A filter that bounds a definition's date between StartDate and EndDate.
 */
using System;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafQueryDateFilter : ICeafQueryFilterBase, IXmlSerializable
    {
        DateTime StartDate { get; set; }    
        DateTime EndDate { get; set; }
    }
}
