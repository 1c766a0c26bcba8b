using System;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Flags enum. Values are powers of two, so capabilities can be combined.
    /// </summary>
    [Flags]
    public enum LxiCapabilities
    {
        None = 0,
        Core2011 = 1,
        WiredTriggerBus = 2,
        EventMessaging = 4,
        ClockSynchronization = 8,
        TimestampedData = 16,
        EventLogs = 32,
    }
}
