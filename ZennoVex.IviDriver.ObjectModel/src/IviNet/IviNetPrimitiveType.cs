/*
 * Gives one shared model object for each of a set of common CLR types, such as System.Object,
 * System.String, the integer and floating-point types, System.Guid and System.Void. Each public
 * property only returns the Value of a private Lazy field. That field's factory asks
 * IviNetTypeCache.GetOrBuild for the full CLR type name, passing true, and casts the result to the
 * model kind the property declares. No cache lookup happens until a property is first read, so the
 * order of the field initializers does not matter and loading the class does no cache work.
 */
using System;
using ZennoVex.IviDriver.ObjectModel;

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    /// <summary>
    /// Static, so it cannot be instantiated and every caller sees the same Lazy instances.
    /// </summary>
    public static class IviNetPrimitiveType
    {
        /// <summary>
        /// Array, String and Object are typed as IviNetClass, IComparable as IviNetInterface, and
        /// all the others as IviNetStruct, which matches the casts in the factories below.
        /// </summary>
        public static IviNetClass Array { get { return arrayLazy.Value; } }
        public static IviNetStruct Boolean { get { return booleanLazy.Value; } }
        public static IviNetStruct Byte { get { return byteLazy.Value; } }
        public static IviNetClass String { get { return stringLazy.Value; } }
        public static IviNetStruct Char { get { return charLazy.Value; } }
        public static IviNetStruct DateTime { get { return dateTimeLazy.Value; } }
        public static IviNetStruct Decimal { get { return decimalLazy.Value; } }
        public static IviNetStruct Double { get { return doubleLazy.Value; } }
        public static IviNetStruct Guid { get { return guidLazy.Value; } }
        /// <summary>
        /// Despite its name, this property resolves the generic definition System.IComparable`1 and
        /// not the non-generic System.IComparable; see its factory.
        /// </summary>
        public static IviNetInterface IComparable { get { return iComparableLazy.Value; } }
        public static IviNetStruct Int16 { get { return int16Lazy.Value; } }
        public static IviNetStruct Int32 { get { return int32Lazy.Value; } }
        public static IviNetStruct Int64 { get { return int64Lazy.Value; } }
        public static IviNetStruct IntPtr { get { return intPtrLazy.Value; } }
        public static IviNetClass Object { get { return objectLazy.Value; } }
        public static IviNetStruct SByte { get { return sbyteLazy.Value; } }
        public static IviNetStruct Single { get { return singleLazy.Value; } }
        public static IviNetStruct TimeSpan { get { return timeSpanLazy.Value; } }
        public static IviNetStruct UInt16 { get { return uInt16Lazy.Value; } }
        public static IviNetStruct UInt32 { get { return uInt32Lazy.Value; } }
        public static IviNetStruct UInt64 { get { return uInt64Lazy.Value; } }
        public static IviNetStruct UIntPtr { get { return uIntPtrLazy.Value; } }
        /// <summary>
        /// Void is typed as a struct, matching the CLR, where System.Void is a value type.
        /// </summary>
        public static IviNetStruct Void { get { return voidLazy.Value; } }
        /// <summary>
        /// Lazy built from a factory alone uses ExecutionAndPublication mode, so the factory runs
        /// at most once even under concurrent first reads. If GetOrBuild throws, Lazy caches that
        /// exception and rethrows it on every later read of the property. If the cache returns a
        /// model of a different kind, the explicit cast throws InvalidCastException from Value. A
        /// null result passes the cast and is returned as is.
        /// </summary>
        static readonly Lazy<IviNetClass> arrayLazy = new Lazy<IviNetClass>(() => (IviNetClass) IviNetTypeCache.GetOrBuild("System.Array", true));
        static readonly Lazy<IviNetStruct> booleanLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.Boolean", true));
        static readonly Lazy<IviNetStruct> byteLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.Byte", true));
        static readonly Lazy<IviNetStruct> charLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.Char", true));
        static readonly Lazy<IviNetStruct> dateTimeLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.DateTime", true));
        static readonly Lazy<IviNetStruct> decimalLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.Decimal", true));
        static readonly Lazy<IviNetStruct> doubleLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.Double", true));
        static readonly Lazy<IviNetStruct> guidLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.Guid", true));
        /// <summary>
        /// The backtick-1 suffix is the CLR name for a generic type with one type parameter, so
        /// this builds the open generic IComparable definition.
        /// </summary>
        static readonly Lazy<IviNetInterface> iComparableLazy = new Lazy<IviNetInterface>(() => (IviNetInterface) IviNetTypeCache.GetOrBuild("System.IComparable`1", true));
        static readonly Lazy<IviNetStruct> intPtrLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.IntPtr", true));
        static readonly Lazy<IviNetStruct> int16Lazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.Int16", true));
        static readonly Lazy<IviNetStruct> int32Lazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.Int32", true));
        static readonly Lazy<IviNetStruct> int64Lazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.Int64", true));
        static readonly Lazy<IviNetClass> objectLazy = new Lazy<IviNetClass>(() => (IviNetClass) IviNetTypeCache.GetOrBuild("System.Object", true));
        static readonly Lazy<IviNetStruct> sbyteLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.SByte", true));
        static readonly Lazy<IviNetStruct> singleLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.Single", true));
        static readonly Lazy<IviNetClass> stringLazy = new Lazy<IviNetClass>(() => (IviNetClass) IviNetTypeCache.GetOrBuild("System.String", true));
        static readonly Lazy<IviNetStruct> timeSpanLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.TimeSpan", true));
        static readonly Lazy<IviNetStruct> uInt16Lazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.UInt16", true));
        static readonly Lazy<IviNetStruct> uInt32Lazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.UInt32", true));
        static readonly Lazy<IviNetStruct> uInt64Lazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.UInt64", true));
        static readonly Lazy<IviNetStruct> uIntPtrLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.UIntPtr", true));
        /// <summary>
        /// Every factory in this class passes the same literal true to GetOrBuild and differs only
        /// in the type name and the target cast.
        /// </summary>
        static readonly Lazy<IviNetStruct> voidLazy = new Lazy<IviNetStruct>(() => (IviNetStruct) IviNetTypeCache.GetOrBuild("System.Void", true));
    }
}
