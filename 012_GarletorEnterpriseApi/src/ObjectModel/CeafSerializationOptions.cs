/*
 * Bit flags that choose what the object model writes or reads during serialization. Values combine
 * with |, and several names are aliases for one bit; for example, Modified, ModifiedOnly and
 * ChangedItemsOnly all equal 4, so Enum.ToString may print any of them.
 */
using System;

namespace Garletor.Enterprise.Api.ObjectModel
{
    [Flags]
    public enum CeafSerializationOptions 
    {
        MetadataDefinitionObjects = 1,
        Objects = 2,       
        ModifiedDataOnly = 4,
        ObjectFlagsOnly = 8,
        ObjectTypeMap = 16,
        ExcludeObjectHierarchy = 32,
        /// <summary>
        /// Default is 1 | 2 | 16 = 19, which covers metadata definitions, objects and the object
        /// type map.
        /// </summary>
        Default = MetadataDefinitionObjects | Objects | ObjectTypeMap,
        Metadata = MetadataDefinitionObjects,
        Modified = ModifiedDataOnly,
        ModifiedOnly = ModifiedDataOnly,
        ChangedItemsOnly = ModifiedDataOnly,
        SkipPropertyData = ObjectFlagsOnly,
        SkipRootData = ExcludeObjectHierarchy,
        Property = 64,
        Custom = 128,
        Contextual = 256,
        Relationships = 512,
        Children = 1024,
        WriteOriginalTimestamp = 2048,
        WriteItemOrdering = 4096,
        WriteReadOnlyMetadata = 8192,
        WriteNewAuditOnly = 16384,
        Definitions = MetadataDefinitionObjects,
        Mappings = ObjectTypeMap,
        TypesInUse = 32768,
        /// <summary>
        /// All works out to 16339. It leaves out ModifiedDataOnly, ObjectFlagsOnly,
        /// ExcludeObjectHierarchy, WriteNewAuditOnly and TypesInUse, so a caller must add those
        /// explicitly.
        /// </summary>
        All = Default | Property | Custom | Contextual | Relationships | Children | WriteOriginalTimestamp | WriteItemOrdering | WriteReadOnlyMetadata
    }
}
