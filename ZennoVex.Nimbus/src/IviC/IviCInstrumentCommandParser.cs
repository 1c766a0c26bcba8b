using System;
using ZennoVex.Nimbus.VisaNet;

namespace ZennoVex.Nimbus.IviC
{
    /// <summary>
    /// Parses IviC instrument command strings.
    /// </summary>
    public class IviCInstrumentCommandParser : InstrumentCommandParser<IviCInstrumentCommandSpecifier, IviCInstrumentCommandParamTag, IviCFunctionParameter, IviCType>
    {
        /// <summary>
        /// Returns a value indicating whether or not this type can be translated to a printf format specifier type.
        /// </summary>
        /// <param name="type">The type to check</param>
        /// <returns>True or false indicating whether or not this type can be translated to a printf format specifier type</returns>
        public static bool IsTypeSupported(IviCType type)
        {
            // Enums are accepted whatever their Name is; every other type is accepted only by
            // name, so a type named "Byte" or "Session" is rejected.
            if (type is IviCEnum)
                return true;

            switch (type.Name)
            {
                case "Int32": return true;
                case "Int64": return true;
                case "Real64": return true;
                case "String": return true;
                case "Boolean": return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a value indicating whether the provided type can be used with the provided format specifier token.
        /// </summary>
        /// <param name="token">The format specifier token</param>
        /// <param name="type">The IviC type</param>
        /// <param name="isArray">True if the parameter is an array; false otherwise</param>
        /// <returns>True or false indicating whether the provided type can be used with the provided format specifier token</returns>
        public static bool IsFormatSpecifierValidForType(PrintfToken token, IviCType type, bool isArray)
        {
            // Enum, String and Boolean values are formatted as text. Arrays of them need a
            // string-list token, and scalars need a string or character token that is not a list
            // token.
            if (type is IviCEnum || type == IviCPrimitiveType.String || type == IviCPrimitiveType.Boolean)
            {
                // A string-list token is also a string token, so it has to be excluded explicitly
                // for scalars.
                if (isArray)
                    return token is PrintfStringListToken;
                else
                    return (token is PrintfStringToken || token is PrintfCharacterToken) && !(token is PrintfStringListToken);
            }
            else
            {
                switch (type.Name)
                {
                    case "Int32":
                    case "Int64":
                        // Integer arrays may also use raw binary, while Real64 arrays may not. For
                        // scalars, list tokens are excluded because they also count as numeric
                        // tokens.
                        if (isArray)
                            return token is PrintfNumericListToken || token is PrintfBinaryBlockToken || token is PrintfRawBinaryToken;
                        return token is PrintfNumericToken && !(token is PrintfNumericListToken);
                    case "Real64":
                        if (isArray)
                            return token is PrintfNumericListToken || token is PrintfBinaryBlockToken;
                        return token is PrintfNumericToken && !(token is PrintfNumericListToken);
                    // Any other primitive type, such as Byte or Session, matches no format
                    // specifier.
                    default:
                        return false;
                }
            }
        }
    }
}
