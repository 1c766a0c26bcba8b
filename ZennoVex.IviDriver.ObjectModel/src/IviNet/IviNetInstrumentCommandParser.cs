using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Globalization;

using ZennoVex.IviDriver.ObjectModel.VisaNet;
using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    /// <summary>
    /// Turns command template text into an IviNetInstrumentCommandSpecifier holding the param, rep
    /// cap name and rep cap index tags found in it. When parameters and a value type are supplied,
    /// it also checks each param tag's type and print format.
    /// </summary>
    public static class IviNetInstrumentCommandParser
    {
        /// <summary>
        /// Regex for matching command tags
        /// All tokens (including tags) are optional to allow parsing invalid commands.
        /// </summary>
        static readonly Regex Regex = new Regex(
            @"((:*)
            ((<(Param|RepCap)\.[a-zA-Z]+[a-zA-Z0-9]*
                ((\[((?Offset[-+]?[ ]*[0-9]+)|(?RangeStart[0-9]+)\.\.(?RangeEnd[0-9]+))\])?
                |\[\]?)
            \>)
            |[a-zA-Z][a-zA-Z0-9]*)
            (\:(?Format[^<]*?))?\>)|",
            RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Parses and validates the specified command string.
        /// </summary>
        /// <param name="command">
        /// The SCPI command to parse.
        /// </param>
        /// <param name="parameters">
        /// The function or property's parameter types, used to validate the
        /// corresponding parameter tags.
        /// </param>
        /// <param name="valueType">
        /// The function or property's return type, used to validate the
        /// corresponding value tag.
        /// </param>
        /// <param name="defaultIntegerFormat">
        /// The default print format specifier for integer parameters.
        /// </param>
        /// <param name="defaultFloatFormat">
        /// The default print format specifier for floating-point parameters.
        /// </param>
        /// <returns>
        /// A new instrument command specifier if parsing succeeds; <c>null</c> otherwise.
        /// </returns>
        public static IviNetInstrumentCommandSpecifier ParseAndValidateCommand(string command, IList<IviNetParameter> parameters, IviNetType valueType,
            PrintfNumericToken defaultIntegerFormat, PrintfNumericToken defaultFloatFormat)
        {
            // The message is dropped; callers who need the reason for a null result use the
            // overload with the out parameter.
            string message;
            return ParseAndValidateCommand(command, parameters, valueType, defaultIntegerFormat,
                defaultFloatFormat, out message);
        }

        /// <summary>
        /// Parses and validates the specified command string.
        /// </summary>
        /// <param name="command">
        /// The SCPI command to parse.
        /// </param>
        /// <param name="parameters">
        /// The function or property's parameter types, used to validate the
        /// corresponding parameter tags.
        /// </param>
        /// <param name="message">
        /// Returns an empty string if parsing succeeds; if parsing fails, returns an explanation of failure.
        /// </param>
        /// <param name="valueType">
        /// The function or property's return type, used to validate the
        /// corresponding value tag.
        /// </param>
        /// <param name="defaultIntegerFormat">
        /// The default print format specifier for integer parameters.
        /// </param>
        /// <param name="defaultFloatFormat">
        /// The default print format specifier for floating-point parameters.
        /// </param>
        /// <returns>
        /// Returns a new instrument command specifier if parsing succeeds; <c>null</c> otherwise.
        /// </returns>
        public static IviNetInstrumentCommandSpecifier ParseAndValidateCommand(string command, IList<IviNetParameter> parameters, IviNetType valueType,
            PrintfNumericToken defaultIntegerFormat, PrintfNumericToken defaultFloatFormat, out string message)
        {
            return ParseCommandHelper(command, parameters, valueType, defaultIntegerFormat, defaultFloatFormat, out message);
        }

        ///<summary>
        ///Parses the specified command.
        ///</summary>
        ///<param name="command">The command to be parsed.</param>
        ///<returns>A new IviNetInstrumentCommandSpecifier, if successful; null otherwise.</returns>
        public static IviNetInstrumentCommandSpecifier ParseCommand(string command)
        {
            // Only this overload checks for null. The validating overloads pass the command
            // straight to Regex.Matches, which throws on null.
            if (command == null) {
                throw new ArgumentNullException("\u1779\u1775\u175D\u175D\u1751\u175E\u1778");
            }
            string message;
            // With null parameters, ParseParamTag skips type validation, leaving the param type
            // null. An explicit format is then only checked for being parseable, not against any
            // type.
            return ParseCommandHelper(command, null, null, null, null, out message);
        }

        /// <summary>
        /// Helper method for parsing an instrument command specifier with the specified
        /// command string and (optional) parameters and value type.
        /// </summary>
        /// <param name="command">
        /// The SCPI command to parse.
        /// </param>
        /// <param name="parameters">
        /// The function property's parameter types, used to validate the
        /// corresponding parameter tags.
        /// </param>
        /// <param name="valueType">
        /// The function or property's return type, used to validate the
        /// corresponding value tag.
        /// </param>
        /// <param name="defaultIntegerFormat">
        /// The default print format specifier for integer parameters.
        /// </param>
        /// <param name="defaultFloatFormat">
        /// The default print format specifier for floating-point parameters.
        /// </param>
        /// <param name="message">
        /// The error message, if necessary.
        /// </param>
        /// <returns>
        /// A new instrument command specifier if parsing succeeds; <c>null</c> otherwise.
        /// </returns>
        private static IviNetInstrumentCommandSpecifier ParseCommandHelper(string command, IList<IviNetParameter> parameters, IviNetType valueType,
            PrintfNumericToken defaultIntegerFormat, PrintfNumericToken defaultFloatFormat, out string message)
        {
            message = string.Empty;
            IviNetInstrumentCommandSpecifier specifier = new IviNetInstrumentCommandSpecifier();
            // Tags are appended in the order they occur in the command, so each collection on the
            // specifier keeps source order.
            foreach (Match m in Regex.Matches(command))
            {
                // The checks are mutually exclusive through continue. A match with a successful
                // param group is never also treated as a rep cap tag, even if those groups matched
                // too.
                if (m.Groups["\u1779\u176E\u1775\u176E\u177A\u1770\u176E\u1775\u1778\u1770\u177F"].Success)
                {
                    if (!ParseParamTag(m, specifier, parameters, valueType, defaultIntegerFormat, defaultFloatFormat, out message))
                    {
                        // The first invalid tag ends parsing; tags collected so far are discarded
                        // with the specifier.
                        return null;
                    }
                    continue;
                }
                if (m.Groups["\u1775\u1778\u1779\u1771\u176E\u1779\u1770\u176E\u1775\u1778\u1770\u177F"].Success)
                {
                    if (!ParseRepCapNameTag(m, specifier))
                    {
                        return null;
                    }
                    continue;
                }
                if (m.Groups["\u1775\u1778\u1779\u1771\u176E\u1779\u1765\u1777\u1778\u177B\u177C\u1770\u177F"].Success)
                {
                    if (!ParseRepCapIndexTag(m, specifier))
                    {
                        return null;
                    }
                }
            }
            return specifier;
        }

        /// <summary>
        /// Tries to parse a Param tag into the specifier.  Side-effects the specifier in the out parameter.
        /// </summary>
        /// <param name="m">The match to parse.</param>
        /// <param name="specifier">The specifier, which will be modified by this method.</param>
        /// <param name="parameters">The parameters for the method.  Used for checking.</param>
        /// <param name="valueType">The value type for the method.  Used for checking.</param>
        /// <param name="integerFormat">The default print format specifier for integer parameters.</param>
        /// <param name="floatFormat">The default print format specifier for floating-point parameters.</param>
        /// <param name="message">If returned false, contains an explanation why.</param>
        /// <returns>True if the match worked.</returns>
        /// <remarks>Side-effects: specifier.ParamTags.Add if the match is actually a param.</remarks>
        private static bool ParseParamTag(Match m, IviNetInstrumentCommandSpecifier specifier, IList<IviNetParameter> parameters,
            IviNetType valueType, PrintfNumericToken integerFormat, PrintfNumericToken floatFormat, out string message)
        {
            // Order matters here: ValidateParamTag first sets the default format for the type, and
            // an explicit format in the tag then replaces it in ValidateParamFormat.
            message = string.Empty;
            IviNetInstrumentCommandParamTag tag = new IviNetInstrumentCommandParamTag
                                                      {
                                                          ParamName = m.Groups["\u1779\u176E\u1775\u176E\u177A\u1770\u176E\u1775\u1778"].Value,
                                                          Match = m
                                                      };
            IviNetType paramType = null;
            // validate against parameters and value
            if (parameters != null && !ValidateParamTag(tag, parameters, valueType, integerFormat, floatFormat, out paramType, out message))
            {
                return false;
            }
            // validate the specified format against the param
            if (m.Groups["\u177E\u1770\u1773\u176E\u177B"].Success && !ValidateParamFormat(m, tag, paramType, out message))
            {
                return false;
            }
            // A tag is added only after both checks pass, so the specifier never holds a rejected
            // tag.
            specifier.ParamTags.Add(tag);
            return true;
        }

        /// <summary>
        /// Validates the Param tag against the parameter or return type.
        /// </summary>
        /// <param name="tag">The tag to validate.</param>
        /// <param name="parameters">The parameters from the function or property.  Used for validating. May be null if not needed.</param>
        /// <param name="valueType">The value type from the function or property.  Used for validating.  May be null if not needed.</param>
        /// <param name="integerFormat">The default print format specifier for integer parameters.</param>
        /// <param name="floatFormat">The default print format specifier for floating-point parameters.</param>
        /// <param name="paramType">The type of the parameter as specified, which is validated for correctness here.  Returned also.</param>
        /// <param name="message">If returned false, contains an explanation why.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private static bool ValidateParamTag(IviNetInstrumentCommandParamTag tag, IList<IviNetParameter> parameters, IviNetType valueType,
            PrintfNumericToken integerFormat, PrintfNumericToken floatFormat, out IviNetType paramType, out string message)
        {
            // Resolves the tag's type from the value type or the named parameter, rejects
            // unsupported types, and assigns the default format for the element type. On failure,
            // message holds a formatted explanation and paramType may still be set.
            paramType = null;
            message = string.Empty;
            // paramType must come from the parameters or value type
            if (tag.ParamName == "\u177F\u176E\u1779\u177D\u177E")
            {
                if (valueType == IviNetPrimitiveType.Void)
                {
                    message = string.Format(CultureInfo.CurrentCulture, IviDriver.ObjectModel.Resources.ba());
                    return false;
                }
                paramType = valueType;
            }
            else
            {
                // The name match is case-sensitive, and with duplicate names the first parameter
                // wins.
                var parameter = parameters.FirstOrDefault(p => p.Name == tag.ParamName);
                if (parameter == null)
                {
                    message = string.Format(CultureInfo.CurrentCulture,
                        IviDriver.ObjectModel.Resources.bk(), tag.ParamName);
                    return false;
                }
                // An out parameter has no value before the call, so it cannot be written into a
                // command.
                if (parameter.Direction == ParameterDirection.Out)
                {
                    message = string.Format(CultureInfo.CurrentCulture,
                        IviDriver.ObjectModel.Resources.aY(), tag.ParamName);
                    return false;
                }
                paramType = parameter.Type;
            }
            // just a check to make sure we have something real.
            if (paramType.IsGenericParameter || paramType.IsGenericType)
            {
                message = string.Format(CultureInfo.CurrentCulture, Resources.b(), paramType.Name);
                return false;
            }
            // no pointers allowed
            if (paramType.IsPointer || paramType.IsByRef)
            {
                message = string.Format(CultureInfo.CurrentCulture, Resources.b(), paramType.Name);
                return false;
            }
            // only allow single-dimensional arrays
            var elementType = paramType;
            // Only rank-1 arrays pass. For them, the element type drives the format choice and the
            // array itself selects a list token.
            if (paramType.IsArray)
            {
                if (paramType.ArrayRank > 1)
                {
                    message = string.Format(CultureInfo.CurrentCulture, Resources.b(), paramType.Name);
                    return false;
                }
                elementType = paramType.ElementType;
            }
            // valid param type?
            if (elementType is IviNetEnum || elementType == IviNetPrimitiveType.String || elementType == IviNetPrimitiveType.Boolean)
            {
                // Enums, strings and booleans are all printed as text, so they get a string token,
                // or a string list token for arrays.
                if (paramType.IsArray)
                {
                    tag.Format = new PrintfStringListToken(null);
                }
                else
                {
                    tag.Format = new PrintfStringToken(null);
                }
            }
            else
            {
                switch (elementType.NamespaceQualifiedName)
                {
                    case "\u1777\u177D\u177F\u1770\u177E\u169E\u1777\u176F\u177D\u1770\u177E":
                    case "\u1777\u177D\u177F\u1770\u177E\u169E\u176F\u177D\u1770\u177E":
                    case "\u1777\u177D\u177F\u1770\u177E\u169E\u1773\u1771\u1778\u177A\u177C":
                    case "\u1777\u177D\u177F\u1770\u177E\u169E\u1778\u1773\u1771\u1778\u177A\u177C":
                    case "\u1777\u177D\u177F\u1770\u177E\u169E\u1773\u1771\u1778\u177A\u176D":
                    case "\u1777\u177D\u177F\u1770\u177E\u169E\u1778\u1773\u1771\u1778\u177A\u176D":
                    case "\u1777\u177D\u177F\u1770\u177E\u169E\u1773\u1771\u1778\u177A\u1770":
                    case "\u1777\u177D\u177F\u1770\u177E\u169E\u1778\u1773\u1771\u1778\u177A\u1770":
                        if (paramType.IsArray)
                        {
                            // For arrays, the default integer settings are copied field by field
                            // into a new list token, with DataType taken from the element type.
                            // This is the only place a list token is built from the scalar
                            // default.
                            tag.Format = new PrintfNumericListToken(null)
                            {
                                Alignment = integerFormat.Alignment,
                                DataType = elementType.ImportedType,
                                ForceLeadingSign = integerFormat.ForceLeadingSign,
                                Ieee488Format = integerFormat.Ieee488Format,
                                Padding = integerFormat.Padding,
                                Precision = integerFormat.Precision,
                                SizeModifier = integerFormat.SizeModifier,
                                TypeCode = integerFormat.TypeCode,
                                Width = integerFormat.Width
                            };
                        }
                        else
                        {
                            // The scalar case assigns the caller's default token instance itself,
                            // so that instance is shared by every tag that uses the default.
                            tag.Format = integerFormat;
                        }
                        break;
                    case "\u1777\u177D\u177F\u1770\u177E\u169E\u177F\u1773\u177D\u177E":
                    case "\u1777\u177D\u177F\u1770\u177E\u169E\u177F\u177A\u177B\u177D\u1774\u177B\u177E":
                        if (paramType.IsArray)
                        {
                            tag.Format = new PrintfNumericListToken(null)
                            {
                                Alignment = floatFormat.Alignment,
                                DataType = elementType.ImportedType,
                                ForceLeadingSign = floatFormat.ForceLeadingSign,
                                Ieee488Format = floatFormat.Ieee488Format,
                                Padding = floatFormat.Padding,
                                Precision = floatFormat.Precision,
                                SizeModifier = floatFormat.SizeModifier,
                                TypeCode = floatFormat.TypeCode,
                                Width = floatFormat.Width
                            };
                        }
                        else
                        {
                            tag.Format = floatFormat;
                        }
                        break;
                    // Any other element type has no print format and fails validation.
                    default:
                        message = string.Format(CultureInfo.CurrentCulture, Resources.b(), paramType.Name);
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validates the specified and implied tag-specified formats against the specified parameter type.
        /// </summary>
        /// <param name="m">The match containing information about the formats.</param>
        /// <param name="tag">The tag, corresponding to the match.</param>
        /// <param name="paramType">The type of the parameter.</param>
        /// <param name="message">If returned false, contains an explanantion why.</param>
        /// <returns>True if the param formats validate correctly.</returns>
        /// <remarks>Side-effects: tag.Format will be set to the new format.</remarks>
        private static bool ValidateParamFormat(Match m, IviNetInstrumentCommandParamTag tag, IviNetType paramType, out string message)
        {
            message = string.Empty;
            // Spaces and colons are trimmed from both ends, so a separator captured with the
            // format text does not reach PrintfParser.
            string formatString = m.Groups["\u177E\u1770\u1773\u176E\u177B"].Value.Trim(' ', ':');
            PrintfToken token = PrintfParser.ParseSpecifier(formatString);
            if (token == null)
            {
                message = string.Format(CultureInfo.CurrentCulture, Resources.bb(), formatString);
                return false;
            }
            // Without a resolved type, for example when parsing without parameters, any parseable
            // format is accepted.
            if (paramType != null && !ValidateTagFormatAgainstParamType(token, paramType))
            {
                message = string.Format(CultureInfo.CurrentCulture, Resources.at(), formatString, tag.ParamName);
                return false;
            }
            // The explicit format replaces the default that ValidateParamTag assigned.
            tag.Format = token;
            return true;
        }

        /// <summary>
        /// Determines if the specified parameter type is compatible with the passed format token type.
        /// </summary>
        /// <param name="token">The instance of a format token; e.g. PrintfNumericToken.</param>
        /// <param name="paramType">The type to validate.</param>
        /// <returns>True if the token is compatible with the specified param type.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private static bool ValidateTagFormatAgainstParamType(PrintfToken token, IviNetType paramType)
        {
            // The compatibility rules mirror the type classes in ValidateParamTag: text-like
            // types, integer types and floating-point types. Anything else is rejected.
            var elementType = paramType;
            if (paramType.IsArray)
            {
                elementType = paramType.ElementType;
            }
            if (elementType is IviNetEnum || elementType == IviNetPrimitiveType.String || elementType == IviNetPrimitiveType.Boolean)
            {
                if (paramType.IsArray)
                {
                    return token is PrintfStringListToken;
                }
                else
                {
                    // The list token is excluded by name, so a list format is rejected for a
                    // scalar even though it passes the string token test.
                    return (token is PrintfStringToken || token is PrintfCharacterToken) && !(token is PrintfStringListToken);
                }              
            }
            switch (elementType.NamespaceQualifiedName)
            {
                case "\u1777\u177D\u177F\u1770\u177E\u169E\u1777\u176F\u177D\u1770\u177E":
                case "\u1777\u177D\u177F\u1770\u177E\u169E\u176F\u177D\u1770\u177E":
                case "\u1777\u177D\u177F\u1770\u177E\u169E\u1773\u1771\u1778\u177A\u177C":
                case "\u1777\u177D\u177F\u1770\u177E\u169E\u1778\u1773\u1771\u1778\u177A\u177C":
                case "\u1777\u177D\u177F\u1770\u177E\u169E\u1773\u1771\u1778\u177A\u176D":
                case "\u1777\u177D\u177F\u1770\u177E\u169E\u1778\u1773\u1771\u1778\u177A\u176D":
                case "\u1777\u177D\u177F\u1770\u177E\u169E\u1773\u1771\u1778\u177A\u1770":
                case "\u1777\u177D\u177F\u1770\u177E\u169E\u1778\u1773\u1771\u1778\u177A\u1770":
                    if (paramType.IsArray)
                    {
                        // Integer arrays may use a numeric list, a binary block or raw binary.
                        // Floating-point arrays below do not accept raw binary.
                        return
                            token is PrintfNumericListToken ||
                            token is PrintfBinaryBlockToken ||
                            token is PrintfRawBinaryToken;
                    }
                    // A scalar integer needs a numeric token that is not the list form.
                    return token is PrintfNumericToken && !(token is PrintfNumericListToken);
                case "\u1777\u177D\u177F\u1770\u177E\u169E\u177F\u1773\u177D\u177E":
                case "\u1777\u177D\u177F\u1770\u177E\u169E\u177F\u177A\u177B\u177D\u1774\u177B\u177E":
                    if (paramType.IsArray)
                    {
                        return
                            token is PrintfNumericListToken ||
                            token is PrintfBinaryBlockToken;
                    }
                    return token is PrintfNumericToken && !(token is PrintfNumericListToken);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Parses the rep cap index tag out.
        /// </summary>
        /// <param name="m">The match containing the tag.</param>
        /// <param name="specifier">The specifier to add to.</param>
        /// <returns>True. Side-effects: specifier.RepCapIndexTags.</returns>
        private static bool ParseRepCapIndexTag(Match m, IviNetInstrumentCommandSpecifier specifier)
        {
            // Always returns true; a malformed tag is not reported here.
            bool result = true;
            InstrumentCommandRepCapIndexTag tag = new InstrumentCommandRepCapIndexTag
                                                      {
                                                          Match = m
                                                      };
            if (m.Groups["\u1779\u176E\u1775\u176E\u177A\u1770\u176E\u1775\u1778\u1770\u177F"].Success)
            {
                tag.RepCapName = m.Groups["\u1779\u176E\u1775\u176E\u177A\u1770\u176E\u1775\u1778\u1770\u177F"].Value.TrimEnd('.');
            }
            if (m.Groups["\u1779\u176E\u1775\u176E\u177A\u1770\u176E\u1775\u1778\u1770\u177F\u1775\u1778\u1779\u1771\u176E\u177F\u177C\u1776"].Success)
            {
                // Whitespace is removed before parsing, so an offset written as "- 1" becomes -1.
                // Digits outside the Int32 range make Int32.Parse throw instead of returning
                // false.
                tag.Offset = Int32.Parse(TextUtility.RemoveWhiteSpace(m.Groups["\u1779\u176E\u1775\u176E\u177A\u1770\u176E\u1775\u1778\u1770\u177F\u1775\u1778\u1779\u1771\u176E\u177F\u177C\u1776"].Value),
                    CultureInfo.InvariantCulture);
            }
            specifier.RepCapIndexTags.Add(tag);
            return result;
        }

        /// <summary>
        /// Records a rep cap name tag. The trailing '.' is trimmed from the name, and the method
        /// always returns true.
        /// </summary>
        private static bool ParseRepCapNameTag(Match m, IviNetInstrumentCommandSpecifier specifier)
        {
            InstrumentCommandRepCapNameTag tag = new InstrumentCommandRepCapNameTag
                                                     {
                                                         Match = m
                                                     };
            if (m.Groups["\u1779\u176E\u1775\u176E\u177A\u1770\u176E\u1775\u1778"].Success)
            {
                tag.RepCapName = m.Groups["\u1779\u176E\u1775\u176E\u177A\u1770\u176E\u1775\u1778"].Value.TrimEnd('.');
            }
            specifier.RepCapNameTags.Add(tag);
            return true;
        }
    }
}
