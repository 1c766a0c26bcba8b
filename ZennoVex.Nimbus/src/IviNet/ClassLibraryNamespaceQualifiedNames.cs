namespace ZennoVex.Nimbus.IviNet.ClassLibrary
{
    /// <summary>
    /// Namespace-qualified names of the types that the Nimbus class library and the .NET runtime
    /// give drivers; the type cache looks them up by these names.
    /// </summary>
    public static class NamespaceQualifiedNames
    {
        public const string Driver = NimbusClassLibraryTypeNames.Driver;
        public const string DriverNode = NimbusClassLibraryTypeNames.DriverNode;
        public const string IDriverNode = NimbusClassLibraryTypeNames.IDriverNode;
        public const string RepCap = NimbusClassLibraryTypeNames.RepCap;
        public const string RepCapCollection = NimbusClassLibraryTypeNames.RepCapCollection;
        public const string RepCapCollectionT = NimbusClassLibraryTypeNames.RepCapCollectionT;
        public const string ICacheEquatableT = NimbusClassLibraryTypeNames.ICacheEquatable;
        public const string Boolean = "System.Boolean";
        public const string Byte = "System.Byte";
        public const string Char = "System.Char";
        public const string DateTime = "System.DateTime";
        public const string Decimal = "System.Decimal";
        public const string Double = "System.Double";
        public const string Guid = "System.Guid";
        public const string Int16 = "System.Int16";
        public const string Int32 = "System.Int32";
        public const string Int64 = "System.Int64";
        public const string IntPtr = "System.IntPtr";
        public const string SByte = "System.SByte";
        public const string Single = "System.Single";
        public const string String = "System.String";
        public const string TimeSpan = "System.TimeSpan";
        public const string UInt16 = "System.UInt16";
        public const string UInt32 = "System.UInt32";
        public const string UInt64 = "System.UInt64";
        public const string UIntPtr = "System.UIntPtr";
        public const string Band = "ZennoVex.IviDriver.NimbusClassLibrary.Types.Band";
        public const string ErrorQueryResult = "ZennoVex.IviDriver.NimbusClassLibrary.Types.ErrorQueryResult";
        public const string FrequencyGain = "ZennoVex.IviDriver.NimbusClassLibrary.Types.FrequencyGain";
        public const string FrequencyPower = "ZennoVex.IviDriver.NimbusClassLibrary.Types.FrequencyPower";
        public const string LockManager = "ZennoVex.IviDriver.NimbusClassLibrary.Types.LockManager";
        public const string MarkerInfo = "ZennoVex.IviDriver.NimbusClassLibrary.Types.MarkerInfo";
        public const string MinMaxWaveform = "ZennoVex.IviDriver.NimbusClassLibrary.Types.MinMaxWaveform";
        public const string PrecisionDateTime = "ZennoVex.IviDriver.NimbusClassLibrary.Types.PrecisionDateTime";
        public const string PrecisionTimeSpan = "ZennoVex.IviDriver.NimbusClassLibrary.Types.PrecisionTimeSpan";
        public const string SelfTestResult = "ZennoVex.IviDriver.NimbusClassLibrary.Types.SelfTestResult";
        public const string Spectrum = "ZennoVex.IviDriver.NimbusClassLibrary.Types.Spectrum";
        public const string Waveform = "ZennoVex.IviDriver.NimbusClassLibrary.Types.Waveform";
    }
}
