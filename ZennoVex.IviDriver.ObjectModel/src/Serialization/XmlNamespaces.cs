/*
 * Constant XML namespace URIs, one per driver flavor (IVI, .NET, COM, C) plus the instrument
 * class, for qualifying serialized elements. Because they are const, callers copy the strings in
 * at compile time.
 */
namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    public static class XmlNamespaces
    {
        public const string IviDriver = "http://www.galnedor.com/NimbusDriverStudio/IviDriver";
        public const string IviNetDriver = "http://www.galnedor.com/NimbusDriverStudio/IviNetDriver";
        public const string IviComDriver = "http://www.galnedor.com/NimbusDriverStudio/IviComDriver";
        public const string IviCDriver = "http://www.galnedor.com/NimbusDriverStudio/IviCDriver";
        public const string IviInstrumentClass = "http://www.galnedor.com/NimbusDriverStudio/IviInstrumentClass";
    }
}
