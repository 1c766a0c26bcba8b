/*
 * C# member access levels, including the combined protected internal and private protected.
 */
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.IviNet
{
    public enum IviNetTypeMemberVisibility
    {
        Public,
        Private,
        Protected,
        Internal,
        ProtectedInternal,
        ProtectedPrivate
    }
}
