namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    /// <summary>
    /// An object that defines a primitive IVI-COM type.
    /// </summary>
    public sealed class IviComPrimitiveType : IviComType
    {
        /// <summary>
        /// Each field holds one shared instance and is assigned only in the static constructor.
        /// </summary>
        private static IviComPrimitiveType boolean;
        private static IviComPrimitiveType bytee;
        private static IviComPrimitiveType stringg;
        private static IviComPrimitiveType datetime;
        private static IviComPrimitiveType decimall;
        private static IviComPrimitiveType doublee;
        private static IviComPrimitiveType guid;
        private static IviComPrimitiveType int16;
        private static IviComPrimitiveType int32;
        private static IviComPrimitiveType int64;
        private static IviComPrimitiveType sbyte_;
        private static IviComPrimitiveType singlee;
        private static IviComPrimitiveType uint16;
        private static IviComPrimitiveType uint32;
        private static IviComPrimitiveType uint64;
        private static IviComPrimitiveType voidd;
        private static IviComPrimitiveType variant;
        private static IviComPrimitiveType iunknown;
        /// <summary>
        /// Each primitive type exists as exactly one shared instance, so two references to the same
        /// primitive compare equal by reference; the private constructor keeps any other instance
        /// from being created.
        /// </summary>
        private static IviComPrimitiveType idispatch;

        /// <summary>
        /// All nineteen instances are built once when the class is first touched, before any static
        /// property or LookupByName can run, so none of the getters ever returns null.
        /// </summary>
        static IviComPrimitiveType()
        {
            boolean = new IviComPrimitiveType("Boolean");
            bytee = new IviComPrimitiveType("Byte");
            stringg = new IviComPrimitiveType("String");
            datetime = new IviComPrimitiveType("DateTime");
            decimall = new IviComPrimitiveType("Decimal");
            doublee = new IviComPrimitiveType("Double");
            guid = new IviComPrimitiveType("Guid");
            int16 = new IviComPrimitiveType("Int16");
            int32 = new IviComPrimitiveType("Int32");
            int64 = new IviComPrimitiveType("Int64");
            sbyte_ = new IviComPrimitiveType("SByte");
            singlee = new IviComPrimitiveType("Single");
            uint16 = new IviComPrimitiveType("UInt16");
            uint32 = new IviComPrimitiveType("UInt32");
            uint64 = new IviComPrimitiveType("UInt64");
            voidd = new IviComPrimitiveType("Void");
            variant = new IviComPrimitiveType("Variant");
            iunknown = new IviComPrimitiveType("IUnknown");
            idispatch = new IviComPrimitiveType("IDispatch");
        }

        /// <summary>
        /// The Name set here is the same text LookupByName matches against; renaming one without
        /// the other makes that instance unreachable by name.
        /// </summary>
        private IviComPrimitiveType(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Gets the entity type of the object.
        /// </summary>
        public override EntityType EntityType
        {
            get
            {
                return EntityType.IviComPrimitiveType;
            }
        }

        /// <summary>
        /// Gets the Boolean .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType Boolean 
        {
            get { return boolean; } 
        }

        /// <summary>
        /// Gets the Byte .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType Byte 
        {
            get { return bytee; } 
        }

        /// <summary>
        /// Gets the String .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType String 
        {
            get { return stringg; } 
        }

        /// <summary>
        /// Gets the DateTime .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType DateTime 
        {
            get { return datetime; } 
        }

        /// <summary>
        /// Gets the Decimal .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType Decimal 
        {
            get { return decimall; } 
        }

        /// <summary>
        /// Gets the Double .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType Double 
        {
            get { return doublee; } 
        }

        /// <summary>
        /// Gets the Guid .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType Uuid 
        {
            get { return guid; } 
        }

        /// <summary>
        /// Gets the Int16 .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType Int16 
        {
            get { return int16; } 
        }

        /// <summary>
        /// Gets the Int32 .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType Int32 
        {
            get { return int32; } 
        }

        /// <summary>
        /// Gets the Int64 .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType Int64 
        {
            get { return int64; } 
        }

        /// <summary>
        /// Gets the SByte .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType SByte 
        {
            get { return sbyte_; } 
        }

        /// <summary>
        /// Gets the Single .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType Single 
        {
            get { return singlee; } 
        }

        /// <summary>
        /// Gets the UInt16 .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType UInt16 
        {
            get { return uint16; } 
        }

        /// <summary>
        /// Gets the UInt32 .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType UInt32 
        {
            get { return uint32; } 
        }

        /// <summary>
        /// Gets the UInt64 .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType UInt64 
        {
            get { return uint64; } 
        }

        /// <summary>
        /// Gets the Void .NET Framework primitive type.
        /// </summary>
        public static IviComPrimitiveType Void 
        {
            get { return voidd; } 
        }

        /// <summary>
        /// Gets the Variant primitive type.
        /// </summary>
        public static IviComPrimitiveType Variant 
        {
            get { return variant; } 
        }

        /// <summary>
        /// Gets the IUnknown primitive type.
        /// </summary>
        public static IviComPrimitiveType IUnknown 
        {
            get { return iunknown; } 
        }

        /// <summary>
        /// Gets the IDispatch primitive type.
        /// </summary>
        public static IviComPrimitiveType IDispatch 
        {
            get { return idispatch; } 
        }

        /// <summary>
        /// Returns an IviComPrimitiveType object that has a name equal to the provided input string.
        /// </summary>
        /// <param name="name">The name of the IviComPrimitiveType instance that is to be returned</param>
        /// <returns>The IviComPrimitiveType instance specified by the name parameter</returns>
        public static IviComPrimitiveType LookupByName(string name)
        {
            // A null name matches no case and falls through to the null result rather than
            // throwing.
            switch (name)
            {
                case "Void":
                    return voidd;

                case "Boolean":
                    return boolean;

                case "String":
                    return stringg;

                case "Single":
                    return singlee;

                case "Int32":
                    return int32;

                case "Int16":
                    return int16;

                case "Int64":
                    return int64;

                case "Byte":
                    return bytee;

                // The type is looked up as "Guid" even though its property is named Uuid; callers
                // that build the text from the property name get no result.
                case "Guid":
                    return guid;

                case "DateTime":
                    return datetime;

                case "Decimal":
                    return decimall;

                case "Double":
                    return doublee;

                case "SByte":
                    return sbyte_;

                case "UInt16":
                    return uint16;

                case "UInt32":
                    return uint32;

                case "UInt64":
                    return uint64;

                case "Variant":
                    return variant;

                case "IUnknown":
                    return iunknown;

                case "IDispatch":
                    return idispatch;
            }

            // An unknown, empty or null name gives null, so callers must check the result before
            // using it.
            return null;
        }
    }
}
