/*
 * Turns an IVI-COM type into how that type is spelled in C++, IDL, C#, Visual Basic or as a
 * namespace-qualified .NET name. Each method first rejects null. It then passes user-defined types
 * through by their own name: interfaces and enums in C++, and also classes for the managed
 * targets. Every other type is mapped by its Name through a fixed switch. GetIdlName builds on
 * GetCppName and decorates its output for arrays, enums and output parameters. The methods share
 * no state, so the order of calls does not matter.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ZennoVex.IviDriver.ObjectModel.IviC;

namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    public static class IviComTypeFormatter
    {
        /// <summary>
        /// Enums are checked before interfaces and come out as their bare name, while interfaces
        /// gain a trailing pointer star, so an interface named IFoo gives "IFoo*". Any other type,
        /// classes included, goes to the switch by name. There, a name without a case throws
        /// ArgumentException with the name in the message.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static string GetCppName(IviComType type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // Every branch below either assigns this or throws, so the empty starting value is
            // never returned.
            string result = string.Empty;

            if (type is IviComEnum)
            {
                result = type.Name;
            }
            else if (type is IviComInterface)
            {
                result = type.Name + "*";
            }
            else
            {
                switch (type.Name)
                {
                    // Boolean maps to the COM VARIANT_BOOL, while the handle and numeric types
                    // below map to their Vi-prefixed names.
                    case "Boolean":
                        result = "VARIANT_BOOL";
                        break;

                    case "Byte":
                        result = "unsigned char";
                        break;

                    case "Session":
                        result = "ViSession";
                        break;

                    // String is spelled as a character pointer, so it already carries one level of
                    // indirection before GetIdlName adds any.
                    case "String":
                        result = "ViChar *";
                        break;

                    case "Rsrc":
                        result = "ViRsrc";
                        break;

                    case "Attr":
                        result = "ViAttr";
                        break;

                    case "Status":
                        result = "ViStatus";
                        break;

                    case "Int16":
                        result = "ViInt16";
                        break;

                    case "Int32":
                        result = "ViInt32";
                        break;

                    case "Real32":
                        result = "ViReal32";
                        break;

                    case "Real64":
                        result = "ViReal64";
                        break;

                    default:
                        throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture, "Unknown IVI-COM type encountered: {0}", type.Name), "type");
                }
            }

            return result;
        }

        /// <summary>
        /// Arrays are wrapped as a pointer to a SAFEARRAY of the C++ name. In that branch neither
        /// isInput nor the enum prefix is applied, so an Int32 array gives "SAFEARRAY(ViInt32) *"
        /// whether it is input or output.
        /// </summary>
        public static string GetIdlName(
            IviComType type, bool isArray, bool isInput)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            string result;

            if (isArray)
            {
                result = string.Format(
                    CultureInfo.InvariantCulture,
                    "SAFEARRAY({0}) *", GetCppName(type));
            }
            else
            {
                // For a scalar, an enum gets the IDL "enum " prefix and an output parameter gets
                // one more star. For example, an output Int32 becomes "ViInt32*", an output
                // interface IFoo becomes "IFoo**", and an input enum named Mode stays "enum Mode".
                result = GetCppName(type);

                if (type is IviComEnum)
                    result = "enum " + result;

                if (!isInput)
                    result += "*";
            }

            return result;
        }

        /// <summary>
        /// Unlike GetCppName, classes are passed through by name too, and interfaces get no pointer
        /// star. Session, Rsrc, Attr and Status all become int, the same as Int32, and Boolean
        /// becomes IviBoolean rather than the built-in bool.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static string GetCSharpName(IviComType type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            string result = string.Empty;

            if ((type is IviComInterface) ||
                (type is IviComEnum) ||
                (type is IviComClass))
            {
                result = type.Name;
            }
            else
            {
                switch (type.Name)
                {
                    case "Boolean":
                        result = "IviBoolean";
                        break;

                    case "Byte":
                        result = "byte";
                        break;

                    case "Session":
                        result = "int";
                        break;

                    case "String":
                        result = "string";
                        break;

                    case "Rsrc":
                        result = "int";
                        break;

                    case "Attr":
                        result = "int";
                        break;

                    case "Status":
                        result = "int";
                        break;

                    case "Int16":
                        result = "short";
                        break;

                    case "Int32":
                        result = "int";
                        break;

                    case "Int64":
                        result = "long";
                        break;

                    case "Real32":
                        result = "float";
                        break;

                    case "Real64":
                        result = "double";
                        break;

                    default:
                        throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture, "Unknown IVI-COM type encountered: {0}", type.Name), "type");
                }
            }

            return result;
        }

        /// <summary>
        /// Has the same shape as GetCSharpName but uses Visual Basic keywords. Int16 becomes Short,
        /// and Int32 becomes Integer, as do Session, Rsrc, Attr and Status. Int64 becomes Long,
        /// Real32 becomes Single, and Boolean becomes the built-in Boolean.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static string GetVisualBasicName(IviComType type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            string result = string.Empty;

            if ((type is IviComInterface) ||
                (type is IviComEnum) ||
                (type is IviComClass))
            {
                result = type.Name;
            }
            else
            {
                switch (type.Name)
                {
                    case "Boolean":
                        result = "Boolean";
                        break;

                    case "Byte":
                        result = "Byte";
                        break;

                    case "Session":
                        result = "Integer";
                        break;

                    case "String":
                        result = "String";
                        break;

                    case "Rsrc":
                        result = "Integer";
                        break;

                    case "Attr":
                        result = "Integer";
                        break;

                    case "Status":
                        result = "Integer";
                        break;

                    case "Int16":
                        result = "Short";
                        break;

                    case "Int32":
                        result = "Integer";
                        break;

                    case "Int64":
                        result = "Long";
                        break;

                    case "Real32":
                        result = "Single";
                        break;

                    case "Real64":
                        result = "Double";
                        break;

                    default:
                        throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture, "Unknown IVI-COM type encountered: {0}", type.Name), "type");
                }
            }

            return result;
        }

        /// <summary>
        /// Gives the framework type's full name rather than a language keyword, so a type that
        /// GetCSharpName spells int comes out here as System.Int32. User-defined interfaces, enums
        /// and classes return their NamespaceQualifiedName instead of Name. IUnknown has a case
        /// here and maps to System.Object.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static string GetDotNetNamespaceQualifiedName(IviComType type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            string result = string.Empty;

            if (type is IviComInterface ||
                type is IviComEnum ||
                type is IviComClass)
            {
                result = type.NamespaceQualifiedName;
            }
            else
            {
                switch (type.Name)
                {
                    case "Boolean":
                        result = "System.Boolean";
                        break;

                    case "Byte":
                        result = "System.Byte";
                        break;

                    // Session, Rsrc, Attr and Status all map to System.Int32, matching the int
                    // that GetCSharpName gives them.
                    case "Session":
                        result = "System.Int32";
                        break;

                    case "Int16":
                        result = "System.Int16";
                        break;

                    case "Int32":
                        result = "System.Int32";
                        break;

                    case "Int64":
                        result = "System.Int64";
                        break;

                    case "Real32":
                        result = "System.Single";
                        break;

                    case "Real64":
                        result = "System.Double";
                        break;

                    case "String":
                        result = "System.String";
                        break;

                    case "Rsrc":
                        result = "System.Int32";
                        break;

                    case "Attr":
                        result = "System.Int32";
                        break;

                    case "Status":
                        result = "System.Int32";
                        break;

                    case "IUnknown":
                        result = "System.Object";
                        break;

                    // An unmatched name throws ArgumentException that names the type, with the
                    // message formatted in the current culture.
                    default:
                        throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture, 
                            "Unknown IVI-COM type encountered: {0}", type.Name), 
                            "type");
                }
            }

            return result;
        }
    }
}
