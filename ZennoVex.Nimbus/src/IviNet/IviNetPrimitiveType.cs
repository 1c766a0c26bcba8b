/*
 * Exposes a fixed set of IviNet type descriptors through static properties, each backed by a Lazy
 * field that resolves its descriptor the first time it is read. Initialize builds every Lazy with
 * a factory that decodes a stored name with StringDecoder.Decode, asks
 * IviNetTypeCache.GetImportedType for that type and casts the result to the IviNet kind the
 * property declares. The static constructor runs Initialize once, and internal callers may run it
 * again. No lookup happens until a getter reads Value, so the type cache is consulted only on
 * demand, and each field's lookup runs at most once per Initialize call.
 */
using System;

namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    ///     Information about primitive .NET types.
    /// </summary>
    public static class IviNetPrimitiveType
    {
        /// <summary>
        /// The runtime runs this before the first access to any member, so every Lazy field is
        /// assigned before a getter can dereference it. Without this call each getter would throw
        /// NullReferenceException on its null field.
        /// </summary>
        static IviNetPrimitiveType()
        {
            Initialize();
        }

        /// <summary>
        /// Assigns new Lazy instances rather than resetting the old ones. A repeated call therefore
        /// discards descriptors already resolved, and the next read of each property repeats its
        /// decode and lookup. Descriptors handed out earlier are left untouched, so a caller
        /// holding one may keep an object that is no longer the one the property returns.
        /// </summary>
        static internal void Initialize()
        {
            // Only closures are created here; nothing is decoded or looked up at this point. If
            // the cache returns something other than an IviNetClass for this name, the cast throws
            // InvalidCastException from the first read of Array, not from Initialize.
            arrayType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetClass>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetClass)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒪᓛᓛᓊᓢ"), true));
            // The struct entries follow the same pattern as the Array entry. Each differs only in
            // the stored name and in casting the lookup result to IviNetStruct.
            booleanType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒫᓘᓘᓕᓎᓊᓗ"), true));
            byteType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒫᓢᓝᓎ"), true));
            charType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒬᓑᓊᓛ"), true));
            dateTimeType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒭᓊᓝᓎᒽᓒᓖᓎ"), true));
            decimalType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒭᓎᓌᓒᓖᓊᓕ"), true));
            doubleType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒭᓘᓞᓋᓕᓎ"), true));
            guidType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒰᓞᓒᓍ"), true));
            // This is the only entry cast to IviNetInterface. Its field name comparableType does
            // not match the IComparable property that reads it.
            comparableType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetInterface>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetInterface)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒲᒬᓘᓖᓙᓊᓛᓊᓋᓕᓎ"), true));
            intPtrType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒲᓗᓝᒹᓝᓛ"), true));
            int16Type = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒲᓗᓝᒚᒟ"), true));
            int32Type = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒲᓗᓝᒜᒛ"), true));
            int64Type = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒲᓗᓝᒟᒝ"), true));
            // Object, like Array and String, is cast to IviNetClass. Every entry that is neither
            // one of these three nor the interface entry is cast to IviNetStruct.
            objectType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetClass>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetClass)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒸᓋᓓᓎᓌᓝ"), true));
            sbyteType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒼᒫᓢᓝᓎ"), true));
            singleType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒼᓒᓗᓐᓕᓎ"), true));
            stringType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetClass>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetClass)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒼᓝᓛᓒᓗᓐ"), true));
            timeSpanType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒽᓒᓖᓎᒼᓙᓊᓗ"), true));
            uint16Type = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒾᒲᓗᓝᒚᒟ"), true));
            uint32Type = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒾᒲᓗᓝᒜᒛ"), true));
            uint64Type = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒾᒲᓗᓝᒟᒝ"), true));
            uintPtrType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒾᒲᓗᓝᒹᓝᓛ"), true));
            // Void is cast to IviNetStruct like the numeric entries, so the cache must return a
            // struct descriptor for this name or the first read of Void throws.
            voidType = new global::System.Lazy<global::ZennoVex.Nimbus.IviNet.IviNetStruct>(
            () => (global::ZennoVex.Nimbus.IviNet.IviNetStruct)global::ZennoVex.Nimbus.IviNet.IviNetTypeCache.GetImportedType(global::ZennoVex.Nimbus.StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒗᒿᓘᓒᓍ"), true));
        }
        /// <summary>
        /// A Lazy&lt;T&gt; built from a factory alone uses ExecutionAndPublication mode. Concurrent
        /// first reads run the factory once and all receive the same instance. An exception thrown
        /// by the factory is cached and rethrown on every later read until Initialize replaces the
        /// field.
        /// </summary>
        private static Lazy<IviNetClass> arrayType;
        private static Lazy<IviNetStruct> booleanType;
        private static Lazy<IviNetStruct> byteType;
        private static Lazy<IviNetStruct> charType;
        private static Lazy<IviNetStruct> dateTimeType;
        private static Lazy<IviNetStruct> decimalType;
        private static Lazy<IviNetStruct> doubleType;
        private static Lazy<IviNetStruct> guidType;
        private static Lazy<IviNetInterface> comparableType;
        private static Lazy<IviNetStruct> intPtrType;
        private static Lazy<IviNetStruct> int16Type;
        private static Lazy<IviNetStruct> int32Type;
        private static Lazy<IviNetStruct> int64Type;
        private static Lazy<IviNetClass> objectType;
        private static Lazy<IviNetStruct> sbyteType;
        private static Lazy<IviNetStruct> singleType;
        private static Lazy<IviNetClass> stringType;
        private static Lazy<IviNetStruct> timeSpanType;
        private static Lazy<IviNetStruct> uint16Type;
        private static Lazy<IviNetStruct> uint32Type;
        private static Lazy<IviNetStruct> uint64Type;
        private static Lazy<IviNetStruct> uintPtrType;
        private static Lazy<IviNetStruct> voidType;

        /// <summary>The System.Array type.</summary>
        public static IviNetClass Array
        {
            // The first read of Value triggers the decode, the lookup and the cast. Later reads
            // return the cached descriptor, so repeated reads yield the same object unless
            // Initialize has run in between.
            get
            {
                return arrayType.Value;
            }
        }

        /// <summary>The System.Boolean type.</summary>
        public static IviNetStruct Boolean
        {
            get
            {
                return booleanType.Value;
            }
        }

        /// <summary>The System.Byte type.</summary>
        public static IviNetStruct Byte
        {
            get
            {
                return byteType.Value;
            }
        }

        /// <summary>The System.Char type.</summary>
        public static IviNetStruct Char
        {
            get
            {
                return charType.Value;
            }
        }

        /// <summary>The System.String type.</summary>
        public static IviNetClass String
        {
            // This getter is declared out of field order and reads stringType. Each getter is
            // paired with its field only by name. Since all three class fields share the same Lazy
            // type, pointing this getter at arrayType or objectType would still compile and hand
            // out the wrong descriptor silently.
            get
            {
                return stringType.Value;
            }
        }

        /// <summary>The System.DateTime type.</summary>
        public static IviNetStruct DateTime
        {
            get
            {
                return dateTimeType.Value;
            }
        }

        /// <summary>The System.Decimal type.</summary>
        public static IviNetStruct Decimal
        {
            get
            {
                return decimalType.Value;
            }
        }

        /// <summary>The System.Double type.</summary>
        public static IviNetStruct Double
        {
            get
            {
                return doubleType.Value;
            }
        }

        /// <summary>The System.Guid type.</summary>
        public static IviNetStruct Guid
        {
            get
            {
                return guidType.Value;
            }
        }

        /// <summary>The System.IComparable interface type.</summary>
        public static IviNetInterface IComparable
        {
            // This is the only getter returning IviNetInterface. Callers expecting a struct or
            // class descriptor cannot receive it here, because the element type of comparableType
            // fixes the kind.
            get
            {
                return comparableType.Value;
            }
        }

        /// <summary>The System.Int16 type.</summary>
        public static IviNetStruct Int16
        {
            get
            {
                return int16Type.Value;
            }
        }

        /// <summary>The System.Int32 type.</summary>
        public static IviNetStruct Int32
        {
            get
            {
                return int32Type.Value;
            }
        }

        /// <summary>The System.Int64 type.</summary>
        public static IviNetStruct Int64
        {
            get
            {
                return int64Type.Value;
            }
        }

        /// <summary>The System.IntPtr type.</summary>
        public static IviNetStruct IntPtr
        {
            // The value comes from intPtrType. A failure in the decode, the lookup or the cast
            // surfaces from this getter on first use, not at type initialization.
            get
            {
                return intPtrType.Value;
            }
        }

        /// <summary>The System.Object type.</summary>
        public static IviNetClass Object
        {
            // Reads objectType. Like the other class-kind getters, it returns whatever IviNetClass
            // the cache produced for the stored name; this getter does no further validation.
            get
            {
                return objectType.Value;
            }
        }

        /// <summary>The System.SByte type.</summary>
        public static IviNetStruct SByte
        {
            get
            {
                return sbyteType.Value;
            }
        }

        /// <summary>The System.Single type.</summary>
        public static IviNetStruct Single
        {
            get
            {
                return singleType.Value;
            }
        }

        /// <summary>The System.TimeSpan type.</summary>
        public static IviNetStruct TimeSpan
        {
            get
            {
                return timeSpanType.Value;
            }
        }

        /// <summary>The System.UInt16 type.</summary>
        public static IviNetStruct UInt16
        {
            // UInt16, UInt32 and UInt64 read the uint-prefixed fields. Those fields differ from
            // int16Type, int32Type and int64Type only in the stored name, so each signed and
            // unsigned pair shares identical construction logic.
            get
            {
                return uint16Type.Value;
            }
        }

        /// <summary>The System.UInt32 type.</summary>
        public static IviNetStruct UInt32
        {
            get
            {
                return uint32Type.Value;
            }
        }

        /// <summary>The System.UInt64 type.</summary>
        public static IviNetStruct UInt64
        {
            get
            {
                return uint64Type.Value;
            }
        }

        /// <summary>The System.UIntPtr type.</summary>
        public static IviNetStruct UIntPtr
        {
            // Reads uintPtrType, the unsigned counterpart of the IntPtr entry, built with the same
            // factory pattern.
            get
            {
                return uintPtrType.Value;
            }
        }

        /// <summary>The System.Void type.</summary>
        public static IviNetStruct Void
        {
            // Like every getter here, this one catches nothing. An exception from
            // StringDecoder.Decode, from IviNetTypeCache.GetImportedType or from the cast reaches
            // the caller on the first read and, through Lazy caching, on each read after it.
            get
            {
                return voidType.Value;
            }
        }
    }
}
