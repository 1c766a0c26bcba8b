namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Names of symbols, most of them in pairs of a name and its Not form.
    /// </summary>
    public static class Symbol
    {
        /// <summary>
        /// The pairs are NotNoClass with NoClass, and the same for the other names.
        /// </summary>
        public const string NotNoClass = "NotNoClass";
        public const string NoClass = "NoClass";
        public const string IviNet = "IviNet";
        public const string NotIviNet = "NotIviNet";
        public const string IviCom = "IviCom";
        public const string NotIviCom = "NotIviCom";
        public const string IviC = "IviC";
        public const string NotIviC = "NotIviC";
        public const string Matlab = "Matlab";
        public const string NotMatlab = "NotMatlab";
        public const string RepCap = "RepCap";
        public const string NotRepCap = "NotRepCap";
        /// <summary>
        /// The Lxi capability symbols below have no Not form.
        /// </summary>
        public const string Lxi = "Lxi";
        public const string NotLxi = "NotLxi";
        public const string LxiClockSynchronization = "LxiClockSynchronization";
        public const string LxiEventLogs = "LxiEventLogs";
        public const string LxiEventMessaging = "LxiEventMessaging";
        public const string LxiTimestampedData = "LxiTimestampedData";
        public const string LxiWiredTriggerBus = "LxiWiredTriggerBus";
    }
}
