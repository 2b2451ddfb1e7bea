/*
 * Combinable object flags. Bit 0x1 has no name, so Private | Static is 0xC.
 */
namespace Garletor.Enterprise.Api.ObjectModel
{
    using System;

    [Flags]
    public enum ObjectAttributes
    {
        None = 0,
        Pending = 0x2,
        Private = 0x4,
        Static = 0x8
    }
}
