namespace ZennoVex.Nimbus.IviNet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using ZennoVex.Nimbus.VisaNet;

    //================================================================================

    /// <summary>
    /// An IVI.NET instrument command (printf syntax), as the generic parsers build it.
    /// </summary>
    public class IviNetInstrumentCommandSpecifier : InstrumentCommandSpecifier<IviNetInstrumentCommandParamTag, IviNetParameter, IviNetType>
    {
        /// <summary>
        /// Parses an IVI.NET instrument command; false when the command does not parse.
        /// </summary>
        public static bool TryParse(string command, out IviNetInstrumentCommandSpecifier specifier)
        {
            return IviNetInstrumentCommandParser.TryParse(command, out specifier);
        }
    }

    //================================================================================

    /// <summary>
    /// An IVI.NET instrument response (scanf syntax), as the generic parsers build it.
    /// </summary>
    public class IviNetInstrumentResponseSpecifier : InstrumentResponseSpecifier<IviNetInstrumentResponseParamTag, IviNetParameter, IviNetType>
    {
    }

    //================================================================================

    /// <summary>
    /// Shared helpers of the IVI.NET command and response parameter tags.
    /// </summary>
    internal static class IviNetInstrumentParamTagUtility
    {
        /// <summary>
        /// The type a format is chosen for: by-ref removed, arrays given as their element type.
        /// </summary>
        internal static IviNetType GetValueType(IviNetType type, out bool isArray)
        {
            if (type.IsByRef)
            {
                type = type.ElementType;
            }
            isArray = type.IsArray;
            return isArray ? type.ElementType : type;
        }

        /// <summary>
        /// Whether values of the type are written as text (enums, strings, booleans, times).
        /// </summary>
        internal static bool IsTextType(IviNetType type)
        {
            return (type is IviNetEnum)
                || (type == IviNetPrimitiveType.String)
                || (type == IviNetPrimitiveType.Boolean)
                || (type == IviNetPrimitiveType.TimeSpan)
                || (type.NamespaceQualifiedName == "InstrNet::DateTime");
        }

        internal static bool IsFloatType(IviNetType type)
        {
            return (type == IviNetPrimitiveType.Double) || (type == IviNetPrimitiveType.Single);
        }

        /// <summary>
        /// The size modifier of a numeric token ("h", "l", "ll"); real types take "l" as in C.
        /// </summary>
        internal static string ToSizeModifier(IviNetType type)
        {
            if (type == IviNetPrimitiveType.Int16) return "h";
            if (type == IviNetPrimitiveType.Int32) return "l";
            if (type == IviNetPrimitiveType.Int64) return "ll";
            if (IsFloatType(type)) return "l";
            return string.Empty;
        }

        /// <summary>
        /// The size modifier of a binary block token, which follows the element size.
        /// </summary>
        internal static string ToBlockSizeModifier(IviNetType type)
        {
            if (type == IviNetPrimitiveType.Int16) return "h";
            if (type == IviNetPrimitiveType.Int32) return "l";
            if (type == IviNetPrimitiveType.Int64) return "ll";
            if (type == IviNetPrimitiveType.Single) return "l";
            if (type == IviNetPrimitiveType.Double) return "ll";
            return string.Empty;
        }
    }

    //================================================================================

    /// <summary>
    /// A parameter tag of an IVI.NET instrument command.
    /// </summary>
    public class IviNetInstrumentCommandParamTag :
        InstrumentCommandParamTag<IviNetParameter, IviNetType>,
        IEquatable<IviNetInstrumentCommandParamTag>
    {
        internal override bool ValidateAndUpdate(IList<IviNetParameter> parameters,
                                                 IviNetType valueType,
                                                 PrintfNumericToken defaultIntegerFormat,
                                                 PrintfNumericToken defaultFloatFormat,
                                                 ScanfStringToken defaultStringFormat,
                                                 out string message)
        {
            IviNetType type;
            message = string.Empty;

            if (IsValueParamTag)
            {
                type = valueType;
                if (valueType == null)
                {
                    message = Resources.NeedToSpecifyValueToComplete();
                    return false;
                }
            }
            else
            {
                IviNetParameter parameter = parameters.FirstOrDefault(p => p.Name == ParamName);
                if (parameter == null)
                {
                    message = string.Format(Resources.InvalidParameterName(), ParamName);
                    return false;
                }

                // Commands read from the parameter, so an out parameter cannot supply a value.
                if (parameter.Direction == ParameterDirection.Out)
                {
                    message = string.Format(Resources.OperationNotValidForDestinationParameters(), ParamName);
                    return false;
                }
                type = parameter.Type;
            }

            if (!IviNetInstrumentCommandParser.IsTypeSupported(type))
            {
                message = string.Format(Resources.TypeIsNotSupported(), type.Name);
                return false;
            }

            if (FormatCapture != null)
            {
                if (!IviNetInstrumentCommandParser.IsFormatSpecifierValidForType(Format, type))
                {
                    message = string.Format(Resources.FormatSpecifierNotValidForParamType(), Format.ToSpecifier(), ParamName);
                    return false;
                }
            }
            else
            {
                Format = ToFormatSpecifier(type, defaultIntegerFormat, defaultFloatFormat);
            }

            bool isArray;
            IviNetType elementType = IviNetInstrumentParamTagUtility.GetValueType(type, out isArray);
            if (!UpdateFormatSizeModifier(elementType, out message))
            {
                return false;
            }

            UpdateFormatLength();
            return true;
        }

        private static PrintfToken ToFormatSpecifier(IviNetType type, PrintfNumericToken defaultIntegerFormat, PrintfNumericToken defaultFloatFormat)
        {
            bool isArray;
            IviNetType elementType = IviNetInstrumentParamTagUtility.GetValueType(type, out isArray);
            if (IviNetInstrumentParamTagUtility.IsTextType(elementType))
            {
                return isArray ? new PrintfStringListToken(null) : new PrintfStringToken(null);
            }

            PrintfNumericToken defaultFormat = IviNetInstrumentParamTagUtility.IsFloatType(elementType) ? defaultFloatFormat : defaultIntegerFormat;
            if (!isArray)
            {
                // The shared default is cloned so that UpdateFormatSizeModifier changes the copy.
                return (PrintfToken)defaultFormat.Clone();
            }

            return new PrintfNumericListToken(null)
            {
                Alignment = defaultFormat.Alignment,
                DataType = elementType.ImportedType,
                ForceLeadingSign = defaultFormat.ForceLeadingSign,
                Ieee488Format = defaultFormat.Ieee488Format,
                Padding = defaultFormat.Padding,
                Precision = defaultFormat.Precision,
                SizeModifier = defaultFormat.SizeModifier,
                TypeCode = defaultFormat.TypeCode,
                Width = defaultFormat.Width
            };
        }

        private bool UpdateFormatSizeModifier(IviNetType type, out string message)
        {
            message = string.Empty;

            PrintfNumericToken numericFormat = Format as PrintfNumericToken;
            if (numericFormat != null)
            {
                if (numericFormat.SizeModifierIsUnspecified)
                {
                    numericFormat.SizeModifier = IviNetInstrumentParamTagUtility.ToSizeModifier(type);
                }
                else if (numericFormat.SizeModifier != IviNetInstrumentParamTagUtility.ToSizeModifier(type))
                {
                    message = string.Format(Resources.FormatSpecifierIncompatibleWithType(), numericFormat.SizeModifier, ParamName);
                    return false;
                }
                return true;
            }

            PrintfBinaryBlockToken blockFormat = Format as PrintfBinaryBlockToken;
            if (blockFormat != null)
            {
                if (blockFormat.SizeModifierIsUnspecified)
                {
                    blockFormat.SizeModifier = IviNetInstrumentParamTagUtility.ToBlockSizeModifier(type);
                }
                else if (blockFormat.SizeModifier != IviNetInstrumentParamTagUtility.ToBlockSizeModifier(type))
                {
                    message = string.Format(Resources.FormatSpecifierIncompatibleWithType(), blockFormat.SizeModifier, ParamName);
                    return false;
                }
            }

            return true;
        }

        private void UpdateFormatLength()
        {
            PrintfNumericListToken numericListToken = Format as PrintfNumericListToken;
            if (numericListToken != null)
            {
                numericListToken.Length = numericListToken.LengthIsUnspecified ? -1 : numericListToken.Length;
                return;
            }

            PrintfBinaryToken binaryToken = Format as PrintfBinaryToken;
            if (binaryToken != null)
            {
                binaryToken.Length = binaryToken.LengthIsUnspecified ? -1 : binaryToken.Length;
            }
        }

        public bool Equals(IviNetInstrumentCommandParamTag other)
        {
            return base.Equals(other);
        }
    }

    //================================================================================

    /// <summary>
    /// A parameter tag of an IVI.NET instrument response.
    /// </summary>
    public class IviNetInstrumentResponseParamTag :
        InstrumentResponseParamTag<IviNetParameter, IviNetType>,
        IEquatable<IviNetInstrumentResponseParamTag>
    {
        internal override bool ValidateAndUpdate(IList<IviNetParameter> parameters,
                                                 IviNetType valueType,
                                                 ScanfNumericToken defaultIntegerFormat,
                                                 ScanfNumericToken defaultFloatFormat,
                                                 ScanfStringToken defaultStringFormat,
                                                 out string message)
        {
            IviNetType type;
            message = string.Empty;

            if (IsValueParamTag)
            {
                type = valueType;
                if (valueType == null)
                {
                    message = Resources.NeedToSpecifyValueToComplete();
                    return false;
                }
            }
            else
            {
                IviNetParameter parameter = parameters.FirstOrDefault(p => p.Name == ParamName);
                if (parameter == null)
                {
                    message = string.Format(Resources.InvalidParameterName(), ParamName);
                    return false;
                }

                // Response values are written back through the parameter, so an input-only
                // parameter cannot receive one.
                if (parameter.Direction == ParameterDirection.In)
                {
                    message = string.Format(Resources.OperationNotValidForSourceParameters(), ParamName);
                    return false;
                }
                type = parameter.Type;
            }

            if (!IviNetInstrumentResponseParser.IsTypeSupported(type))
            {
                message = string.Format(Resources.TypeIsNotSupported(), type.Name);
                return false;
            }

            if (FormatCapture != null)
            {
                if (!IviNetInstrumentResponseParser.IsFormatSpecifierValidForType(Format, type))
                {
                    message = string.Format(Resources.FormatSpecifierNotValidForParamType(), Format.ToSpecifier(), ParamName);
                    return false;
                }
            }
            else
            {
                Format = ToFormatSpecifier(type, defaultIntegerFormat, defaultFloatFormat, defaultStringFormat);
            }

            bool isArray;
            IviNetType elementType = IviNetInstrumentParamTagUtility.GetValueType(type, out isArray);
            if (!UpdateFormatSizeModifier(elementType, out message))
            {
                return false;
            }

            UpdateFormatLength();
            return true;
        }

        private static ScanfToken ToFormatSpecifier(IviNetType type, ScanfNumericToken defaultIntegerFormat, ScanfNumericToken defaultFloatFormat, ScanfStringToken defaultStringFormat)
        {
            bool isArray;
            IviNetType elementType = IviNetInstrumentParamTagUtility.GetValueType(type, out isArray);
            if (IviNetInstrumentParamTagUtility.IsTextType(elementType))
            {
                return isArray ? new ScanfStringListToken(null) : (ScanfToken)defaultStringFormat.Clone();
            }

            ScanfNumericToken defaultFormat = IviNetInstrumentParamTagUtility.IsFloatType(elementType) ? defaultFloatFormat : defaultIntegerFormat;
            return isArray
                ? new ScanfNumericListToken(null) { Ieee488Format = defaultFormat.Ieee488Format, SizeModifier = defaultFormat.SizeModifier, TypeCode = defaultFormat.TypeCode, Width = defaultFormat.Width }
                : (ScanfToken)defaultFormat.Clone();
        }

        private bool UpdateFormatSizeModifier(IviNetType type, out string message)
        {
            message = string.Empty;

            ScanfNumericToken numericFormat = Format as ScanfNumericToken;
            if (numericFormat != null)
            {
                if (numericFormat.SizeModifierIsUnspecified)
                {
                    numericFormat.SizeModifier = IviNetInstrumentParamTagUtility.ToSizeModifier(type);
                }
                else if (numericFormat.SizeModifier != IviNetInstrumentParamTagUtility.ToSizeModifier(type))
                {
                    message = string.Format(Resources.FormatSpecifierIncompatibleWithType(), numericFormat.SizeModifier, ParamName);
                    return false;
                }
                return true;
            }

            ScanfBinaryBlockToken blockFormat = Format as ScanfBinaryBlockToken;
            if (blockFormat != null)
            {
                if (blockFormat.SizeModifierIsUnspecified)
                {
                    blockFormat.SizeModifier = IviNetInstrumentParamTagUtility.ToBlockSizeModifier(type);
                }
                else if (blockFormat.SizeModifier != IviNetInstrumentParamTagUtility.ToBlockSizeModifier(type))
                {
                    message = string.Format(Resources.FormatSpecifierIncompatibleWithType(), blockFormat.SizeModifier, ParamName);
                    return false;
                }
            }

            return true;
        }

        private void UpdateFormatLength()
        {
            ScanfNumericListToken numericListToken = Format as ScanfNumericListToken;
            if (numericListToken != null)
            {
                numericListToken.Length = numericListToken.LengthIsUnspecified ? -1 : numericListToken.Length;
                return;
            }

            ScanfBinaryToken binaryToken = Format as ScanfBinaryToken;
            if (binaryToken != null)
            {
                binaryToken.Length = binaryToken.LengthIsUnspecified ? -1 : binaryToken.Length;
                return;
            }

            ScanfStringToken stringToken = Format as ScanfStringToken;
            if (stringToken != null)
            {
                stringToken.Width = stringToken.WidthIsUnspecified ? -1 : stringToken.Width;
            }
        }

        public bool Equals(IviNetInstrumentResponseParamTag other)
        {
            return base.Equals(other);
        }
    }
}
