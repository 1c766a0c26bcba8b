/*
 * Validates and completes the format tags in IviC instrument command and response templates, using
 * the IviC function parameters. Command tags use printf-style tokens and response tags use
 * scanf-style tokens. Each ValidateAndUpdate follows the same steps. It resolves the tag's type
 * from a supplied value type or a named parameter, then rejects the wrong parameter direction and
 * unsupported types. Next it checks a user-written format or builds a default one. Last, it aligns
 * the token's size modifier with the type and normalises its length. The static methods of the
 * response parser decide which scanf tokens may bind to which IviC type and array shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using ZennoVex.Nimbus.VisaNet;


namespace ZennoVex.Nimbus.IviC {
    //================================================================================

    public class IviCInstrumentResponseParser
        : InstrumentResponseParser<IviCInstrumentResponseSpecifier, IviCInstrumentResponseParamTag, IviCFunctionParameter, IviCType> {

        //============================================================================

        public static bool IsTypeSupported(IviCType type) {
            // Response parsing accepts exactly the types the command parser accepts, so both sides
            // follow a single support rule.
            return IviCInstrumentCommandParser.IsTypeSupported(type);
        }

        //============================================================================

        public static bool IsFormatSpecifierValidForType(ScanfToken token, IviCType type, bool isArray) {
            // Enums, strings and booleans are all handled as text, so they take string-style
            // tokens. An array of any of them must use a string list token.
            if (type is IviCEnum || type == IviCPrimitiveType.String || type == IviCPrimitiveType.Boolean) {
                if (isArray) {
                    return token is ScanfStringListToken;
                }
                else {
                    // A scalar of these types accepts a string or character token. The list token
                    // is rejected here even if it also passes one of the type tests, so a list
                    // format cannot bind to a single value.
                    return (token is ScanfStringToken || token is ScanfCharacterToken) &&
                           !(token is ScanfStringListToken);
                }
            }
            else {
                // Any type that is not enum, string or boolean is cast to a primitive type. A type
                // of another kind reaching this point throws InvalidCastException.
                IviCPrimitiveType primitiveType = (IviCPrimitiveType) type;

                // The choice is made by the type's name, so any type object carrying one of these
                // names is treated the same way.
                switch (type.Name) {
                    case "ViInt16":
                    case "ViInt32":
                    case "ViInt64":
                        if (isArray) {
                            // Integer arrays may arrive as a numeric list, a binary block or raw
                            // binary. Real arrays below accept only the first two.
                            return token is ScanfNumericListToken || token is ScanfBinaryBlockToken ||
                                   token is ScanfRawBinaryToken;
                        }
                        else {
                            // A scalar integer needs a numeric token that is not a list token.
                            return (token is ScanfNumericToken) && !(token is ScanfNumericListToken);
                        }

                    case "ViReal32":
                    case "ViReal64":
                        if (isArray) {
                            return token is ScanfNumericListToken || token is ScanfBinaryBlockToken;
                        }
                        else {
                            return (token is ScanfNumericToken) && !(token is ScanfNumericListToken);
                        }
                }

                // Primitive names outside the five numeric ones fall through to false.
                return false;
            }
        }
                
        //============================================================================

    } // IviCInstrumentResponseParser



    //================================================================================

    public class IviCInstrumentCommandSpecifier : InstrumentCommandSpecifier<IviCInstrumentCommandParamTag, IviCFunctionParameter, IviCType> {
    } // IviCInstrumentCommandSpecifier



    //================================================================================

    public class IviCInstrumentResponseSpecifier : InstrumentResponseSpecifier<IviCInstrumentResponseParamTag, IviCFunctionParameter, IviCType> {
    } // IviCInstrumentResponseSpecifier



    //================================================================================

    public class IviCInstrumentCommandParamTag :
        InstrumentCommandParamTag<IviCFunctionParameter, IviCType>,
        IEquatable<IviCInstrumentCommandParamTag> {

        //============================================================================

        internal override bool ValidateAndUpdate(IList<IviCFunctionParameter> parameters,
                                                 IviCType valueType,
                                                 PrintfNumericToken defaultIntegerFormat,
                                                 PrintfNumericToken defaultFloatFormat,
                                                 ScanfStringToken defaultStringFormat,
                                                 out string message) {
            // The value-tag branch never sets isArray, so a value tag is always treated as a
            // scalar.
            IviCType type = null;
            bool isArray = false;
            message = string.Empty;

            //--------------------------------

            // figure out type of parameter
            if (IsValueParamTag) {
                type = valueType;
                // For a value tag, the type comes from the caller rather than from the parameter
                // list. Without it the tag cannot be completed, so validation stops and asks for a
                // value.
                if (valueType == null) {
                    message = Resources.NeedToSpecifyValueToComplete();
                    return false;
                }
            }
            else {
                // Parameters are matched by exact, case-sensitive name. If two parameters share a
                // name, the first one wins.
                IviCFunctionParameter parameter = parameters.FirstOrDefault(ParamNameEquals);
                if (parameter == null) {
                    message = string.Format(Resources.InvalidParameterName(), ParamName);
                    return false;
                }

                // Out parameters are destinations, and a command tag cannot format from them. The
                // response tag applies the mirror rule and rejects In parameters.
                if (parameter.Direction == ParameterDirection.Out) {
                    message =  string.Format(Resources.OperationNotValidForDestinationParameters(), ParamName);
                    return false;
                }
                type = parameter.Type;
                isArray = parameter.IsArray;
            }

            // Support is checked before any format work, because the defaulting step throws for
            // types it does not recognise.
            if (!IviCInstrumentCommandParser.IsTypeSupported(type)) {
                message = string.Format(Resources.TypeIsNotSupported(), type.Name);
                return false;
            }

            //--------------------------------

            // add default format if missing
            if (FormatCapture != null) {
                // A format written by the user is kept whenever the command parser accepts it for
                // this type and array shape. It is never replaced by a default.
                if (!IviCInstrumentCommandParser.IsFormatSpecifierValidForType(Format, type, isArray)) {
                    message = string.Format(Resources.FormatSpecifierNotValidForParamType(), Format.ToSpecifier(), ParamName);
                    return false;
                }
            }
            else {
                // With no written format, the tag gets one built from the caller's default integer
                // or float format, or a bare string token, chosen by type and array shape.
                Format = ToFormatSpecifier(type, isArray, defaultIntegerFormat, defaultFloatFormat);
            }

            //--------------------------------

            // update format with size modifier
            if (!UpdateFormatSizeModifier(type, out message)) {
                // The size-modifier step has already set message, so the failure is passed
                // straight up.
                return false;
            }

            // Length is normalised last, after Format is final. Both this step and the
            // size-modifier step modify whatever token Format holds at that point.
            UpdateFormatLength();
            return true;
        }

        //============================================================================

        private static PrintfToken ToFormatSpecifier(IviCType type, bool isArray, PrintfNumericToken defaultIntegerFormat, PrintfNumericToken defaultFloatFormat) {
            // String-like types become a bare string token or string list token, and no settings
            // are copied from any default.
            if (type is IviCEnum || type == IviCPrimitiveType.String || type == IviCPrimitiveType.Boolean) {
                if (isArray) {
                    return new PrintfStringListToken(null);
                }
                else {
                    return new PrintfStringToken(null);
                }
            }
            else {
                IviCPrimitiveType primitiveType = (IviCPrimitiveType) type;

                switch (primitiveType.Name) {
                    case "ViInt16":
                    case "ViInt32":
                    case "ViInt64":
                        if (isArray) {
                            // An integer array gets a new numeric list token. It copies every
                            // layout setting of the scalar default and records the element's CLR
                            // type, so list items share the width, precision, padding and sign
                            // settings of single values.
                            return new PrintfNumericListToken(null) {
                                Alignment = defaultIntegerFormat.Alignment,
                                DataType = IviCPrimitiveType.ToClrType(primitiveType),
                                ForceLeadingSign = defaultIntegerFormat.ForceLeadingSign,
                                Ieee488Format = defaultIntegerFormat.Ieee488Format,
                                Padding = defaultIntegerFormat.Padding,
                                Precision = defaultIntegerFormat.Precision,
                                SizeModifier = defaultIntegerFormat.SizeModifier,
                                TypeCode = defaultIntegerFormat.TypeCode,
                                Width = defaultIntegerFormat.Width
                            };
                        }
                        else {
                            // Scalars clone the default because the following steps change Format
                            // in place. Assigning the default itself would carry those changes
                            // into the caller's object.
                            return (PrintfToken) defaultIntegerFormat.Clone();
                        }

                    case "ViReal32":
                    case "ViReal64":
                        if (isArray) {
                            // Real arrays are built the same way, but from the float default and
                            // with the real type's CLR type.
                            return new PrintfNumericListToken(null) {
                                Alignment = defaultFloatFormat.Alignment,
                                DataType = IviCPrimitiveType.ToClrType(primitiveType),
                                ForceLeadingSign = defaultFloatFormat.ForceLeadingSign,
                                Ieee488Format = defaultFloatFormat.Ieee488Format,
                                Padding = defaultFloatFormat.Padding,
                                Precision = defaultFloatFormat.Precision,
                                SizeModifier = defaultFloatFormat.SizeModifier,
                                TypeCode = defaultFloatFormat.TypeCode,
                                Width = defaultFloatFormat.Width
                            };
                        }
                        else {
                            return (PrintfToken) defaultFloatFormat.Clone();
                        }
                }
            }

            // This is reached when the type is neither string-like nor one of the five numeric
            // names.
            throw new InvalidOperationException(string.Format(Resources.TypeIsNotSupported(), type.Name));
        }

        //============================================================================

        private bool UpdateFormatSizeModifier(IviCType type, out string message) {
            message = string.Empty;
            
            // Only numeric and binary block formats carry a size modifier here. Any other token
            // passes through unchanged.
            PrintfNumericToken numericFormat = Format as PrintfNumericToken;
            if (numericFormat != null) {
                // An unspecified modifier is filled in from the type, so ViInt16 with a plain
                // integer token gains h. An explicit modifier must equal the type's, so an l
                // modifier on ViInt16 fails because l differs from h.
                if (numericFormat.SizeModifierIsUnspecified) {
                    numericFormat.SizeModifier = ToSizeModifier(type);
                }
                else {
                    if (numericFormat.SizeModifier != ToSizeModifier(type)) {
                        message = string.Format(Resources.FormatSpecifierIncompatibleWithType(), numericFormat.SizeModifier, ParamName);
                        return false;
                    }
                }
            }
            else {
                PrintfBinaryBlockToken blockFormat = Format as PrintfBinaryBlockToken;
                if (blockFormat != null) {
                    if (blockFormat.SizeModifierIsUnspecified) {
                        // Blocks use their own table, where ViReal64 maps to ll rather than the l
                        // used for numeric tokens.
                        blockFormat.SizeModifier = ToBlockSizeModifier(type);
                    }
                    else {
                        if (blockFormat.SizeModifier != ToBlockSizeModifier(type)) {
                            message = string.Format(Resources.FormatSpecifierIncompatibleWithType(), blockFormat.SizeModifier, ParamName);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        //============================================================================

        private void UpdateFormatLength() {
            // An unspecified list length is stored as -1 and an explicit length is kept. The early
            // return means a numeric list token never reaches the binary branch.
            PrintfNumericListToken numericListToken = Format as PrintfNumericListToken;
            if (numericListToken != null) {
                numericListToken.Length = numericListToken.LengthIsUnspecified ? -1 : numericListToken.Length;
                return;
            }

            // Binary tokens follow the same rule: -1 for an unspecified length.
            PrintfBinaryToken binaryToken = Format as PrintfBinaryToken;
            if (binaryToken != null) {
                binaryToken.Length = binaryToken.LengthIsUnspecified ? -1 : binaryToken.Length;
            }
        }

        //============================================================================

        private static string ToSizeModifier(IviCType type) {
            // Integers map by width to h, l and ll for 16, 32 and 64 bits. Both reals map to l, as
            // in C's scanf, where l marks a double. Any other name yields the empty string.
            switch (type.Name) {
                case "ViInt16": return "h";
                case "ViInt32": return "l";
                case "ViInt64": return "ll";
                case "ViReal32":
                case "ViReal64": return "l";
            }
            return string.Empty;
        }

        //============================================================================

        private static string ToBlockSizeModifier(IviCType type) {
            // Unlike ToSizeModifier, the two reals differ here. ViReal32 gets l and ViReal64 gets
            // ll, so the modifier follows the 32- or 64-bit element width inside the block.
            switch (type.Name) {
                case "ViInt16": return "h";
                case "ViInt32": return "l";
                case "ViInt64": return "ll";
                case "ViReal32": return "l";
                case "ViReal64": return "ll";
            }
            return string.Empty;
        }

        //============================================================================

        public bool Equals(IviCInstrumentCommandParamTag other) {
            // Equality is decided entirely by the base tag, and this overload adds no
            // IviC-specific state to the comparison.
            return base.Equals(other);
        }

        //============================================================================

        private bool ParamNameEquals(IviCFunctionParameter parameter) {
            // This is an ordinal, case-sensitive comparison, used as the FirstOrDefault predicate
            // when the tag's parameter is resolved.
            return parameter.Name == ParamName;
        }

        //============================================================================

    } // IviCInstrumentCommandParamTag



    //================================================================================

    public class IviCInstrumentResponseParamTag :
        InstrumentResponseParamTag<IviCFunctionParameter, IviCType>,
        IEquatable<IviCInstrumentResponseParamTag> {

        //============================================================================

        internal override bool ValidateAndUpdate(IList<IviCFunctionParameter> parameters,
                                                 IviCType valueType,
                                                 ScanfNumericToken defaultIntegerFormat,
                                                 ScanfNumericToken defaultFloatFormat,
                                                 ScanfStringToken defaultStringFormat,
                                                 out string message) {
            IviCType type = null;
            bool isArray = false;
            // The flow mirrors the command tag, but with scanf tokens and the opposite direction
            // rule.
            message = string.Empty;

            //--------------------------------

            // figure out type of parameter
            if (IsValueParamTag) {
                type = valueType;
                // A value tag again takes its type from valueType and fails with a prompt when
                // none is given.
                if (valueType == null) {
                    message = Resources.NeedToSpecifyValueToComplete();
                    return false;
                }
            }
            else {
                // This uses the same first-match, case-sensitive lookup as the command tag.
                IviCFunctionParameter parameter = parameters.FirstOrDefault(ParamNameEquals);
                if (parameter == null) {
                    message = string.Format(Resources.InvalidParameterName(), ParamName);
                    return false;
                }

                // A response stores data into parameters, so In parameters, which are sources
                // only, are rejected.
                if (parameter.Direction == ParameterDirection.In) {
                    message = string.Format(Resources.OperationNotValidForSourceParameters(), ParamName);
                    return false;
                }
                type = parameter.Type;
                isArray = parameter.IsArray;
            }

            // Support is checked through this file's response parser, which delegates to the
            // command parser's rule.
            if (!IviCInstrumentResponseParser.IsTypeSupported(type)) {
                message = string.Format(Resources.TypeIsNotSupported(), type.Name);
                return false;
            }


            //--------------------------------

            // add default format if missing
            if (FormatCapture != null) {
                // The written format is checked against the response rules above. For example, a
                // raw binary token passes for a ViInt32 array but fails for a ViReal64 array.
                if (!IviCInstrumentResponseParser.IsFormatSpecifierValidForType(Format, type, isArray)) {
                    message = string.Format(Resources.FormatSpecifierNotValidForParamType(), Format.ToSpecifier(), ParamName);
                    return false;
                }
            }
            else {
                // Unlike the command side, the string default is used here as well. Scalar
                // string-like values clone defaultStringFormat.
                Format = ToFormatSpecifier(type, isArray, defaultIntegerFormat, defaultFloatFormat, defaultStringFormat);
            }

            //--------------------------------

            // update format with size modifier
            if (!UpdateFormatSizeModifier(type, out message)) {
                return false;
            }

            UpdateFormatLength();
            return true;
        }

        //============================================================================

        private ScanfToken ToFormatSpecifier(IviCType type, bool isArray, ScanfNumericToken defaultIntegerFormat, ScanfNumericToken defaultFloatFormat, ScanfStringToken defaultStringFormat) {
            if (type is IviCEnum || type == IviCPrimitiveType.String || type == IviCPrimitiveType.Boolean) {
                // A string-like array gets a fresh string list token. A scalar clones the string
                // default so the later width change stays local to this tag.
                return isArray ? new ScanfStringListToken(null) : (ScanfToken) defaultStringFormat.Clone();
            }
            else {
                IviCPrimitiveType primitiveType = (IviCPrimitiveType) type;

                switch (primitiveType.Name) {
                    case "ViInt16":
                    case "ViInt32":
                    case "ViInt64":
                        // An integer list copies only the IEEE 488 flag, size modifier, type code
                        // and width from the default. That is fewer settings than the command side
                        // copies, and no CLR element type is set.
                        return isArray ? new ScanfNumericListToken(null) {Ieee488Format = defaultIntegerFormat.Ieee488Format, SizeModifier = defaultIntegerFormat.SizeModifier, TypeCode = defaultIntegerFormat.TypeCode, Width = defaultIntegerFormat.Width} : (ScanfToken) defaultIntegerFormat.Clone();

                    case "ViReal32":
                    case "ViReal64":
                        // Real arrays take the same four settings from the float default. Scalars
                        // clone it for the same reason as integers.
                        return isArray ? new ScanfNumericListToken(null) {Ieee488Format = defaultFloatFormat.Ieee488Format, SizeModifier = defaultFloatFormat.SizeModifier, TypeCode = defaultFloatFormat.TypeCode, Width = defaultFloatFormat.Width} : (ScanfToken) defaultFloatFormat.Clone();
                }
            }

            // This is reached only for a type that is neither string-like nor one of the five
            // numeric names.
            throw new InvalidOperationException(string.Format(Resources.TypeIsNotSupported(), type.Name));
        }

        //============================================================================

        private bool UpdateFormatSizeModifier(IviCType type, out string message) {
            message = string.Empty;

            // The size-modifier rules match the command side: numeric tokens use ToSizeModifier
            // and binary blocks use ToBlockSizeModifier.
            ScanfNumericToken numericFormat = Format as ScanfNumericToken;
            if (numericFormat != null) {
                if (numericFormat.SizeModifierIsUnspecified) {
                    numericFormat.SizeModifier = ToSizeModifier(type);
                }
                else {
                    if (numericFormat.SizeModifier != ToSizeModifier(type)) {
                        // An explicit modifier that differs from the type's value stops validation
                        // and reports the modifier together with the parameter name.
                        message = string.Format(Resources.FormatSpecifierIncompatibleWithType(), numericFormat.SizeModifier, ParamName);
                        return false;
                    }
                }
            }
            else {
                ScanfBinaryBlockToken blockFormat = Format as ScanfBinaryBlockToken;
                if (blockFormat != null) {
                    if (blockFormat.SizeModifierIsUnspecified) {
                        // For example, a ViReal64 block with no modifier gains ll, while a scalar
                        // ViReal64 numeric token gains l.
                        blockFormat.SizeModifier = ToBlockSizeModifier(type);
                    }
                    else {
                        if (blockFormat.SizeModifier != ToBlockSizeModifier(type)) {
                            message = string.Format(Resources.FormatSpecifierIncompatibleWithType(), blockFormat.SizeModifier, ParamName);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        //============================================================================

        private void UpdateFormatLength() {
            // An unspecified list length becomes -1 and an explicit length is kept. Returning here
            // skips the binary and string checks.
            ScanfNumericListToken numericListToken = Format as ScanfNumericListToken;
            if (numericListToken != null) {
                numericListToken.Length = numericListToken.LengthIsUnspecified ? -1 : numericListToken.Length;
                return;
            }

            // Binary tokens follow the same -1 rule for length.
            ScanfBinaryToken binaryToken = Format as ScanfBinaryToken;
            if (binaryToken != null) {
                binaryToken.Length = binaryToken.LengthIsUnspecified ? -1 : binaryToken.Length;
                return;
            }

            // Only the response side normalises string width, storing -1 when no width was given.
            ScanfStringToken stringToken = Format as ScanfStringToken;
            if (stringToken != null) {
                stringToken.Width = stringToken.WidthIsUnspecified ? -1 : stringToken.Width;
            }
        }

        //============================================================================

        private static string ToSizeModifier(IviCType type) {
            // This is the same mapping as the command tag: h, l and ll by integer width, and l for
            // both reals.
            switch (type.Name) {
                case "ViInt16": return "h";
                case "ViInt32": return "l";
                case "ViInt64": return "ll";
                case "ViReal32":
                case "ViReal64": return "l";
            }
            return string.Empty;
        }

        //============================================================================

        private static string ToBlockSizeModifier(IviCType type) {
            // This is the same block mapping as the command tag, so ViReal32 gets l and ViReal64
            // gets ll.
            switch (type.Name) {
                case "ViInt16": return "h";
                case "ViInt32": return "l";
                case "ViInt64": return "ll";
                case "ViReal32": return "l";
                case "ViReal64": return "ll";
            }
            return string.Empty;
        }

        //============================================================================

        public bool Equals(IviCInstrumentResponseParamTag other) {
            // Equality is again left wholly to the base tag.
            return base.Equals(other);
        }

        //============================================================================

        private bool ParamNameEquals(IviCFunctionParameter parameter) {
            // This is an ordinal, case-sensitive name match against this tag's parameter name.
            return parameter.Name == ParamName;
        }

        //============================================================================

    } // IviCInstrumentResponseParamTag

} // ZennoVex.Nimbus.IviC
