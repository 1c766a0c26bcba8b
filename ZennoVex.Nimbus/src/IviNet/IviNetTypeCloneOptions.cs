/*
 * Bit flags, combinable with |, that select what a type clone copies.
 */
using System;

namespace ZennoVex.Nimbus.IviNet
{
    [Flags]
    public enum IviNetTypeCloneOptions
    {
        None = 0x00000000,
        CloneMembers = 0x00000001,
        CloneGenericMethodParameters = 0x00000002
    }
}
