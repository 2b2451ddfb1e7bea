/*
 * Bit flags for query options, combined with |; for example, IncludeDefinitions | IncludeTags is
 * 0x82. Some names are aliases that share a bit.
 */
using System;

namespace Garletor.Enterprise.Api
{
    [Flags]
    public enum QueryOptions
    {
        /// <summary>
        /// None is 0, so HasFlag(None) is always true; test bits with &amp; instead.
        /// </summary>
        None = 0x0, 
        /// <summary>
        /// ExcludeObjects and IncludeObjects (0x200) are separate bits, so both can be set at once.
        /// </summary>
        ExcludeObjects = 0x1,
        IncludeDefinitions = 0x2,        
        IncludeValidation = 0x4,
        ExcludeRelatedObjects = 0x8,
        IncludeUnassociatedRelatedObjects = 0x10,
        IncludeTimestamps = 0x20,
        IncludeParentData = 0x40,
        IncludeTags = 0x80,
        IncludeAuditing = 0x100,
        IncludeObjects = 0x200,
        IncludeObjectDefinitions = IncludeDefinitions,
        ExcludeAncestors = 0x400,
        IncludeDeleted = 0x800,
        IncludeAuditInfo = IncludeAuditing,
        IgnoreParent = 0x1000,
        WithSystemFields = 0x2000,
        WithValues = 0x4000,
        ReturnDynamicFields = 0x8000,
        RetrieveForeignIds = 0x10000,
        IncludeProperties = 0x20000,
        IncludeStatuses = 0x40000,
        PropertiesCeaf = 0x80000,
        ShowMetadata = 0x100000,
        ReturnDefinitions = IncludeDefinitions,
        WithDefinitions = IncludeDefinitions,
        ReturnValues = WithValues
    }
}
