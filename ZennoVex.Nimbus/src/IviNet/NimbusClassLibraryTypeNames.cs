/*
 * Full names of the class library's base types, used to match or emit types by name. The `1 suffix
 * on RepCapCollectionT is the CLR form for a generic type with one type parameter.
 */
namespace ZennoVex.Nimbus.IviNet
{
    public static class NimbusClassLibraryTypeNames
    {
        public const string Driver = "ZennoVex.Nimbus.Driver";
        public const string DriverNode = "ZennoVex.Nimbus.DriverNode";
        public const string IDriverNode = "ZennoVex.Nimbus.IDriverNode";
        public const string RepCap = "ZennoVex.Nimbus.RepCap";
        public const string RepCapCollection = "ZennoVex.Nimbus.RepCapCollection";
        public const string RepCapCollectionT = "ZennoVex.Nimbus.RepCapCollection`1";
        public const string ICacheEquatable = "ZennoVex.Nimbus.ICacheEquatable";
    }
}
