namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Conditional compilation symbols that a driver project defines (DriverBase.GetDefinedSymbols).
    /// </summary>
    public static class NimbusProjectDefinedSymbols
    {
        public const string IviCClass = "IVIC_CLASS";
        public const string NotIviCClass = "NOT_IVIC_CLASS";
        public const string IviComClass = "IVICOM_CLASS";
        public const string NotIviComClass = "NOT_IVICOM_CLASS";
        public const string MultiChannel = "MULTI_CHANNEL";
        public const string NotMultiChannel = "NOT_MULTI_CHANNEL";
        public const string Lxi = "LXI";
        public const string Lxi_ClockSynchronization = "LXI_CLOCK_SYNCHRONIZATION";
        public const string Lxi_EventLogs = "LXI_EVENT_LOGS";
        public const string Lxi_EventMessaging = "LXI_EVENT_MESSAGING";
        public const string Lxi_TimestampedData = "LXI_TIMESTAMPED_DATA";
        public const string Lxi_WiredTriggerBus = "LXI_WIRED_TRIGGER_BUS";
        public const string NotLxi = "NOT_LXI";
        public const string NotGenIviClass = "NOT_GEN_IVI_CLASS";
        public const string NotIviClass = "NOT_IVI_CLASS";
    }

    /// <summary>
    /// The instrument command and response formats a new driver project starts with.
    /// </summary>
    public static class NimbusProjectDefaults
    {
        public const string CommandDefaultIntegerSpecifier = "%d";
        public const string CommandDefaultFloatSpecifier = "%.15g";
        public const string CommandDefaultBooleanTrue = "1";
        public const string CommandDefaultBooleanFalse = "0";
        public const string ResponseDefaultIntegerSpecifier = "%d";
        public const string ResponseDefaultFloatSpecifier = "%lf";
        public const string ResponseDefaultStringSpecifier = "%s";
    }

    /// <summary>
    /// Names of IVI-COM native types that the simulation defaults treat specially.
    /// </summary>
    public static class IviComNativeTypeDefNames
    {
        public const string BSTR = "BSTR";
        public const string LPSTR = "LPSTR";
        public const string LPWSTR = "LPWSTR";
        public const string CST = "CST";

        /// <summary>The boolean type (its simulated default is "False").</summary>
        public const string NimbusError = "VARIANT_BOOL";
    }

    /// <summary>
    /// Names of IVI-C (VISA) native types that the simulation defaults treat specially.
    /// </summary>
    public static class IviCNativeTypeDefNames
    {
        public const string ViString = "ViString";
        public const string ViRsrc = "ViRsrc";
        public const string ViBuf = "ViBuf";
    }

    /// <summary>
    /// Culture-invariant texts used by range checking.
    /// </summary>
    public static class IviRangeCheckingConstants
    {
        public const string FalseInvariant = "False";
    }
}

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Separators and names shared by the IVI-C hierarchy.
    /// </summary>
    public static class Constants
    {
        /// <summary>Separates the display names in an IVI-C hierarchy path.</summary>
        public const string DisplayPathSeparator = "\\";
    }

    /// <summary>
    /// Names of built-in IVI-COM interfaces.
    /// </summary>
    public static class StringConstants
    {
        /// <summary>The name (without prefix) of the interface that holds the direct IO members.</summary>
        public const string DirectIOMasterInterfaceName = "System";
    }
}

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Names of the IVI-C common support type library, whose channel-level repeated capability
    /// interfaces have fixed names.
    /// </summary>
    public static class IviCCoreSupport
    {
        public const string OverrideTypeLibraryName = "IviCCommonSupportLib";
    }
}
