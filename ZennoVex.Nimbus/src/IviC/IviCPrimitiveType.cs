using System;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;


namespace ZennoVex.Nimbus.IviC
{
    /// <summary>Represents a primitive data type defined in the IviCTypes specification.</summary>
    /// <remarks>The string values passed to the constructor are also used by the Name property.</remarks>
    public sealed class IviCPrimitiveType : IviCType
    {
        /// <summary>Backs the public Attr property.</summary>
        private static IviCPrimitiveType attr;


        /// <summary>Backs the public Boolean property.</summary>
        private static IviCPrimitiveType booleanType;


        /// <summary>Backs the public Byte property.</summary>
        private static IviCPrimitiveType byteType;


        /// <summary>Backs the public Int8 property.</summary>
        private static IviCPrimitiveType int8;


        /// <summary>Backs the public String property.</summary>
        private static IviCPrimitiveType stringType;


        /// <summary>Backs the public Rsrc property.</summary>
        private static IviCPrimitiveType rsrc;


        /// <summary>Backs the public Session property.</summary>
        private static IviCPrimitiveType session;


        /// <summary>Backs the public Status property.</summary>
        private static IviCPrimitiveType status;


        /// <summary>Backs the public Real32 property.</summary>
        private static IviCPrimitiveType real32;


        /// <summary>Backs the public Real64 property.</summary>
        private static IviCPrimitiveType real64;


        /// <summary>Backs the public Int16 property.</summary>
        private static IviCPrimitiveType int16;


        /// <summary>Backs the public Int32 property.</summary>
        private static IviCPrimitiveType int32;


        /// <summary>Backs the public Int64 property.</summary>
        private static IviCPrimitiveType int64;


        /// <summary>Initializes the static instances of the IviCPrimitiveType class.</summary>
        static IviCPrimitiveType()
        {
            // Each type exists as a single shared instance. These are created before any static
            // member is used, so comparing references with == is enough to test for a primitive
            // type.
            IviCPrimitiveType.attr = new IviCPrimitiveType("Attr");
            IviCPrimitiveType.booleanType = new IviCPrimitiveType("Boolean");
            IviCPrimitiveType.byteType = new IviCPrimitiveType("Byte");
            IviCPrimitiveType.int8 = new IviCPrimitiveType("Int8");
            IviCPrimitiveType.stringType = new IviCPrimitiveType("String");
            IviCPrimitiveType.rsrc = new IviCPrimitiveType("Rsrc");
            IviCPrimitiveType.session = new IviCPrimitiveType("Session");
            IviCPrimitiveType.status = new IviCPrimitiveType("Status");
            IviCPrimitiveType.real32 = new IviCPrimitiveType("Real32");
            IviCPrimitiveType.real64 = new IviCPrimitiveType("Real64");
            IviCPrimitiveType.int16 = new IviCPrimitiveType("Int16");
            IviCPrimitiveType.int32 = new IviCPrimitiveType("Int32");
            IviCPrimitiveType.int64 = new IviCPrimitiveType("Int64");
        }


        /// <summary>Initializes a new instance of the IviCPrimitiveType class.</summary>
        /// <param name="name">The name of the data type.</param>
        private IviCPrimitiveType(string name)
        {
            // The constructor is private, so no instances exist beyond the thirteen created in the
            // static constructor.
            this.Name = name;
        }


