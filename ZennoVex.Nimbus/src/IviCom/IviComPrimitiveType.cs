/*
 * Defines a fixed set of IVI-COM primitive types as shared single instances, each created once in
 * a static field and given its name string. Callers reach an instance either through a named
 * static property or by passing its name string to LookupByName, which maps the string back to the
 * same object. Because the constructor is private, no other instance can be made, so two
 * references to the same primitive are the same object.
 */
using System;

namespace ZennoVex.Nimbus.IviCom
{
	/// <summary>
	/// Class that represents an IVI-COM primitive type.
	/// </summary>
	public sealed class IviComPrimitiveType : IviComType
	{
        /// <summary>
        /// Private, so the static fields below hold the only instances, and code comparing
        /// primitives can rely on reference equality.
        /// </summary>
        private IviComPrimitiveType(string name)
		{
		    // The stored string is the same one LookupByName matches against, for example "uint32"
		    // for the UInt32 instance.
		    Name = name;
		}

	    /// <summary>
	    /// Every primitive reports this same kind tag, whatever its name.
	    /// </summary>
	    public override EntityType EntityType
        {
	        get { return EntityType.IviComPrimitiveType; }
	    }

	    /// <summary>
	    /// Property names need not match the lookup keys: Boolean returns the instance created with
	    /// "bool", and Uuid the one created with "uuid".
	    /// </summary>
	    public static IviComPrimitiveType Boolean
		{
            get { return booleanType; }
        }

		public static IviComPrimitiveType Byte
		{
            get { return byteType; }
        }

		public static IviComPrimitiveType String
		{
            get { return stringType; }
        }

		public static IviComPrimitiveType DateTime
		{
            get { return dateTimeType; }
        }

		public static IviComPrimitiveType Decimal
		{
            get { return decimalType; }
        }

		public static IviComPrimitiveType Double
		{
            get { return doubleType; }
        }

		public static IviComPrimitiveType Uuid
		{
            get { return uuidType; }
        }

		public static IviComPrimitiveType Int16
		{
            get { return int16Type; }
        }

		public static IviComPrimitiveType Int32
		{
            get { return int32Type; }
        }

		public static IviComPrimitiveType Int64
		{
            get { return int64Type; }
        }

		public static IviComPrimitiveType SByte
		{
            get { return sByteType; }
        }

		public static IviComPrimitiveType Single
		{
            get { return singleType; }
        }

		public static IviComPrimitiveType UInt16
		{
            get { return uint16Type; }
        }

		public static IviComPrimitiveType UInt32
		{
            get { return uint32Type; }
        }

		public static IviComPrimitiveType UInt64
		{
            get { return uint64Type; }
        }

		public static IviComPrimitiveType Void
		{
            get { return voidType; }
        }

		public static IviComPrimitiveType Variant
		{
            get { return variantType; }
        }

		public static IviComPrimitiveType IUnknown
		{
            get { return iUnknownType; }
        }

		public static IviComPrimitiveType IDispatch
		{
            get { return iDispatchType; }
        }

		/// <summary>
		/// Looks up an IviComPrimitiveType by name.
		/// <param name="name">Name of the IviComPrimitiveType.</param>
		/// <returns>IviComPrimitiveType, if found; null if there is no prmitimive with the specified name.</returns>
		/// </summary>
		public static IviComPrimitiveType LookupByName(string name)
		{
		    // Matching is exact and case-sensitive: "bool" returns the Boolean instance, but
		    // "Bool" or "boolean" falls to default. The two interface keys keep their capitals, so
		    // "iunknown" is not found. A null name also reaches default.
		    switch (name)
			{
				case "bool":
					return booleanType;
				case "byte":
					return byteType;
				case "string":
					return stringType;
				case "datetime":
					return dateTimeType;
				case "decimal":
					return decimalType;
				case "double":
					return doubleType;
				case "uuid":
					return uuidType;
				case "int16":
					return int16Type;
				case "int32":
					return int32Type;
				case "int64":
					return int64Type;
				case "sbyte":
					return sByteType;
				case "single":
					return singleType;
				case "uint16":
					return uint16Type;
				case "uint32":
					return uint32Type;
				case "uint64":
					return uint64Type;
				case "void":
					return voidType;
				case "variant":
	                return variantType;	// CR 29 : treat it as a primitive, not a enum with an underlying base type of Variant
				case "IUnknown":
					return iUnknownType;
				case "IDispatch":
					return iDispatchType;
				default:
					break;
			}
			// Unknown names give null rather than an exception, so callers must check the result
			// before using it.
			return null;
		}		

        /// <summary>
        /// Static initializers run before any static member of the class is first used, so the
        /// properties and LookupByName never see these fields unset, even though the fields are
        /// declared after them.
        /// </summary>
        private static IviComPrimitiveType booleanType = new IviComPrimitiveType("bool");
        private static IviComPrimitiveType byteType = new IviComPrimitiveType("byte");
        private static IviComPrimitiveType stringType = new IviComPrimitiveType("string");
        private static IviComPrimitiveType dateTimeType = new IviComPrimitiveType("datetime");
        private static IviComPrimitiveType decimalType = new IviComPrimitiveType("decimal");
        private static IviComPrimitiveType doubleType = new IviComPrimitiveType("double");
        private static IviComPrimitiveType uuidType = new IviComPrimitiveType("uuid");
        private static IviComPrimitiveType int16Type = new IviComPrimitiveType("int16");
        private static IviComPrimitiveType int32Type = new IviComPrimitiveType("int32");
        private static IviComPrimitiveType int64Type = new IviComPrimitiveType("int64");
        private static IviComPrimitiveType sByteType = new IviComPrimitiveType("sbyte");
        private static IviComPrimitiveType singleType = new IviComPrimitiveType("single");
        private static IviComPrimitiveType uint16Type = new IviComPrimitiveType("uint16");
        private static IviComPrimitiveType uint32Type = new IviComPrimitiveType("uint32");
        private static IviComPrimitiveType uint64Type = new IviComPrimitiveType("uint64");
        private static IviComPrimitiveType voidType = new IviComPrimitiveType("void");
        private static IviComPrimitiveType variantType = new IviComPrimitiveType("variant");
        private static IviComPrimitiveType iUnknownType = new IviComPrimitiveType("IUnknown");
        /// <summary>
        /// Each string here matches its case label in LookupByName, so adding a primitive needs a
        /// field, a property and a case kept in step.
        /// </summary>
        private static IviComPrimitiveType iDispatchType = new IviComPrimitiveType("IDispatch");
	}
}
