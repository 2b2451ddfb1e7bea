/*
 * A filter whose Values holds the related-object Guids to match for a definition.
 */
using System;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafQueryRelatedObjectFilter : ICeafQueryFilterBase, IXmlSerializable
    {
        Guid[] Values { get; set; }
    }
}
