# region Imports
using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ZennoVex.IviDriver.ObjectModel.IviCom;
# endregion

namespace ZennoVex.IviDriver.ObjectModel
    {
    /// <summary>
    /// Parses instrument commands (and optionally instrument responses).
    /// </summary>
    public abstract class InstrumentCommandOrResponseParser
        {
        /// <summary>
        /// Parses a single tag ("&lt;VariableName&gt;" or "&lt;VariableName[:Format]&gt;") within an instrument command or response format string.
        /// </summary>
        /// <param name="match">
        /// A regular expression match object like what is returned by the
        /// System.Text.RegularExpressions.Regex.Match method.
        /// </param>
        /// <param name="commandOrResponseSpec">
        /// An instance of a subclass of InstrumentCommandOrResponseSpecifier that is to
        /// be populated with information about the command or response.
        /// </param>
        /// <param name="parameters">
        /// An array of IviComParameter objects describing the parameters of the function that is being
        /// validated.  Any parameters that are not passed to the Parse() method will cause the parse
        /// to fail.
        /// </param>
        /// <param name="valueType">
        /// The type of the value being read or written by the operation.  Null for
        /// a set operation.
        /// </param>
        /// <param name="valueIsArray">
        /// A value indicating whether the value being read or written by the operation is an array.
        /// </param>
        /// <param name="defaultIntegerTag">
        /// An instance of a subclass of InstrumentCommandOrResponseNumericParamTag
        /// that contains default formatting information to be used when formatting integers.
        /// </param>
        /// <param name="defaultFloatTag">
        /// An instance of a subclass of InstrumentCommandOrResponseNumericParamTag
        /// that contains default formatting information to be used when formatting floating-point values.
        /// </param>
        /// <param name="message">
        /// A string that describes why Parse() failed.  This parameter contains the empty string if Parse()
        /// succeeds.
        /// </param>
        /// <returns>
        /// True if the method succeeds, false if it fails.
        /// </returns>
        /// <remarks>
        /// If a subclass of this class overrides this method to parse tags with different classes,
        /// then the subclass must also set the IsValid property of commandOrResponseSpec.
        /// </remarks>
        [SuppressMessage("Microsoft.Naming", "CA1718:AvoidLanguageSpecificTypeNamesInParameters")]
        [SuppressMessage("Microsoft.Naming", "CA1720:AvoidTypeNamesInParameters")]
        protected virtual bool ParseParamTag(Match match, InstrumentCommandOrResponseSpecifier commandOrResponseSpec, IviComParameter[] parameters, IviComType valueType, bool valueIsArray, InstrumentCommandOrResponseNumericParamTag defaultIntegerTag, InstrumentCommandOrResponseNumericParamTag defaultFloatTag, out string message)
            {
            if (match == null)
                throw new ArgumentNullException("match");

            if (commandOrResponseSpec == null)
                throw new ArgumentNullException("commandOrResponseSpec");

            message = String.Empty;

            // A null parameter list switches validation off. The tag then stays a plain
            // InstrumentCommandOrResponseParamTag, type stays null and isArray stays false, and
            // any format text is stored without checks.
            bool validate = (parameters != null);

            string paramName = match.Groups["ParamName"].Value;
            InstrumentCommandOrResponseParamTag tag = null;
            IviComType type = null;
            bool isArray = false;

            if (validate)
                {
                if (!this.ValidateParamTag(paramName, parameters, valueType, valueIsArray, defaultIntegerTag,
                  defaultFloatTag, out type, out isArray, out tag, out message))
                    return false;
                }
            else
                tag = new InstrumentCommandOrResponseParamTag();

            tag.ParamName = match.Groups["ParamName"].Value;
            tag.Match = match;

            if (match.Groups["ParamFormat"].Success)
                {
                if (!this.ParseParamFormat(match, paramName, tag, type, isArray, validate, out message))
                    return false;
                }

            // add the tag to the specifier's collection

            commandOrResponseSpec.ParamTags.Add(tag);

            return true;
            }

        /// <summary>
        /// Validates a single tag ("&lt;VariableName&gt;" or "&lt;VariableName[:Format]&gt;") within an instrument command or response format string.
        /// </summary>
        /// <param name="paramName">
        /// The name of the parameter passed to the ParseParamTag() method.
        /// </param>
        /// <param name="parameters">
        /// An array of IviComParameter objects describing the parameters of the function that is being
        /// validated.  Any parameters that are not passed to the Parse() method and are also not
        /// named "Value" will cause the parse to fail.
        /// </param>
        /// <param name="valueType">
        /// The type of the value being read or written by the operation.  Null for
        /// a set operation.
        /// </param>
        /// <param name="valueIsArray">
        /// A value indicating whether the value being read or written by the operation is an array.
        /// </param>
        /// <param name="defaultIntegerTag">
        /// An instance of a subclass of InstrumentCommandOrResponseNumericParamTag
        /// that contains default formatting information to be used when formatting integers.
        /// </param>
        /// <param name="defaultFloatTag">
        /// An instance of a subclass of InstrumentCommandOrResponseNumericParamTag
        /// that contains default formatting information to be used when formatting floating-point values.
        /// </param>
        /// <param name="type">
        /// When this method returns, this parameter has been set to the IviComType object
        /// that describes the type of the parameter that the current tag represents if the
        /// method succeeded, or the type of the "Value" parameter otherwise.
        /// </param>
        /// <param name="isArray">
        /// When this method returns, this parameter has been set to a value indicating whether
        /// the parameter that the current tag represents is an array.
        /// </param>
        /// <param name="tag">
        /// When this method returns, this parameter has been set to a tag of the appropriate
        /// subclass of InstrumentCommandOrResponseParamTag if the method succeeded.  This
        /// tag still needs to have its Format property set by the caller.
        /// </param>
        /// <param name="message">
        /// A string that describes why ParseParamTag() failed.  This parameter contains the empty string
        /// if ParseParamTag() succeeds.
        /// </param>
        /// <returns>
        /// True if the method succeeds, false if it fails.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:AvoidTypeNamesInParameters")]
        [SuppressMessage("Microsoft.Naming", "CA1718:AvoidLanguageSpecificTypeNamesInParameters")]
        protected virtual bool ValidateParamTag(string paramName, IviComParameter[] parameters, IviComType valueType, bool valueIsArray, InstrumentCommandOrResponseNumericParamTag defaultIntegerTag, InstrumentCommandOrResponseNumericParamTag defaultFloatTag, out IviComType type, out bool isArray, out InstrumentCommandOrResponseParamTag tag, out string message)
            {
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            type = null;
            isArray = false;
            tag = null;
            message = String.Empty;

            // "Value" is tested before the parameter list is searched, so it always means the
            // operation's own value, even when a function parameter has that name.
            if (paramName == "Value")
                {
                // This is a reference comparison with the shared Void instance, so a Void type
                // that is a different object would not be caught here.
                if ((valueType == null) || (valueType == IviComPrimitiveType.Void))
                    {
                    message = Resources.ValueNotValidForVoidFunction;
                    return false;
                    }

                type = valueType;
                isArray = valueIsArray;
                }
            else
                {
                bool foundParamName = false;

                // Only the first parameter with a matching name is used. Direction is checked only
                // for that parameter, and a direction failure stops the parse with the message the
                // subclass set.
                foreach (IviComParameter param in parameters)
                    {
                    if (param.Name == paramName)
                        {
                        if (!this.ValidateParamDirection(param, out message))
                            return false;

                        type = param.Type;
                        isArray = param.IsArray;
                        foundParamName = true;
                        break;
                        }
                    }

                if (!foundParamName)
                    {
                    // An unknown name fails even when no format follows it, so every tag must name
                    // a real parameter or "Value".
                    message = String.Format(CultureInfo.CurrentCulture, Resources.IviComParameterDoesNotExist,
                      paramName);
                    return false;
                    }
                }

            // Enums are tested before the type-name switch because their Name is the enum's own
            // name, which no case below would match. Enums are always written and read as strings.
            if (type is IviComEnum)
                {
                tag = this.CreateStringParamTag();

                if (isArray)
                    {
                    InstrumentCommandOrResponseStringParamTag stringTag = tag as InstrumentCommandOrResponseStringParamTag;
                    stringTag.ListSeparator = ',';
                    }
                }
            else
                {
                // The type name must match exactly and is case-sensitive. Any other primitive,
                // such as an unsigned type other than Byte, falls to the default case and fails.
                switch (type.Name)
                    {
                    case "Int16":
                    case "Int32":
                    case "Int64":
                    case "Byte":
                        {
                        // The default integer tag is passed in so the new tag starts from the
                        // driver's default integer formatting. An explicit format can then
                        // override it.
                        tag = this.CreateNumericParamTag(defaultIntegerTag);

                        if (isArray)
                            {
                            InstrumentCommandOrResponseNumericParamTag numericTag = tag as InstrumentCommandOrResponseNumericParamTag;
                            // Arrays start as a comma-separated ASCII list. A delimiter or block
                            // field in the format can later change the separator or the array
                            // type.
                            numericTag.ArrayType = InstrumentCommandNumericArrayType.AsciiList;
                            numericTag.ListSeparator = ',';
                            }
                        }
                    break;

                    case "Single":
                    case "Double":
                        {
                        // Single and Double start from the default floating-point tag rather than
                        // the integer one.
                        tag = this.CreateNumericParamTag(defaultFloatTag);

                        if (isArray)
                            {
                            InstrumentCommandOrResponseNumericParamTag numericTag = tag as InstrumentCommandOrResponseNumericParamTag;
                            numericTag.ArrayType = InstrumentCommandNumericArrayType.AsciiList;
                            numericTag.ListSeparator = ',';
                            }
                        }
                    break;

                    case "String":
                    // Boolean gets a string tag, not a numeric one. Because of this, a numeric
                    // format on a Boolean is rejected later with the Boolean-specific message.
                    case "Boolean":
                        {
                        tag = this.CreateStringParamTag();

                        if (isArray)
                            {
                            InstrumentCommandOrResponseStringParamTag stringTag = tag as InstrumentCommandOrResponseStringParamTag;
                            stringTag.ListSeparator = ',';
                            }
                        }
                    break;

                    default:
                        message = String.Format(CultureInfo.CurrentCulture, Resources.UnrecognizedIviComType, type.Name);
                        return false;
                    }
                }

            return true;
            }

        /// <summary>
        /// Parses the "Format" part of a single tag ("&lt;VariableName:Format&gt;") within an instrument command or response format string.
        /// </summary>
        /// <param name="match">
        /// A regular expression match object like what is returned by the
        /// System.Text.RegularExpressions.Regex.Match method.
        /// </param>
        /// <param name="paramName">
        /// The name of the parameter passed to the ParseParamTag() method.
        /// </param>
        /// <param name="tag">
        /// This parameter has already been set to a tag of the appropriate
        /// subclass of InstrumentCommandOrResponseParamTag.
        /// </param>
        /// <param name="type">
        /// When this method is called, this parameter has been set
        /// to the IviComType object that describes the type of the parameter that the current tag represents.
        /// </param>
        /// <param name="isArray">
        /// When this method is called, this parameter has been set to a value indicating whether
        /// the parameter that the current tag represents is an array.
        /// </param>
        /// <param name="validate">
        /// A value specifying whether to validate the tag format.
        /// </param>
        /// <param name="message">
        /// A string that describes why ParseParamTag() failed.  This parameter contains the empty string
        /// if ParseParamTag() succeeds.
        /// </param>
        /// <returns>
        /// True if the method succeeds, false if it fails.
        /// </returns>
        protected virtual bool ParseParamFormat(Match match, string paramName, InstrumentCommandOrResponseParamTag tag, IviComType type, bool isArray, bool validate, out string message)
            {
            if (match == null)
                throw new ArgumentNullException("match");

            if (tag == null)
                throw new ArgumentNullException("tag");

            message = String.Empty;
            bool succeeded = true;

            // remove colon (if exists) and surrounding whitespace
            tag.Format = match.Groups["ParamFormat"].Value.Trim().TrimStart(':').Trim();

            // A format that is only a colon or whitespace trims to empty. That is treated as no
            // format: nothing is checked and the parse succeeds with an empty Format.
            if (tag.Format.Length > 0)
                {
                // When validation is off, the trimmed format text is kept as it is. No check ties
                // it to a type.
                if (validate)
                    {
                    // The last character picks the path. A format ending in lower-case 's' or 'm'
                    // is a string format, and everything else is treated as numeric. The
                    // comparison is ordinal, so "5S" goes down the numeric path.
                    if (tag.Format.EndsWith("s", StringComparison.Ordinal) || tag.Format.EndsWith("m", StringComparison.Ordinal))
                        {
                        InstrumentCommandOrResponseStringParamTag stringTag = tag as InstrumentCommandOrResponseStringParamTag;

                        if (stringTag == null)
                            {
                            succeeded = false;
                            message = String.Format(CultureInfo.CurrentCulture, Resources.FormatNotValidForNumericIviComType,
                              match.Value, paramName); 
                            }
                        else
                            {
                            succeeded = this.ParseStringParamFormat(stringTag, isArray, out message);
                            }
                        }
                    else
                        {
                        // make sure we have a numeric tag

                        InstrumentCommandOrResponseNumericParamTag numericTag = tag as InstrumentCommandOrResponseNumericParamTag;

                        // A numeric-looking format on a string, enum or Boolean tag fails here.
                        // The message is chosen by the declared type so the user sees which kind
                        // was involved.
                        if (numericTag == null)
                            {
                            succeeded = false;

                            if (type == IviComPrimitiveType.Boolean)
                                message = String.Format(CultureInfo.CurrentCulture, Resources.FormatNotValidForBooleanIviComType,
                                  match.Value, paramName);
                            else if (type is IviComEnum)
                                message = String.Format(CultureInfo.CurrentCulture, Resources.FormatNotValidForEnumIviComType,
                                  match.Value, paramName);
                            else
                                message = String.Format(CultureInfo.CurrentCulture, Resources.FormatNotValidForStringIviComType,
                                  match.Value, paramName);
                            }
                        else
                            {
                            // The subclass parses numeric formats. The ASCII, raw and block
                            // helpers below are there for it to call.
                            succeeded = this.ParseNumericParamFormat(numericTag, type, isArray, out message);
                            }
                        }
                    }
                }

            return succeeded;
            }

        /// <summary>
        /// Parses a single numeric tag ("&lt;VariableName[:Format]&gt;") within an instrument command or response format string that contains the ASCII
        /// format tag.
        /// </summary>
        /// <param name="match">
        /// A regular expression match object like what is returned by the
        /// System.Text.RegularExpressions.Regex.Match method.
        /// </param>
        /// <param name="tag">
        /// An instance of a subclass of InstrumentCommandOrResponseParamTag that is to
        /// be populated with information about the value.
        /// </param>
        /// <param name="type">
        /// When this method is called, this parameter has been set
        /// to the IviComType object that describes the type of the parameter that the current tag represents.
        /// </param>
        /// <param name="isArray">
        /// When this method is called, this parameter has been set to a value indicating whether
        /// the parameter that the current tag represents is an array.
        /// </param>
        /// <param name="message">
        /// A string that describes why ParseParamTag() failed.  This parameter contains the empty string
        /// if ParseParamTag() succeeds.
        /// </param>
        /// <returns>
        /// True if the method succeeds, false if it fails.
        /// </returns>
        protected virtual bool ParseNumericParamAsciiFormat(Match match, InstrumentCommandOrResponseNumericParamTag tag, IviComType type, bool isArray, out string message)
            {
            if (match == null)
                throw new ArgumentNullException("match");

            message = String.Empty;

            bool succeeded = true;

            // get type code

            succeeded = this.ParseNumericParamAsciiFormatTypeCode(match, tag, type, out message);
            // The IEEE field is read only after a valid type code. The type code sets
            // NumericFormat first, and the IEEE field may then replace it.
            if (succeeded && match.Groups["IeeeField"].Success)
                succeeded = this.ParseNumericParamAsciiFormatIeeeField(match, tag);

            if (succeeded)
                {
                // An array must carry a delimiter field in ASCII form. A scalar that has one is
                // rejected inside the delimiter parser, so the delimiter field and isArray must
                // agree either way.
                if (match.Groups["DelimiterField"].Success)
                    succeeded = ParseNumericParamAsciiFormatDelimiterField(match, tag, isArray, out message);
                else if (isArray)
                    {
                    succeeded = false;
                    message = String.Format(CultureInfo.CurrentCulture, Resources.MustBeArrayFormatTagIfTypeIsArrayForAsciiFormat,
                      match.Value);
                    }
                }

            return succeeded;
            }

        /// <summary>
        /// Parses a single numeric tag ("&lt;VariableName[:Format]&gt;") within an instrument command or response format string that contains the ASCII
        /// format tag.
        /// </summary>
        /// <param name="match">
        /// A regular expression match object like what is returned by the
        /// System.Text.RegularExpressions.Regex.Match method.
        /// </param>
        /// <param name="tag">
        /// An instance of a subclass of InstrumentCommandOrResponseParamTag that is to
        /// be populated with information about the value.
        /// </param>
        /// <param name="type">
        /// When this method is called, this parameter has been set
        /// to the IviComType object that describes the type of the parameter that the current tag represents.
        /// </param>
        /// <param name="message">
        /// A string that describes why ParseParamTag() failed.  This parameter contains the empty string
        /// if ParseParamTag() succeeds.
        /// </param>
        /// <returns>
        /// True if the method succeeds, false if it fails.
        /// </returns>
        protected virtual bool ParseNumericParamAsciiFormatTypeCode(Match match, InstrumentCommandOrResponseNumericParamTag tag, IviComType type, out string message)
            {
            if (match == null)
                throw new ArgumentNullException("match");

            if (tag == null)
                throw new ArgumentNullException("tag");

            message = String.Empty;

            // Only the first character of the trimmed TypeCode group is used. An empty group would
            // throw IndexOutOfRangeException rather than return a message.
            tag.TypeCode = match.Groups["TypeCode"].Value.Trim()[0];

            switch (tag.TypeCode)
                {
                case 'd':
                case 'i':
                case 'o':
                case 'u':
                case 'x':
                case 'X':
                    {
                    // Integer type codes are allowed only for Byte, Int16, Int32 and Int64. These
                    // are reference comparisons against the shared primitive instances.
                    if ((type != IviComPrimitiveType.Byte) && (type != IviComPrimitiveType.Int16) && 
                          (type != IviComPrimitiveType.Int32) && (type != IviComPrimitiveType.Int64))
                        {
                        message = String.Format(CultureInfo.CurrentCulture, Resources.TypeCodeNotValidForIviComType,
                          tag.TypeCode, tag.Match.Value, "Int16, Int32, Int64, Byte");
                        return false;
                        }

                    // The codes d, i and u all give Decimal, o gives Octal, and x and X both give
                    // Hex. The letter case itself is kept in TypeCode.
                    tag.NumericFormat = InstrumentCommandNumericFormat.Decimal;
                    if (tag.TypeCode == 'o')
                        tag.NumericFormat = InstrumentCommandNumericFormat.Octal;
                    else if ((tag.TypeCode == 'x') || (tag.TypeCode == 'X'))
                        tag.NumericFormat = InstrumentCommandNumericFormat.Hex;
                    }
                break;

                case 'e':
                case 'E':
                case 'f':
                case 'g':
                case 'G':
                    {
                    if ((type != IviComPrimitiveType.Single) && (type != IviComPrimitiveType.Double))
                        {
                        message = String.Format(CultureInfo.CurrentCulture, Resources.TypeCodeNotValidForIviComType,
                          tag.TypeCode, tag.Match.Value, "Single, Double");
                        return false;
                        }

                    // Every floating-point code gives Decimal. The exact notation is still
                    // available from TypeCode.
                    tag.NumericFormat = InstrumentCommandNumericFormat.Decimal;
                    }
                break;

                default:
                    // A code that is not in either list fails even when the parameter type is
                    // valid.
                    message = String.Format(CultureInfo.CurrentCulture, Resources.InvalidTypeCode,
                      tag.Match.Value);
                    return false;
                }

            return true;
            }

        /// <summary>
        /// Parses a single numeric tag ("&lt;VariableName[:Format]&gt;") within an instrument command or response format string that
        /// contains the IEEE field of the ASCII format tag.
        /// </summary>
        /// <param name="match">
        /// A regular expression match object like what is returned by the
        /// System.Text.RegularExpressions.Regex.Match method.
        /// </param>
        /// <param name="tag">
        /// An instance of a subclass of InstrumentCommandOrResponseParamTag that is to
        /// be populated with information about the value.
        /// </param>
        /// <returns>
        /// True if the method succeeds, false if it fails.
        /// </returns>
        protected virtual bool ParseNumericParamAsciiFormatIeeeField(Match match, InstrumentCommandOrResponseNumericParamTag tag)
            {
            if (match == null)
                throw new ArgumentNullException("match");

            if (tag == null)
                throw new ArgumentNullException("tag");

            bool succeeded = true;

            // The character at index 1 of the IEEE field selects the format. A character that is
            // not listed leaves the NumericFormat from the type code in place, and the method
            // still returns true.
            switch (match.Groups["IeeeField"].Value[1])
                {
                case '1':
                    tag.NumericFormat = InstrumentCommandNumericFormat.Ieee488NR1;
                break;

                case '2':
                    tag.NumericFormat = InstrumentCommandNumericFormat.Ieee488NR2;
                break;

                case '3':
                    tag.NumericFormat = InstrumentCommandNumericFormat.Ieee488NR3;
                break;

                case 'H':
                    tag.NumericFormat = InstrumentCommandNumericFormat.Ieee488Hex;
                break;

                case 'Q':
                    tag.NumericFormat = InstrumentCommandNumericFormat.Ieee488Octal;
                break;

                case 'B':
                    tag.NumericFormat = InstrumentCommandNumericFormat.Ieee488Binary;
                break;
                }

            return succeeded;
            }

        /// <summary>
        /// Parses a single numeric tag ("&lt;VariableName[:Format]&gt;") within an instrument command or response format string that
        /// contains the delimiter field of the ASCII format tag.
        /// </summary>
        /// <param name="match">
        /// A regular expression match object like what is returned by the
        /// System.Text.RegularExpressions.Regex.Match method.
        /// </param>
        /// <param name="tag">
        /// An instance of a subclass of InstrumentCommandOrResponseParamTag that is to
        /// be populated with information about the value.
        /// </param>
        /// <param name="isArray">
        /// Indicates whether the parameter that the current tag represents is an array.
        /// </param>
        /// <param name="message">
        /// A string that describes why ParseParamTag() failed.  This parameter contains the empty string
        /// if ParseParamTag() succeeds.
        /// </param>
        /// <returns>
        /// True if the method succeeds, false if it fails.
        /// </returns>
        protected virtual bool ParseNumericParamAsciiFormatDelimiterField(Match match, InstrumentCommandOrResponseNumericParamTag tag, bool isArray, out string message)
            {
            if (match == null)
                throw new ArgumentNullException("match");

            if (tag == null)
                throw new ArgumentNullException("tag");

            message = String.Empty;

            bool succeeded = true;

            // Whitespace and the outer parentheses are removed, and only the first character
            // remains. For example, " (;) " becomes ";", which gives the delimiter ';'. An empty
            // group would throw rather than fail with a message.
            string s = match.Groups["DelimiterField"].Value.Trim().TrimStart('(');
            char delimiter = s.TrimEnd(')').Trim()[0];

            // A delimiter is meaningful only for arrays. For a scalar this returns false even
            // though the delimiter has already been read.
            if (!isArray)
                {
                message = String.Format(CultureInfo.CurrentCulture, Resources.DelimiterNotValidIfNotArray,
                  delimiter, tag.Match.Value);
                return false;
                }

            // -1 means no element count was given. A count too large for Int32 throws
            // OverflowException from Int32.Parse instead of returning a message.
            int arraySize = -1;
            if (match.Groups["DelimiterCount"].Success)
                arraySize = Int32.Parse(match.Groups["DelimiterCount"].Value, CultureInfo.InvariantCulture);

            // ArrayType, ListSeparator and ArraySize are set only after the scalar check has
            // passed, so a rejected tag keeps its earlier array settings.
            tag.ArrayType = InstrumentCommandNumericArrayType.AsciiList;
            tag.ListSeparator = delimiter;
            tag.ArraySize = arraySize;

            return succeeded;
            }

        /// <summary>
        /// Parses a single numeric tag ("&lt;VariableName[:Format]&gt;") within an instrument command or response format string that contains the RAW
        /// format tag.
        /// </summary>
        /// <param name="match">
        /// A regular expression match object like what is returned by the
        /// System.Text.RegularExpressions.Regex.Match method.
        /// </param>
        /// <param name="tag">
        /// An instance of a subclass of InstrumentCommandOrResponseParamTag that is to
        /// be populated with information about the value.
        /// </param>
        /// <param name="type">
        /// When this method is called, this parameter has been set
        /// to the IviComType object that describes the type of the parameter that the current tag represents.
        /// </param>
        /// <param name="isArray">
        /// When this method is called, this parameter has been set to a value indicating whether
        /// the parameter that the current tag represents is an array.
        /// </param>
        /// <param name="message">
        /// A string that describes why ParseParamTag() failed.  This parameter contains the empty string
        /// if ParseParamTag() succeeds.
        /// </param>
        /// <returns>
        /// True if the method succeeds, false if it fails.
        /// </returns>
        protected virtual bool ParseNumericParamRawBinaryFormat(Match match, InstrumentCommandOrResponseNumericParamTag tag, IviComType type, bool isArray, out string message)
            {
            if (match == null)
                throw new ArgumentNullException("match");

            if (tag == null)
                throw new ArgumentNullException("tag");

            message = String.Empty;

            // A raw binary layout applies only to arrays, so a scalar is rejected before the tag
            // is changed.
            if (!isArray)
                {
                message = String.Format(CultureInfo.CurrentCulture, Resources.RawMustBeUsedForArray,
                  tag.Match.Value);
                return false;
                }

            int arraySize = -1;
            if (match.Groups["DelimiterCount"].Success)
                arraySize = Int32.Parse(match.Groups["DelimiterCount"].Value, CultureInfo.InvariantCulture);

            // This overwrites any type code the tag already held. Later code sees the fixed marker
            // character instead of the user's code.
            tag.TypeCode = 'y';
            tag.ArrayType = InstrumentCommandNumericArrayType.RawBinary;
            tag.ArraySize = arraySize;

            // Only an exact "B" after trimming selects big-endian, and any other captured text
            // gives little-endian. When the group is absent, ByteOrder keeps the value the tag was
            // created with.
            if (match.Groups["Endianness"].Success)
                tag.ByteOrder = (match.Groups["Endianness"].Value.Trim() == "B") ?
                  InstrumentCommandNumericParamByteOrder.BigEndian :
                  InstrumentCommandNumericParamByteOrder.LittleEndian;

            return true;
            }

        /// <summary>
        /// Parses a single numeric tag ("&lt;VariableName[:Format]&gt;") within an instrument command or response format string that contains the DEFINITE
        /// format tag.
        /// </summary>
        /// <param name="match">
        /// A regular expression match object like what is returned by the
        /// System.Text.RegularExpressions.Regex.Match method.
        /// </param>
        /// <param name="tag">
        /// An instance of a subclass of InstrumentCommandOrResponseParamTag that is to
        /// be populated with information about the value.
        /// </param>
        /// <param name="type">
        /// When this method is called, this parameter has been set
        /// to the IviComType object that describes the type of the parameter that the current tag represents.
        /// </param>
        /// <param name="isArray">
        /// When this method is called, this parameter has been set to a value indicating whether
        /// the parameter that the current tag represents is an array.
        /// </param>
        /// <param name="message">
        /// A string that describes why ParseParamTag() failed.  This parameter contains the empty string
        /// if ParseParamTag() succeeds.
        /// </param>
        /// <returns>
        /// True if the method succeeds, false if it fails.
        /// </returns>
        protected virtual bool ParseNumericParamDefiniteBlockFormat(Match match, InstrumentCommandOrResponseNumericParamTag tag, IviComType type, bool isArray, out string message)
            {
            if (match == null)
                throw new ArgumentNullException("match");

            if (tag == null)
                throw new ArgumentNullException("tag");

            message = String.Empty;

            // Definite-length blocks carry arrays only, and the message is shared with the
            // indefinite form.
            if (!isArray)
                {
                message = String.Format(CultureInfo.CurrentCulture, Resources.DefiniteOrIndefiniteMustBeUsedForArray,
                  tag.Match.Value);
                return false;
                }

            int arraySize = -1;
            if (match.Groups["DelimiterCount"].Success)
                arraySize = Int32.Parse(match.Groups["DelimiterCount"].Value, CultureInfo.InvariantCulture);

            // As with raw format, a fixed marker replaces the type code. DefiniteBlock is told
            // apart from IndefiniteBlock by ArrayType as well as by this code.
            tag.TypeCode = 'b';
            tag.ArrayType = InstrumentCommandNumericArrayType.DefiniteBlock;
            tag.ArraySize = arraySize;

            return true;
            }

        /// <summary>
        /// Parses a single numeric tag ("&lt;VariableName[:Format]&gt;") within an instrument command or response format string that contains the
        /// INDEFINITE format tag.
        /// </summary>
        /// <param name="match">
        /// A regular expression match object like what is returned by the
        /// System.Text.RegularExpressions.Regex.Match method.
        /// </param>
        /// <param name="tag">
        /// An instance of a subclass of InstrumentCommandOrResponseParamTag that is to
        /// be populated with information about the value.
        /// </param>
        /// <param name="type">
        /// When this method is called, this parameter has been set
        /// to the IviComType object that describes the type of the parameter that the current tag represents.
        /// </param>
        /// <param name="isArray">
        /// When this method is called, this parameter has been set to a value indicating whether
        /// the parameter that the current tag represents is an array.
        /// </param>
        /// <param name="message">
        /// A string that describes why ParseParamTag() failed.  This parameter contains the empty string
        /// if ParseParamTag() succeeds.
        /// </param>
        /// <returns>
        /// True if the method succeeds, false if it fails.
        /// </returns>
        protected virtual bool ParseNumericParamIndefiniteBlockFormat(Match match, InstrumentCommandOrResponseNumericParamTag tag, IviComType type, bool isArray, out string message)
            {
            if (match == null)
                throw new ArgumentNullException("match");

            if (tag == null)
                throw new ArgumentNullException("tag");

            message = String.Empty;

            if (!isArray)
                {
                message = String.Format(CultureInfo.CurrentCulture, Resources.DefiniteOrIndefiniteMustBeUsedForArray,
                  tag.Match.Value);
                return false;
                }

            // The count works the same way as in the other array formats: -1 when absent, and an
            // exception when it is too large for Int32.
            int arraySize = -1;
            if (match.Groups["DelimiterCount"].Success)
                arraySize = Int32.Parse(match.Groups["DelimiterCount"].Value, CultureInfo.InvariantCulture);

            // This is the upper-case marker, which differs from the 'b' used for definite blocks.
            // Code that checks TypeCode relies on that difference.
            tag.TypeCode = 'B';
            tag.ArrayType = InstrumentCommandNumericArrayType.IndefiniteBlock;
            tag.ArraySize = arraySize;

            return true;
            }


        #region Callbacks (virtual functions)

        /// <summary>
        /// When overridden in a derived class, validates the direction of the specified
        /// IviComParameter, which may be parameters of the current driver function or parameters
        /// of an input or output object property.
        /// </summary>
        protected abstract bool ValidateParamDirection(IviComParameter param, out string message);

        /// <summary>
        /// When overridden in a derived class, creates an instance of a subclass of
        /// InstrumentCommandOrResponseStringParamTag.
        /// </summary>
        protected abstract InstrumentCommandOrResponseParamTag CreateStringParamTag();

        /// <summary>
        /// When overridden in a derived class, creates an instance of a subclass of
        /// InstrumentCommandOrResponseNumericParamTag.
        /// </summary>
        /// <param name="defaultTag">
        /// A tag containing default-formatting information.
        /// </param>
        protected abstract InstrumentCommandOrResponseNumericParamTag CreateNumericParamTag(InstrumentCommandOrResponseNumericParamTag defaultTag);

        /// <summary>
        /// When overridden in a derived class, parses the "Format" part of a single string tag ("&lt;VariableName[:Format]&gt;")
        /// within an instrument command or response format string.
        /// </summary>
        protected abstract bool ParseStringParamFormat(InstrumentCommandOrResponseStringParamTag tag, bool isArray, out string message);

        /// <summary>
        /// When overridden in a derived class, parses the "Format" part of a single numeric tag ("&lt;VariableName[:Format]&gt;")
        /// within an instrument command or response format string.
        /// </summary>
        protected abstract bool ParseNumericParamFormat(InstrumentCommandOrResponseNumericParamTag tag, IviComType type, bool isArray, out string message);

        #endregion
        }
    }
