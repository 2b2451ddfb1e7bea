using System;

namespace Garletor.Enterprise.Api.ObjectModel
{
    /// <summary>
    /// Flags that can be combined with bitwise OR. Each member is a distinct power of two.
    /// </summary>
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
        /// Default is 1|2|16 = 19, which covers definitions, objects and the type map but not the
        /// modified-only or flags-only modes.
        /// </summary>
        Default = MetadataDefinitionObjects | Objects | ObjectTypeMap
    }
}
