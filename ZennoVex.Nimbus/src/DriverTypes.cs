using System;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Flags enum, so several driver flavours can be combined. For example, IviNet | IviC has the
    /// value 5.
    /// </summary>
    [Flags]
    public enum DriverTypes
    {
        None = 0,
        IviNet = 1,
        IviCom = 2,
        IviC = 4,
    }
}
