/*
 * Kinds of metadata definition: nine base members numbered 0 to 8, followed by aliases such as
 * Bit, Decimal and Relationship that reuse those numbers.
 */
using System;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api
{
    public enum MetadataDefinitionType
    {
        Boolean,
        Custom,
        Date,
        Integer,
        Money,
        Metadata,
        Object,
        PickList,
        String,
        /// <summary>
        /// Bit equals Boolean (0), so ToString() on such a value may return either name.
        /// </summary>
        Bit = Boolean,
        Int32 = Integer,
        Decimal = Money,
        Cost = Money,
        DateTime = Date,
        CeafObject = Object,
        RelatedObject = Object,
        Relationship = Object,
        PickListItem = PickList
    }
}