        /// <summary>Gets the value of the EntityType enum that describes the type of object.</summary>
        public override EntityType EntityType
        {
            get
            {
                // The reported entity type is IviCPrimitiveType, matching this IVI-C class.
                // Code that dispatches on EntityType will treat these objects accordingly.
                return ZennoVex.Nimbus.EntityType.IviCPrimitiveType;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the Attr type name.</summary>
        public static IviCPrimitiveType Attr
        {
            get
            {
                return IviCPrimitiveType.attr;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the Boolean type name.</summary>
        public static IviCPrimitiveType Boolean
        {
            get
            {
                return IviCPrimitiveType.booleanType;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the Byte type name.</summary>
        public static IviCPrimitiveType Byte
        {
            get
            {
                return IviCPrimitiveType.byteType;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the String type name.</summary>
        public static IviCPrimitiveType String
        {
            get
            {
                return IviCPrimitiveType.stringType;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the Rsrc type name.</summary>
        public static IviCPrimitiveType Rsrc
        {
            get
            {
                return IviCPrimitiveType.rsrc;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the Session type name.</summary>
        public static IviCPrimitiveType Session
        {
            get
            {
                return IviCPrimitiveType.session;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the Status type name.</summary>
        public static IviCPrimitiveType Status
        {
            get
            {
                return IviCPrimitiveType.status;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the Real32 type name.</summary>
        public static IviCPrimitiveType Real32
        {
            get
            {
                return IviCPrimitiveType.real32;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the Real64 type name.</summary>
        public static IviCPrimitiveType Real64
        {
            get
            {
                return IviCPrimitiveType.real64;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the Int8 type name.</summary>
        public static IviCPrimitiveType Int8
        {
            get
            {
                return IviCPrimitiveType.int8;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the Int16 type name.</summary>
        public static IviCPrimitiveType Int16
        {
            get
            {
                return IviCPrimitiveType.int16;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the Int32 type name.</summary>
        public static IviCPrimitiveType Int32
        {
            get
            {
                return IviCPrimitiveType.int32;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the Int64 type name.</summary>
        public static IviCPrimitiveType Int64
        {
            get
            {
                return IviCPrimitiveType.int64;
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the specified IviCom data type.</summary>
        /// <param name="iviComType">The IviComPrimitiveType object to examine.</param>
        /// <returns>The IviCPrimitiveType that represents the same type as the specified IviCom data type.</returns>
        public static IviCPrimitiveType FromIviComType(IviComPrimitiveType iviComType)
        {
            if (iviComType == null)
                throw new ArgumentNullException("iviComType");

            // Only nine of the thirteen types have an IviCom counterpart. Attr, Rsrc, Session and
            // Status can never be produced here, and any other name throws ArgumentException.
            switch (iviComType.Name)
            {
                case "Boolean":
                    return IviCPrimitiveType.Boolean;

                case "Byte":
                    return IviCPrimitiveType.Byte;

                // SByte maps to Int8, and Single and Double map to Real32 and Real64. The same
                // pairs are used in FromIviNetType, FromClrType and ToClrType, so a change here
                // must be made in all four.
                case "SByte":
                    return IviCPrimitiveType.Int8;

                case "Int16":
                    return IviCPrimitiveType.Int16;

                case "Int32":
                    return IviCPrimitiveType.Int32;

                case "Int64":
                    return IviCPrimitiveType.Int64;

                case "Single":
                    return IviCPrimitiveType.Real32;

                case "Double":
                    return IviCPrimitiveType.Real64;

                case "String":
                    return IviCPrimitiveType.String;

                default:
                    throw new ArgumentException("IviCPrimitiveType_UnrecognizedIviComPrimitiveTypeName", "iviComType");
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the specified IviNet primitive data type.</summary>
        /// <param name="iviNetType">The IviNetType object to examine.</param>
        /// <returns>The IviCPrimitiveType that represents the same type as the specified IviNet primitive data type.
        /// </returns>
        public static IviCPrimitiveType FromIviNetType(IviNetType iviNetType)
        {
            if (iviNetType == null)
                throw new ArgumentNullException("iviNetType");

            // Matching uses the namespace-qualified name, so a short alias such as "int" falls
            // through to the ArgumentException.
            switch (iviNetType.NamespaceQualifiedName)
            {
                case "System.Boolean":
                    return IviCPrimitiveType.Boolean;

                case "System.Byte":
                    return IviCPrimitiveType.Byte;

                case "System.SByte":
                    return IviCPrimitiveType.Int8;

                case "System.Int16":
                    return IviCPrimitiveType.Int16;

                case "System.Int32":
                    return IviCPrimitiveType.Int32;

                case "System.Int64":
                    return IviCPrimitiveType.Int64;

                case "System.Single":
                    return IviCPrimitiveType.Real32;

                case "System.Double":
                    return IviCPrimitiveType.Real64;

                case "System.String":
                    return IviCPrimitiveType.String;

                default:
                    throw new ArgumentException("IviCPrimitiveType_UnrecognizedIviNetPrimitiveTypeName", "iviNetType");
            }
        }


        /// <summary>Gets an IviCPrimitiveType object for the specified common language runtime (CLR) type.</summary>
        /// <param name="type">The Type object to examine.</param>
        /// <returns>The IviCPrimitiveType that represents the same type as the specified CLR type.</returns>
        public static IviCPrimitiveType FromClrType(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // Type.GetTypeCode returns the underlying code for an enum, so an enum with an Int32
            // base maps to Int32. Object, Char, the unsigned types other than Byte, Decimal and
            // DateTime all throw.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    return IviCPrimitiveType.Boolean;

                case TypeCode.Byte:
                    return IviCPrimitiveType.Byte;

                case TypeCode.SByte:
                    return IviCPrimitiveType.Int8;

                case TypeCode.Int16:
                    return IviCPrimitiveType.Int16;

                case TypeCode.Int32:
                    return IviCPrimitiveType.Int32;

                case TypeCode.Int64:
                    return IviCPrimitiveType.Int64;

                case TypeCode.Single:
                    return IviCPrimitiveType.Real32;

                case TypeCode.Double:
                    return IviCPrimitiveType.Real64;

                case TypeCode.String:
                    return IviCPrimitiveType.String;

                default:
                    throw new ArgumentException("IviCPrimitiveType_UnrecognizedPrimitiveTypeName", "type");
            }
        }


        /// <summary>Gets the common language runtime (CLR) type for the specified primitive data type.</summary>
        /// <param name="type">The IviCPrimitiveType object to examine.</param>
        /// <returns>The CLR type that represents the same type as the specified IviCPrimitiveType object.</returns>
        public static Type ToClrType(IviCPrimitiveType type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // Attr, Rsrc, Session and Status have no CLR mapping and throw, so ToClrType does not
            // accept every instance this class exposes.
            switch (type.Name)
            {
                case "Boolean":
                    return typeof(bool);

                case "Byte":
                    return typeof(byte);

                case "Int8":
                    return typeof(sbyte);

                case "Int16":
                    return typeof(short);

                case "Int32":
                    return typeof(int);

                case "Int64":
                    return typeof(long);

                case "Real32":
                    return typeof(float);

                case "Real64":
                    return typeof(double);

                case "String":
                    return typeof(string);

                default:
                    throw new ArgumentException("IviCPrimitiveType_UnrecognizedPrimitiveTypeName", "type");
            }
        }


        /// <summary>Gets an IviCPrimitiveType object of the specified name.</summary>
        /// <param name="name">The type name to look for.</param>
        /// <returns>An IviCPrimitiveType object of the specified name or null if the string does not represent an 
        /// IviCPrimitiveType name.</returns>
        /// <remarks>This method only accepts names defined in the IVI-C type system and does not accept .NET common
        /// type system names like System.String, or aliased names in the common type system like string.</remarks>
        public static IviCPrimitiveType LookupByName(string name)
        {
            // The match is case-sensitive and exact. A null name reaches no case and returns null
            // rather than throwing, unlike the From methods.
            switch (name)
            {
                case "Attr":
                    return IviCPrimitiveType.Attr;

                case "Boolean":
                    return IviCPrimitiveType.Boolean;

                case "Byte":
                    return IviCPrimitiveType.Byte;

                case "String":
                    return IviCPrimitiveType.String;

                case "Rsrc":
                    return IviCPrimitiveType.Rsrc;

                case "Session":
                    return IviCPrimitiveType.Session;

                case "Status":
                    return IviCPrimitiveType.Status;

                case "Real32":
                    return IviCPrimitiveType.Real32;

                case "Real64":
                    return IviCPrimitiveType.Real64;

                case "Int8":
                    return IviCPrimitiveType.Int8;

                case "Int16":
                    return IviCPrimitiveType.Int16;

                case "Int32":
                    return IviCPrimitiveType.Int32;

                case "Int64":
                    return IviCPrimitiveType.Int64;
            }

            return null;
        }
    }
}
