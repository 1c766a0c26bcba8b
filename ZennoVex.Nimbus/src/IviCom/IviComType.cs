namespace ZennoVex.Nimbus.IviCom
{
    #region Using Directives

    using System;
    using System.Diagnostics;
    using System.Globalization;

    #endregion Using Directives

    /// <summary>
    /// Class to manage converting the type's name
    /// to other representations.
    /// </summary>
    public static class IviComTypeFormatter
    {
        /// <summary>
        /// Retrieves the IviCom type name appropriate for use inside C++.
        /// </summary>
        /// <param name="type">The IviCom type.</param>
        /// <returns>The C++ name of the IviCom type.</returns>
        public static string GetCppName(IviComType type)
        {
            #region Sanity checks

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            #endregion Sanity checks

            // This starting value is never returned, because every branch either assigns name or
            // throws.
            var name = String.Empty;

            // Enums are tested before interfaces because the two kinds are spelled differently: an
            // enum keeps its bare name, while an interface becomes a pointer, so "IFoo" turns into
            // "IFoo*". Any other type, including an IviComClass, falls through to the switch below
            // and must carry one of the primitive names listed there.
            if (type is IviComEnum)
            {
                name = type.Name;
            }
            else if (type is IviComInterface)
            {
                name = type.Name + "*";
            }
            else
            {
                switch (type.Name)
                {
                    case "bool":
                        name = "VARIANT_BOOL";
                        break;

                    case "byte":
                        name = "unsigned char";
                        break;

                    case "double":
                        name = "double";
                        break;

                    case "short":
                    case "int16":
                        name = "short";
                        break;

                    case "int":
                    case "int32":
                        // A 32-bit integer is spelled "long" here because C++ long is 32 bits in
                        // COM code. The 64-bit "long" and "int64" therefore map to "_int64", and the
                        // unsigned names follow the same pattern. Each primitive is matched under its
                        // IviComPrimitiveType name ("int32") and its C# counterpart ("int").
                        name = "long";
                        break;

                    case "long":
                    case "int64":
                        name = "_int64";
                        break;

                    case "sbyte":
                        name = "signed char";
                        break;

                    case "float":
                    case "single":
                        name = "float";
                        break;

                    case "string":
                        // Strings cross the COM boundary as BSTR, not as char pointers.
                        name = "BSTR";
                        break;

                    case "ushort":
                    case "uint16":
                        name = "unsigned short";
                        break;

                    case "uint":
                    case "uint32":
                        name = "unsigned long";
                        break;

                    case "ulong":
                    case "uint64":
                        name = "unsigned _int64";
                        break;

                    case "void":
                        name = "void";
                        break;

                    default:
                        var exceptionMessage = String.Format(
                            CultureInfo.CurrentCulture,
                            "Internal error: Unrecognized IviComType name '{0}'.  Report this issue to <support@vendor.example>.",
                            type.Name);

                        // An unknown name throws instead of returning an empty string, so
                        // generated source never contains a blank type.
                        throw new ArgumentException(exceptionMessage, "type");
                }
            }

            return name;
        }

        /// <summary>
        /// Retrieves the IviCom type name appropriate for use inside interface definition files.
        /// </summary>
        /// <param name="type">The IviCom type.</param>
        /// <param name="isArray">Indicates whether this type will be used as an array.</param>
        /// <param name="isInput">Indicates whether this type will be used as an input.</param>
        /// <returns>The IDL name of the IviCom type.</returns>
        public static string GetIdlName(IviComType type, bool isArray, bool isInput)
        {
            #region Sanity checks

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            #endregion Sanity checks

            // This starting value is never returned, because both branches assign name.
            var name = String.Empty;

            if (isArray)
            {
                // Arrays are always wrapped in the SafeArray descriptor, whatever isInput says.
                // The enum prefix is not added here. For example, an int array becomes
                // "_SafeArrayTypeDescriptor<long>*".
                name = String.Format(CultureInfo.InvariantCulture, "_SafeArrayTypeDescriptor<{0}>*", IviComTypeFormatter.GetCppName(type));
            }
            else
            {
                name = IviComTypeFormatter.GetCppName(type);

                if (type is IviComEnum)
                {
                    // Enums get the "enum" keyword only in the non-array form. An output enum
                    // parameter named "Mode" is written "enum Mode*".
                    name = "enum " + name;
                }

                // Output parameters are passed by pointer, so one more "*" is added on top of any
                // that GetCppName already produced. An output int becomes "long*", and an output
                // interface "IFoo" becomes "IFoo**".
                if (!isInput)
                {
                    name += "*";
                }
            }

            return name;
        }

        /// <summary>
        /// Retrieves the IviCom type name appropriate for use in .CS files.
        /// </summary>
        /// <param name="type">The IviCom type.</param>
        /// <returns>The C# name of the IviCom type.</returns>
        public static string GetCSharpName(IviComType type)
        {
            #region Sanity checks

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            #endregion Sanity checks

            var name = String.Empty;

            // Interfaces, enums and classes keep their declared names unchanged. Only primitive
            // type names go through the switch.
            if ((type is IviComInterface) || (type is IviComEnum) || (type is IviComClass))
            {
                name = type.Name;
            }
            else
            {
                switch (type.Name)
                {
                    case "bool":
                        name = "bool";
                        break;

                    case "byte":
                        name = "byte";
                        break;

                    case "double":
                        name = "double";
                        break;

                    case "short":
                    case "int16":
                        name = "short";
                        break;

                    case "int":
                    case "int32":
                        name = "int";
                        break;

                    case "long":
                    case "int64":
                        name = "long";
                        break;

                    case "sbyte":
                        name = "sbyte";
                        break;

                    case "float":
                    case "single":
                        name = "float";
                        break;

                    case "string":
                        name = "string";
                        break;

                    case "ushort":
                    case "uint16":
                        name = "ushort";
                        break;

                    case "uint":
                    case "uint32":
                        name = "uint";
                        break;

                    case "ulong":
                    case "uint64":
                        name = "ulong";
                        break;

                    case "void":
                        name = "void";
                        break;

                    default:
                        var exceptionMessage = String.Format(
                            CultureInfo.CurrentCulture,
                            "Internal error: Unrecognized IviComType name '{0}'.  Report this issue to <support@vendor.example>.",
                            type.Name);

                        throw new ArgumentException(exceptionMessage, "type");
                }
            }

            return name;
        }

        /// <summary>
        /// Retrieves the IviCom type name appropriate for use in .VB files.
        /// </summary>
        /// <param name="type">The IviCom type.</param>
        /// <returns>The Visual Basic name of the IviCom type.</returns>
        public static string GetVisualBasicName(IviComType type)
        {
            #region Sanity checks

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            #endregion Sanity checks

            var name = String.Empty;

            if ((type is IviComInterface) || (type is IviComEnum) || (type is IviComClass))
            {
                name = type.Name;
            }
            else
            {
                switch (type.Name)
                {
                    case "bool":
                        name = "Boolean";
                        break;

                    case "byte":
                        name = "Byte";
                        break;

                    case "double":
                        name = "Double";
                        break;

                    case "short":
                    case "int16":
                        name = "Short";
                        break;

                    case "int":
                    case "int32":
                        // Visual Basic Integer is 32 bits and Long is 64 bits, which matches the
                        // C# int and long.
                        name = "Integer";
                        break;

                    case "long":
                    case "int64":
                        name = "Long";
                        break;

                    case "sbyte":
                        name = "SByte";
                        break;

                    case "float":
                    case "single":
                        name = "Single";
                        break;

                    case "string":
                        name = "String";
                        break;

                    case "ushort":
                    case "uint16":
                        // Unsigned types use the framework structure names. The VB aliases UShort,
                        // UInteger and ULong would name the same types.
                        name = "UInt16";
                        break;

                    case "uint":
                    case "uint32":
                        name = "UInt32";
                        break;

                    case "ulong":
                    case "uint64":
                        name = "UInt64";
                        break;

                    default:
                        var exceptionMessage = String.Format(
                            CultureInfo.CurrentCulture,
                            "Internal error: Unrecognized IviComType name '{0}'.  Report this issue to <support@vendor.example>.",
                            type.Name);

                        throw new ArgumentException(exceptionMessage, "type");
                }
            }

            return name;
        }

        /// <summary>
        /// Retrieves the IviCom type namespace qualified name appropriate for use in .NET files.
        /// </summary>
        /// <param name="type">The IviCom type.</param>
        /// <returns>The .NET namespace qualified name of the IviCom type.</returns>
        public static string GetDotNetNamespaceQualifiedName(IviComType type)
        {
            #region Sanity checks

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            #endregion Sanity checks

            var name = String.Empty;

            // Named types use NamespaceQualifiedName, which returns Name unless a derived type
            // overrides it.
            if ((type is IviComInterface) || (type is IviComEnum) || (type is IviComClass))
            {
                name = type.NamespaceQualifiedName;
            }
            else
            {
                switch (type.Name)
                {
                    // The "global::" prefix makes the name resolve from the root namespace, so a
                    // generated namespace or type called System cannot capture it.
                    case "bool":
                        name = "global::System.Boolean";
                        break;

                    case "byte":
                        name = "global::System.Byte";
                        break;

                    case "double":
                        name = "global::System.Double";
                        break;

                    case "short":
                    case "int16":
                        name = "global::System.Int16";
                        break;

                    case "int":
                    case "int32":
                        name = "global::System.Int32";
                        break;

                    case "long":
                    case "int64":
                        name = "global::System.Int64";
                        break;

                    case "sbyte":
                        name = "global::System.SByte";
                        break;

                    case "float":
                    case "single":
                        name = "global::System.Single";
                        break;

                    case "string":
                        name = "global::System.String";
                        break;

                    case "ushort":
                    case "uint16":
                        name = "global::System.UInt16";
                        break;

                    case "uint":
                    case "uint32":
                        name = "global::System.UInt32";
                        break;

                    case "ulong":
                    case "uint64":
                        name = "global::System.UInt64";
                        break;

                    case "void":
                        name = "global::System.Void";
                        break;

                    default:
                        var exceptionMessage = String.Format(
                            CultureInfo.CurrentCulture,
                            "Internal error: Unrecognized IviComType name '{0}'.  Report this issue to <support@vendor.example>.",
                            type.Name);

                        throw new ArgumentException(exceptionMessage, "type");
                }
            }

            return name;
        }
    }

    /// <summary>
    /// Abstract base class for types that can be used for
    /// for parameters or return values in IviCom methods
    /// and properties.
    /// </summary>
    [DebuggerDisplay(@"\{Name = {Name}}")]
    public abstract class IviComType : IviComEntity
    {
        #region Fields

        private string name;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IviComType" /> class.
        /// </summary>
        protected IviComType()
            : base()
        {
            // Name starts empty rather than null, and the setter rejects null. So callers can read
            // Name, or switch on it as the formatters do, without a null check.
            this.name = String.Empty;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the name of the type.
        /// </summary>
        /// <value>
        /// The name of the type.
        /// </value>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                #region Sanity checks

                // Only null is rejected here. An empty or malformed name is accepted, because
                // checking the format is left to IsValidTypeName.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                #endregion Sanity checks

                this.name = value;
            }
        }

        /// <summary>
        /// Gets the .NET namespace qualified name of the type.
        /// </summary>
        /// <value>
        /// The .NET namespace qualified name.
        /// </value>
        public virtual string NamespaceQualifiedName
        {
            get
            {
                return this.Name;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Validates that a string is a valid type name in the IviCom.
        /// </summary>
        /// <param name="name">The string to validate.</param>
        /// <returns>
        /// True if <paramref name="name" /> is valid, otherwise false.
        /// </returns>
        protected static bool IsValidTypeName(string name)
        {
            #region Sanity checks

            // A null name is treated as a caller error and throws. An empty name is simply invalid
            // and returns false.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (name.Length == 0)
            {
                return false;
            }

            // The first character must be a letter, and the next check also requires it to be
            // uppercase. "Driver" passes, while "driver", "_Driver" and "2Driver" fail.
            if (!Char.IsLetter(name[0]))
            {
                return false;
            }

            if (!Char.IsUpper(name[0]))
            {
                return false;
            }

            // Every character after the first must be a letter, a digit or an underscore.
            // "Ivi_Driver2" is valid, while "Ivi-Driver" and "Ivi Driver" are not.
            // Char.IsLetterOrDigit also accepts non-ASCII letters and digits.
            for (int i = 1; i < name.Length; i++)
            {
                var ch = name[i];
                if (!Char.IsLetterOrDigit(ch) && (ch != '_'))
                {
                    return false;
                }
            }

            #endregion Sanity checks

            // A single uppercase letter such as "A" passes, because the loop body never runs.
            return true;
        }

        #endregion Methods
    }
}
