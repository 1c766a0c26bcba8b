/*
 * Maps IVI-C type descriptions to the C type names and declarator suffixes used in generated C
 * declarations. GetCppName and GetAttributeCppName turn an IviCType into a type-name constant:
 * every enum becomes ViInt32, and every other type goes through a switch on its name. The two
 * differ only for Boolean, where a function parameter that isn't In becomes ViInt32 while an
 * attribute stays ViBoolean. GetCppPointer and the GetCppArray overloads then decide whether the
 * name is followed by an asterisk or by brackets, optionally carrying a size. Each method checks
 * its argument for null first and keeps no state.
 */
namespace ZennoVex.IviDriver.ObjectModel.IviC
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    public static class IviCTypeFormatter
    {
        public static string GetCppName(IviCType type, ParameterDirection direction)
        {
            if (type == null)
            {
                throw new ArgumentNullException(Constants.Type);
            }

            string cppName;

            // The enum test runs before the name switch, so every enum becomes ViInt32 whatever
            // its Name holds and never reaches the default throw.
            if (type is IviCEnum)
            {
                cppName = IviDriverSparrow.Constants.ViInt32;
            }
            else
            {
                switch (type.Name)
                {
                    case Constants.Int16:
                        cppName = IviDriverSparrow.Constants.ViInt16;
                        break;
                    case Constants.Int32:
                        cppName = IviDriverSparrow.Constants.ViInt32;
                        break;
                    case Constants.Int64:
                        cppName = IviDriverSparrow.Constants.ViInt64;
                        break;
                    case Constants.Boolean:
                        // Only an In Boolean keeps ViBoolean; Out and any other non-In direction
                        // give ViInt32. Example: (Boolean, In) gives ViBoolean, (Boolean, Out)
                        // gives ViInt32.
                        cppName = ParameterDirection.In == direction ? IviDriverSparrow.Constants.ViBoolean : IviDriverSparrow.Constants.ViInt32;
                        break;
                    case Constants.Single:
                        cppName = IviDriverSparrow.Constants.ViReal32;
                        break;
                    case Constants.Double:
                        cppName = IviDriverSparrow.Constants.ViReal64;
                        break;
                    case Constants.String:
                        cppName = IviDriverSparrow.Constants.ViString;
                        break;
                    case Constants.DateTime:
                        cppName = IviDriverSparrow.Constants.ViDateTime;
                        break;
                    case Constants.Guid:
                        cppName = IviDriverSparrow.Constants.ViGuid;
                        break;
                    // Object has no constant of its own here and is written as ViInt64, the same
                    // name Int64 gets.
                    case Constants.Object:
                        cppName = IviDriverSparrow.Constants.ViInt64;
                        break;
                    // Any name not listed above throws ArgumentException, with the type's ToString
                    // text in the message and Constants.Type as the parameter name.
                    default:
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resources.TypeNotSupportedExceptionMessageFormat, type.ToString()), Constants.Type);
                }
            }

            return cppName;
        }

        /// <summary>
        /// Same mapping as GetCppName but with no direction: Boolean always yields ViBoolean, enums
        /// still map to ViInt32, and unknown names still throw ArgumentException.
        /// </summary>
        public static string GetAttributeCppName(IviCType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(Constants.Type);
            }

            string cppName;

            if (type is IviCEnum)
            {
                cppName = IviDriverSparrow.Constants.ViInt32;
            }
            else
            {
                switch (type.Name)
                {
                    case Constants.Int16:
                        cppName = IviDriverSparrow.Constants.ViInt16;
                        break;
                    case Constants.Int32:
                        cppName = IviDriverSparrow.Constants.ViInt32;
                        break;
                    case Constants.Int64:
                        cppName = IviDriverSparrow.Constants.ViInt64;
                        break;
                    case Constants.Boolean:
                        cppName = IviDriverSparrow.Constants.ViBoolean;
                        break;
                    case Constants.Single:
                        cppName = IviDriverSparrow.Constants.ViReal32;
                        break;
                    case Constants.Double:
                        cppName = IviDriverSparrow.Constants.ViReal64;
                        break;
                    case Constants.String:
                        cppName = IviDriverSparrow.Constants.ViString;
                        break;
                    case Constants.DateTime:
                        cppName = IviDriverSparrow.Constants.ViDateTime;
                        break;
                    case Constants.Guid:
                        cppName = IviDriverSparrow.Constants.ViGuid;
                        break;
                    case Constants.Object:
                        cppName = IviDriverSparrow.Constants.ViInt64;
                        break;
                    default:
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resources.TypeNotSupportedExceptionMessageFormat, type.ToString()), Constants.Type);
                }
            }

            return cppName;
        }

        public static string GetCppPointer(IviCFunctionParameter param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(Constants.Parameter);
            }

            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            // The asterisk is added only for a non-In scalar that isn't a String. Arrays and
            // non-In strings get brackets from GetCppArray instead, so for one parameter the two
            // methods never both emit text. Example: Out Int32 gives Asterisk, while Out Int32
            // array and In Int32 both give an empty string.
            if (ParameterDirection.In != param.Direction && !param.IsArray && !(param.Type == IviCPrimitiveType.String))
            {
                // If the parameter is out the cpp parameter is a pointer and not an array
                stringBuilder.Append(IviDriverSparrow.Constants.Asterisk);
            }

            // When the condition fails, the result is an empty string, not null, so callers can
            // concatenate it directly.
            return stringBuilder.ToString();
        }

        public static string GetCppArray(IviCFunctionParameter param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(Constants.Parameter);
            }

            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            // && binds tighter than ||, so this reads as IsArray or (non-In and String). Every
            // array gets brackets regardless of direction, while a String gets them only when it
            // is not In. Example: In String gives an empty string, Out String gives BracketsArray,
            // and In Double array gives BracketsArray.
            if (param.IsArray || ParameterDirection.In != param.Direction && param.Type == IviCPrimitiveType.String)
            {
                // It's an array or it's a string and it's out
                stringBuilder.Append(IviDriverSparrow.Constants.BracketsArray);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Uses the same test as the unsized overload, but the brackets come from
        /// BracketsArrayWithSizeFormat filled with arraySize. The invariant culture means the
        /// number is written the same way under every locale.
        /// </summary>
        public static string GetCppArray(IviCFunctionParameter param, int arraySize)
        {
            if (param == null)
            {
                throw new ArgumentNullException(Constants.Parameter);
            }

            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            if (param.IsArray || ParameterDirection.In != param.Direction && param.Type == IviCPrimitiveType.String)
            {
                // It's an array or it's a string and it's out
                stringBuilder.Append(String.Format(CultureInfo.InvariantCulture, Resources.BracketsArrayWithSizeFormat, arraySize));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Attributes carry no direction or array flag here, so only the type decides: a String
        /// attribute gets BracketsArray and every other type gets an empty string.
        /// </summary>
        public static string GetCppArray(IviCAttribute attr)
        {
            if (attr == null)
            {
                throw new ArgumentNullException(Constants.Attribute);
            }

            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            if (attr.Type == IviCPrimitiveType.String)
            {
                // String type is always an array
                stringBuilder.Append(IviDriverSparrow.Constants.BracketsArray);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Sized form of the attribute overload: a String attribute gets
        /// BracketsArrayWithSizeFormat filled with arraySize, and any other type gets an empty
        /// string.
        /// </summary>
        public static string GetCppArray(IviCAttribute attr, int arraySize)
        {
            if (attr == null)
            {
                throw new ArgumentNullException(Constants.Attribute);
            }

            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            if (attr.Type == IviCPrimitiveType.String)
            {
                // String type is always an array
                stringBuilder.Append(String.Format(CultureInfo.InvariantCulture, Resources.BracketsArrayWithSizeFormat, arraySize));
            }

            return stringBuilder.ToString();
        }
    }
}
