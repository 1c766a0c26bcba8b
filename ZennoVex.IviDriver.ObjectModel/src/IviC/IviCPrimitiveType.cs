/*
 * Defines a closed set of named IVI-C primitive types as shared instances and finds them either by
 * type name or from an IVI-COM primitive type. Each of the thirteen static fields is built once
 * through the private constructor, and the public static properties return those same objects, so
 * callers can compare types by reference. LookupByName accepts all thirteen names and returns null
 * for any other. FromIviComType accepts only the nine names that have an IVI-COM counterpart and
 * throws for the rest.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ZennoVex.IviDriver.ObjectModel.IviCom;

namespace ZennoVex.IviDriver.ObjectModel.IviC
{
    /// <summary>
    /// The class is sealed and its constructor is private, so no instances exist beyond the static
    /// fields below.
    /// </summary>
    public sealed class IviCPrimitiveType : IviCType
    {
        /// <summary>
        /// Static initializers run before any static property is first read, so every property
        /// returns a ready, non-null instance.
        /// </summary>
        static IviCPrimitiveType attr = new IviCPrimitiveType("Attr");
        static IviCPrimitiveType boolType = new IviCPrimitiveType("Boolean");
        static IviCPrimitiveType byteType = new IviCPrimitiveType("Byte");
        static IviCPrimitiveType str = new IviCPrimitiveType("String");
        static IviCPrimitiveType rsrc = new IviCPrimitiveType("Rsrc");
        static IviCPrimitiveType session = new IviCPrimitiveType("Session");
        static IviCPrimitiveType status = new IviCPrimitiveType("Status");
        static IviCPrimitiveType real32 = new IviCPrimitiveType("Real32");
        static IviCPrimitiveType real64 = new IviCPrimitiveType("Real64");
        static IviCPrimitiveType int16 = new IviCPrimitiveType("Int16");
        static IviCPrimitiveType int32 = new IviCPrimitiveType("Int32");
        static IviCPrimitiveType int64 = new IviCPrimitiveType("Int64");
        static IviCPrimitiveType iunknown = new IviCPrimitiveType("IUnknown");

        /// <summary>
        /// Only this class can call this constructor, and the name is the only state each instance
        /// is given here.
        /// </summary>
        IviCPrimitiveType(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Every instance reports the same EntityType.IviCPrimitiveType, whatever its name.
        /// </summary>
        public override EntityType EntityType
        {
            get { return EntityType.IviCPrimitiveType; }
        }

        public static IviCPrimitiveType Attr
        {
            get { return attr; }
        }

        public static IviCPrimitiveType Boolean
        {
            get { return boolType; }
        }

        public static IviCPrimitiveType Byte
        {
            get { return byteType; }
        }

        public static IviCPrimitiveType String
        {
            get { return str; }
        }

        public static IviCPrimitiveType Rsrc
        {
            get { return rsrc; }
        }

        public static IviCPrimitiveType Session
        {
            get { return session; }
        }

        public static IviCPrimitiveType Status
        {
            get { return status; }
        }

        public static IviCPrimitiveType Real32
        {
            get { return real32; }
        }

        public static IviCPrimitiveType Real64
        {
            get { return real64; }
        }

        public static IviCPrimitiveType Int16
        {
            get { return int16; }
        }

        public static IviCPrimitiveType Int32
        {
            get { return int32; }
        }

        public static IviCPrimitiveType Int64
        {
            get { return int64; }
        }

        public static IviCPrimitiveType IUnknown
        {
            get { return iunknown; }
        }

        /// <summary>
        /// Converts by matching the IVI-COM type's Name against nine names, so an IVI-COM type
        /// named Real64 yields the shared Real64 instance. Attr, Rsrc, Session and Status have no
        /// case in this switch, so those names raise ArgumentException, as any unknown name does. A
        /// null argument raises ArgumentNullException before Name is read.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public static IviCPrimitiveType FromIviComType(IviComPrimitiveType iviComType)
        {
            if (iviComType == null)
                throw new ArgumentNullException("iviComType");

            switch (iviComType.Name)
            {
                case "Boolean":
                    return IviCPrimitiveType.Boolean;

                case "Byte":
                    return IviCPrimitiveType.Byte;

                case "Int16":
                    return IviCPrimitiveType.Int16;

                case "Int32":
                    return IviCPrimitiveType.Int32;

                case "Int64":
                    return IviCPrimitiveType.Int64;

                case "Real32":
                    return IviCPrimitiveType.Real32;

                case "Real64":
                    return IviCPrimitiveType.Real64;

                case "String":
                    return IviCPrimitiveType.String;

                case "IUnknown":
                    return IviCPrimitiveType.IUnknown;

                default:
                    throw new ArgumentException("iviComType does not correspond to an IVI-C primitive type.", "iviComType");
            }
        }

        /// <summary>
        /// Unlike FromIviComType, an unmatched name returns null instead of throwing, so callers
        /// must check the result. A null name also returns null, because a switch on a null string
        /// falls to default. Matching is case-sensitive, so "int32" returns null.
        /// </summary>
        public static IviCPrimitiveType LookupByName(string name)
        {
            switch (name)
            {
                case "Attr":
                    return Attr;

                case "Boolean":
                    return Boolean;

                case "Byte":
                    return Byte;

                case "Rsrc":
                    return Rsrc;

                case "Real32":
                    return Real32;

                case "Real64":
                    return Real64;

                case "Int16":
                    return Int16;

                case "Int32":
                    return Int32;

                case "Int64":
                    return Int64;

                case "Session":
                    return Session;

                case "Status":
                    return Status;

                case "String":
                    return String;

                case "IUnknown":
                    return IUnknown;

                default:
                    return null;
            }
        }
    }
}
