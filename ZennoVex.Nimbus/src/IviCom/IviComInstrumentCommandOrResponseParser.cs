namespace ZennoVex.Nimbus.IviCom
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;

    /// <devdoc>
    /// Provides an abstract base class for parsing IVI-COM Instrument Commands
    /// or Responses.
    /// </devdoc>
    /// <remarks>
    /// <para>
    /// The <see cref="IviComInstrumentCommandOrResponseParser"/> provides an
    /// abstract base class for all parsers of Instrument Commands and Responses.
    /// </para>
    /// </remarks>
    public abstract class IviComInstrumentCommandOrResponseParser
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="IviComInstrumentCommandOrResponseParser"/> class.
        /// </summary>
        protected IviComInstrumentCommandOrResponseParser()
        {
        }

        #endregion

        #region Protected Methods

        /// <devdoc>
        /// Validates the direction of a matching <see cref="IviComParameter"/>.
        /// </devdoc>
        /// <param name="param">
        /// The <see cref="IviComParameter"/> to validate.
        /// </param>
        /// <param name="message">
        /// An error message if the return value is <b>false</b>.
        /// </param>
        /// <returns>
        /// <b>true</b> if the direction of the <see cref="IviComParameter"/>
        /// is valid; <b>false</b> otherwise.
        /// </returns>
        /// <remarks>
        /// Derived classes override this method so that input parameters are
        /// flagged as errors when they appear in commands and vice versa.
        /// </remarks>
        protected abstract bool ValidateParamDirection(IviComParameter param, out string message);

        /// <devdoc>
        /// Creates an <see cref="IviComInstrumentCommandOrResponseParamTag"/> for a string parameter.
        /// </devdoc>
        /// <param name="defaultStringTag">
        /// The default <see cref="IviComInstrumentCommandOrResponseStringParamTag"/>.
        /// </param>
        /// <param name="isArray">
        /// <b>true</b> if the string is to be treated as an array;
        /// <b>false</b> otherwise.
        /// </param>
        /// <returns>
        /// The new <see cref="IviComInstrumentCommandOrResponseParamTag"/>.
        /// </returns>
        protected abstract IviComInstrumentCommandOrResponseParamTag CreateStringParamTag(
            IviComInstrumentCommandOrResponseStringParamTag defaultStringTag,
            bool isArray);

        /// <devdoc>
        /// Creates a default <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/>.
        /// </devdoc>
        /// <param name="defaultTag">
        /// The default <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/>.
        /// </param>
        /// <returns>
        /// The new <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/>.
        /// </returns>
        protected abstract IviComInstrumentCommandOrResponseNumericParamTag CreateNumericParamTag(
            IviComInstrumentCommandOrResponseNumericParamTag defaultTag);

        /// <summary>
        /// Parses a string <see cref="IviComInstrumentCommandOrResponseParamTag"/>.
        /// </summary>
        /// <remarks>
        /// This method is called only when the parameter to which this tag 
        /// applies is a string, a string array, or an enum.
        /// </remarks>
        protected abstract bool ParseStringParamFormat(
            IviComInstrumentCommandOrResponseStringParamTag tag,
            bool isArray,
            out string message);

        /// <devdoc>
        /// Parses a numeric <see cref="IviComInstrumentCommandOrResponseParamTag"/>.
        /// </devdoc>
        /// <param name="tag">
        /// The <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/>
        /// to parse.
        /// </param>
        /// <param name="type">
        /// The type of the parameter to which this tag applies.
        /// </param>
        /// <param name="isArray">
        /// <b>true</b> if the parameter to which this tag applies is an array,
        /// <b>false</b> otherwise.
        /// </param>
        /// <param name="message">
        /// An error message if the return value is <b>false</b>.
        /// </param>
        /// <returns>
        /// <b>true</b> if the parameter tag is valid, <b>false</b> if there
        /// was an error while parsing the tag.
        /// </returns>
        /// <remarks>
        /// This method is called only when the parameter to which this tag 
        /// applies is a numeric primitive type or a numeric array type.
        /// </remarks>
        protected abstract bool ParseNumericParamFormat(
            IviComInstrumentCommandOrResponseNumericParamTag tag,
            IviComType type,
            bool isArray,
            out string message);

        /// <summary>
        /// Parses a single <see cref="IviComInstrumentCommandOrResponseParamTag"/>.
        /// </summary>
        /// <param name="match">
        /// The <see cref="Regex"/> match for the current tag.
        /// </param>
        /// <param name="commandOrResponseSpec">
        /// The <see cref="IviComInstrumentCommandOrResponseSpecifier"/> to which the tag 
        /// shall be added.
        /// </param>
        /// <param name="parameters">
        /// The expected <see cref="IviComOperation"/> parameters.
        /// </param>
        /// <param name="valueType">
        /// The expected <see cref="IviComType"/> of the <see cref="IviComOperation"/> return value.
        /// </param> 
        /// <param name="valueIsArray">
        /// <see langword="true"/> if the expected <see cref="IviComOperation"/> return value is an array type; 
        /// <see langword="false"/> otherwise.
        /// </param> 
        /// <param name="defaultIntegerTag">
        /// The default <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/> to use
        /// when an integer tag is encountered.
        /// </param>
        /// <param name="defaultFloatTag">
        /// The default <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/> to use
        /// when a floating point tag is encountered.
        /// </param>
        /// <param name="defaultStringTag">
        /// The default <see cref="IviComInstrumentCommandOrResponseStringParamTag"/> to use
        /// when a string tag is encountered.
        /// </param>
        /// <param name="message">
        /// An error message if the return value is <b>false</b>.
        /// </param>
        /// <returns>
        /// <b>true</b> if the <see cref="IviComInstrumentCommandOrResponseParamTag"/> is valid,
        /// <b>false</b> if there was an error while parsing the <see cref="IviComInstrumentCommandOrResponseParamTag"/>.
        /// </returns>
        protected virtual bool ParseParamTag(
            Match match,
            IviComInstrumentCommandOrResponseSpecifier commandOrResponseSpec,
            IviComParameter[] parameters,
            IviComType valueType,
            bool valueIsArray,
            IviComInstrumentCommandOrResponseNumericParamTag defaultIntegerTag,
            IviComInstrumentCommandOrResponseNumericParamTag defaultFloatTag,
            IviComInstrumentCommandOrResponseStringParamTag defaultStringTag,
            out string message)
        {
            message = string.Empty;
            // A null parameter list means no type information is available; the tag is then kept
            // as a plain tag and its format is stored but not validated.
            bool parseWithParamInfo = parameters != null;
            string paramName = match.Groups[TagParser.ParamName].Value;
            IviComInstrumentCommandOrResponseParamTag tag = null;
            IviComType type = null;
            bool isArray = false;

            if (parseWithParamInfo)
            {
                // ValidateParamTag resolves the parameter's type and array flag and creates a
                // typed tag; on failure its message is passed up unchanged and nothing is added to
                // the specifier.
                if (!this.ValidateParamTag(paramName, parameters, valueType, valueIsArray, defaultIntegerTag, defaultFloatTag, defaultStringTag, out type, out isArray, out tag, out message))
                {
                    return false;
                }
            }
            else
            {
                //********************************************************************
                // There is no type information for this tag, so we just need to create
                // a simple param tag. The IviComInstrumentCommandOrResponseParamTag
                // covers both string and numeric cases.
                //********************************************************************
                tag = new IviComInstrumentCommandOrResponseParamTag();
            }

            // The name is read again from the match rather than from paramName, so both always
            // hold the same text.
            tag.ParamName = match.Groups[TagParser.ParamName].Value;
            tag.Match = match;

            // A tag without a format group keeps the defaults set when it was created, such as the
            // comma-separated ASCII list given to numeric arrays.
            if (match.Groups[TagParser.ParamFormat].Success)
            {
                if (!this.ParseParamFormat(match, paramName, tag, type, isArray, parseWithParamInfo, out message))
                {
                    return false;
                }
            }

            // The tag is added only after every check has passed, so a failed parse leaves
            // ParamTags as it was.
            commandOrResponseSpec.ParamTags.Add(tag);

            return true;
        }

        /// <summary>
        /// Validates basic characteristics of an <see cref="IviComInstrumentCommandOrResponseParamTag"/>.
        /// </summary>
        /// <param name="paramName">
        /// The name of the <see cref="IviComOperation"/> parameter to which the tag applies.
        /// </param>
        /// <param name="parameters">
        /// The expected <see cref="IviComOperation"/> parameter.
        /// </param>
        /// <param name="valueType">
        /// The expected <see cref="IviComType"/> of the <see cref="IviComOperation"/> return value.
        /// </param> 
        /// <param name="valueIsArray">
        /// <see langword="true"/> if the expected <see cref="IviComOperation"/> return value is an array type; 
        /// <see langword="false"/> otherwise.
        /// </param> 
        /// <param name="defaultIntegerTag">
        /// The default <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/> to use
        /// when an integer tag is encountered.
        /// </param>
        /// <param name="defaultFloatTag">
        /// The default <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/> to use
        /// when a floating point tag is encountered.
        /// </param>
        /// <param name="defaultStringTag">
        /// The default <see cref="IviComInstrumentCommandOrResponseStringParamTag"/> to use
        /// when a string tag is encountered.
        /// </param>
        /// <param name="type">
        /// The type of the <see cref="IviComOperation"/> parameter to which the tag  applies.
        /// </param> 
        /// <param name="isArray">
        /// <see langword="true"/> if the <see cref="IviComOperation"/> parameter is an array type; 
        /// <see langword="false"/> otherwise.
        /// </param> 
        /// <param name="tag">
        /// The new <see cref="IviComInstrumentCommandOrResponseParamTag"/> created by this method.
        /// </param>
        /// <param name="message">
        /// An error message if the return value is <b>false</b>.
        /// </param>
        protected virtual bool ValidateParamTag(
            string paramName,
            IviComParameter[] parameters,
            IviComType valueType,
            bool valueIsArray,
            IviComInstrumentCommandOrResponseNumericParamTag defaultIntegerTag,
            IviComInstrumentCommandOrResponseNumericParamTag defaultFloatTag,
            IviComInstrumentCommandOrResponseStringParamTag defaultStringTag,
            out IviComType type,
            out bool isArray,
            out IviComInstrumentCommandOrResponseParamTag tag,
            out string message)
        {
            // The out values are cleared first so every early return leaves them defined; on
            // failure, tag stays null.
            type = null;
            isArray = false;
            tag = null;
            message = string.Empty;

            //********************************************************************
            // The parameter name is always case-sensitive.
            //********************************************************************
            if (paramName == TagNames.Value)
            {
                //********************************************************************
                // If the parameter name is Value, it refers to the return value.
                // If the return type is void we can't have a value formatting tag,
                // so this is an error.
                //********************************************************************
                if (ReferenceEquals(valueType, IviComPrimitiveType.Void))
                {
                    // A Value tag with a void return type has nothing to format, so it is rejected
                    // before the type is read.
                    message = string.Format(CultureInfo.CurrentCulture, Resources.ParseErrorCommandParamTagNotVoidReturn);
                    return false;
                }

                // For the Value tag, the return value's type and array flag stand in for a
                // parameter's.
                type = valueType;
                isArray = valueIsArray;
            }
            else
            {
                // Only the first parameter with a matching name is used; names are compared
                // case-sensitively, so "value" does not match the Value tag.
                bool foundMatch = false;

                //********************************************************************
                // Find the IviComParameter object to which the current match applies.
                //********************************************************************
                foreach (IviComParameter param in parameters)
                {
                    if (param.Name == paramName)
                    {
                        // The direction check runs only on the matched parameter, so derived
                        // classes can reject input parameters in responses or output parameters in
                        // commands.
                        if (!this.ValidateParamDirection(param, out message))
                        {
                            return false;
                        }

                        type = param.Type;
                        isArray = param.IsArray;
                        foundMatch = true;
                        break;
                    }
                }

                // The type is needed to choose between string and numeric tags and to check type
                // codes later, so an unknown name is an error rather than an untyped tag.
                if (!foundMatch)
                {
                    //********************************************************************
                    // If the parameter does not exist, then it's an error, because we need
                    // its type to know how to cast it in the derived class.
                    //********************************************************************
                    message = string.Format(CultureInfo.CurrentCulture, Resources.ParseErrorUnknownParamNameOnly, paramName);
                    return false;
                }
            }

            //********************************************************************
            // Create the tag corresponding to the type of the parameter.
            //********************************************************************
            if (type is IviComEnum)
            {
                //********************************************************************
                // It's an enum, and these are always treated as string tags.
                //********************************************************************
                tag = this.CreateStringParamTag(defaultStringTag, isArray);

                // Enum tags are string tags, so numeric type codes applied to them fail later in
                // ParseParamFormat.
                return true;
            }

            // Types are matched by name here, while ParseNumericParamAsciiFormatTypeCode compares
            // against the IviComPrimitiveType instances; both sets need to stay in step.
            switch (type.Name)
            {
                //********************************************************************
                // Integer types create integer tags. If these are applied to arrays,
                // the tag is converted to a default ascii list with list-separator
                // comma (,). If a tag is parsed, this will be overridden.
                //********************************************************************
                case TagNames.TypeByte:
                case TagNames.TypeInt16:
                case TagNames.TypeInt32:
                case TagNames.TypeInt64:
                    // The derived class makes a new tag from the default, so later changes to
                    // ArrayType and ListSeparator act on that tag and do not reach the shared
                    // default.
                    tag = this.CreateNumericParamTag(defaultIntegerTag);

                    if (isArray)
                    {
                        // This cast assumes CreateNumericParamTag returns a numeric tag; any other
                        // type would give null here and throw on the next line.
                        IviComInstrumentCommandOrResponseNumericParamTag nptag = tag as IviComInstrumentCommandOrResponseNumericParamTag;

                        // Arrays without an explicit format default to an ASCII list separated by
                        // commas, for example "1,2,3". A parsed format later overrides this.
                        nptag.ArrayType = IviComInstrumentCommandNumericArrayType.AsciiList;
                        nptag.ListSeparator = ',';
                    }

                    return true;
                //********************************************************************
                // Floating-point types create floating-point tags. If these are applied to arrays,
                // the tag is converted to a default ascii list with list-separator
                // comma (,). If a tag is parsed, this will be overridden.
                //********************************************************************
                case TagNames.TypeSingle:
                case TagNames.TypeDouble:
                    tag = this.CreateNumericParamTag(defaultFloatTag);

                    if (isArray)
                    {
                        // This has the same assumption as the integer case; the created tag must
                        // be numeric.
                        IviComInstrumentCommandOrResponseNumericParamTag nptag = tag as IviComInstrumentCommandOrResponseNumericParamTag;

                        nptag.ArrayType = IviComInstrumentCommandNumericArrayType.AsciiList;
                        nptag.ListSeparator = ',';
                    }

                    return true;
                //********************************************************************
                // Boolean and string types create string tags, and observe the
                // isArray property in case of arrays.
                //********************************************************************
                case TagNames.TypeBoolean:
                case TagNames.TypeString:
                    // Booleans are formatted as strings, so they share the string tag path and
                    // take the string array flag.
                    tag = this.CreateStringParamTag(defaultStringTag, isArray);
                    return true;
                default:
                    // An unrecognised type name returns false with an empty message and a null
                    // tag, so callers get no error text for this case.
                    return false;
            }
        }

        /// <summary>
        /// Parses the format for an <see cref="IviComInstrumentCommandOrResponseParamTag"/>.
        /// </summary>
        /// <param name="match">
        /// The <see cref="Regex"/> <see cref="Match"/> for the
        /// <see cref="IviComInstrumentCommandOrResponseParamTag"/> being parsed.
        /// </param>
        /// <param name="paramName">
        /// The name of the parameter.
        /// </param>
        /// <param name="tag">
        /// The tag with <see cref="IviComInstrumentCommandOrResponseParamTag.Match"/>
        /// and <see cref="IviComInstrumentCommandOrResponseParamTag.ParamName"/>
        /// already set.
        /// </param>
        /// <param name="type">
        /// The <see cref="IviComType"/> of the parameter or <see langword="null"/>
        /// if parameter info is not available.
        /// </param>
        /// <param name="isArray">
        /// <see langword="true"/> if the parameter is an array type; 
        /// <see langword="false"/> otherwise.
        /// </param>
        /// <param name="validate">
        /// When <see langword="true"/>,
        /// return values of <see langword="false"/> indicate errors; when
        /// <see langword="false"/> the format is only stored in the tag.
        /// </param>
        /// <param name="message">
        /// If the tag could not be parsed, an error message; otherwise, the empty string.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the format was parsed successfully, <c>false</c>
        /// if there was an error while parsing the format.
        /// </returns>
        protected virtual bool ParseParamFormat(
            Match match,
            string paramName,
            IviComInstrumentCommandOrResponseParamTag tag,
            IviComType type,
            bool isArray,
            bool validate,
            out string message)
        {
            // The message stays empty when the format is empty, when it is not validated, or when
            // it succeeds.
            message = string.Empty;
            bool success = true;

            //********************************************************************
            // Strip away the ':' and whitespace from the format.
            //********************************************************************
            tag.Format = match.Groups[TagParser.ParamFormat].Value.Trim().TrimStart(':').Trim();

            // Without parameter info, the format is stored on the tag but not checked, and the
            // result is always true.
            if (tag.Format.Length > 0 && validate)
            {
                // The format's suffix decides string or numeric handling; any other ending is
                // treated as a numeric format.
                if (
                    tag.Format.EndsWith(InstrumentCommandStringFormat.Ascii, StringComparison.Ordinal) ||
                    tag.Format.EndsWith(InstrumentCommandStringFormat.AsciiList, StringComparison.Ordinal) ||
                    tag.Format.EndsWith(InstrumentCommandStringFormat.AsciiQuoted, StringComparison.Ordinal) ||
                    tag.Format.EndsWith(InstrumentCommandStringFormat.RawBinary, StringComparison.Ordinal))
                {
                    IviComInstrumentCommandOrResponseStringParamTag spTag = tag as IviComInstrumentCommandOrResponseStringParamTag;
                    // A string format on a numeric tag is an error rather than being converted,
                    // because the tag's kind was fixed by the parameter type.
                    if (spTag is null)
                    {
                        success = false;
                        message = string.Format(CultureInfo.CurrentCulture, Resources.ParseErrorParamTagNotAppliedToString, tag.Format, paramName);
                    }
                    else
                    {
                        success = this.ParseStringParamFormat(spTag, isArray, out message);
                    }
                }
                else
                {
                    IviComInstrumentCommandOrResponseNumericParamTag npTag = tag as IviComInstrumentCommandOrResponseNumericParamTag;
                    if (npTag is null)
                    {
                        success = false;
                        // This branch reuses the "not applied to string" message text, even though
                        // it covers a numeric format on a non-numeric tag.
                        message = string.Format(CultureInfo.CurrentCulture, Resources.ParseErrorParamTagNotAppliedToString, tag.Format, paramName);
                    }
                    else
                    {
                        // Type is non-null here, because validate is true only when
                        // ValidateParamTag has set it.
                        success = this.ParseNumericParamFormat(npTag, type, isArray, out message);
                    }
                }
            }
            
            return success;
        }

        /// <summary>
        /// Parses an ASCII format for an <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/>.
        /// </summary>
        /// <param name="match">
        /// The <see cref="Regex"/> <see cref="Match"/> for the
        /// <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/> being parsed.
        /// </param>
        /// <param name="tag">
        /// The tag with <see cref="IviComInstrumentCommandOrResponseParamTag.Match"/>,
        /// <see cref="IviComInstrumentCommandOrResponseParamTag.ParamName"/>,
        /// and <see cref="IviComInstrumentCommandOrResponseParamTag.Format"/>
        /// already created.
        /// </param>
        /// <param name="type">
        /// The <see cref="IviComType"/> of the parameter.
        /// </param>
        /// <param name="isArray">
        /// <see langword="true"/> if the parameter is an array type; 
        /// <see langword="false"/> otherwise.
        /// </param>
        /// <param name="message">
        /// If the tag could not be parsed, an error message; otherwise, the empty string.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the format was parsed successfully, <c>false</c>
        /// if there was an error while parsing the format.
        /// </returns>
        protected virtual bool ParseNumericParamAsciiFormat(
            Match match,
            IviComInstrumentCommandOrResponseNumericParamTag tag,
            IviComType type,
            bool isArray,
            out string message)
        {
            message = string.Empty;
            bool success = true;

            //********************************************************************
            // Set the type code and the numeric format.
            //********************************************************************
            success = this.ParseNumericParamAsciiFormatTypeCode(match, tag, type, out message);

            //********************************************************************
            // Set the IEEE 488.2 numeric format.
            //********************************************************************
            if (success && match.Groups[NumericFormatParser.IEEE].Success)
            {
                // The IEEE step always returns true, so success only changes here through the type
                // code.
                success = this.ParseNumericParamAsciiFormatIeeeField(match, tag);
            }

            //********************************************************************
            // Parse the delimiter.
            //********************************************************************
            if (success)
            {
                // The delimiter group governs list handling both ways: a delimiter on a scalar is
                // rejected in the delimiter parser, and an array without one is rejected below.
                if (match.Groups[NumericArrayFormatParser.AsciiListDelimiter].Success)
                {
                    success = this.ParseNumericParamAsciiFormatDelimiterField(match, tag, isArray, out message);
                }
                else
                {
                    // An array needs an explicit list separator once an ASCII format is given; the
                    // comma default from ValidateParamTag does not apply here.
                    if (isArray)
                    {
                        success = false;
                        message = string.Format(CultureInfo.CurrentCulture, Resources.ParseErrorMissingListSeparator, match.Value);
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Parses the numeric ASCII <see cref="IviComInstrumentCommandNumericFormat"/>
        /// from an <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/>.
        /// </summary>
        /// <param name="match">
        /// The <see cref="Regex"/> <see cref="Match"/> for the
        /// <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/> being parsed.
        /// </param>
        /// <param name="tag">
        /// The tag with <see cref="IviComInstrumentCommandOrResponseParamTag.Match"/>,
        /// <see cref="IviComInstrumentCommandOrResponseParamTag.ParamName"/>,
        /// and <see cref="IviComInstrumentCommandOrResponseParamTag.Format"/>
        /// already created.
        /// </param>
        /// <param name="type">
        /// The <see cref="IviComType"/> of the parameter.
        /// </param>
        /// <param name="message">
        /// If the tag could not be parsed, an error message; otherwise, the empty string.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the format was parsed successfully, <c>false</c>
        /// if there was an error while parsing the format.
        /// </returns>
        protected virtual bool ParseNumericParamAsciiFormatTypeCode(
            Match match,
            IviComInstrumentCommandOrResponseNumericParamTag tag,
            IviComType type,
            out string message)
        {
            message = string.Empty;

            // Only the first non-space character of the type code group is used; an empty group
            // would throw IndexOutOfRangeException.
            tag.TypeCode = match.Groups[NumericFormatParser.TypeCode].Value.Trim()[0];

            switch (tag.TypeCode)
            {
                case 'X':
                case 'd':
                case 'i':
                case 'o':
                case 'u':
                case 'x':
                    // Integer codes are accepted only for Byte, Int16, Int32 and Int64, compared
                    // by instance identity against the primitive types.
                    if (!(ReferenceEquals(type, IviComPrimitiveType.Byte) ||
                          ReferenceEquals(type, IviComPrimitiveType.Int16) ||
                          ReferenceEquals(type, IviComPrimitiveType.Int32) ||
                          ReferenceEquals(type, IviComPrimitiveType.Int64)))
                    {
                        message = string.Format(CultureInfo.CurrentCulture, Resources.ParseErrorIntegerNumericFormatNotAppliedToInteger, tag.TypeCode, tag.Match.Value, TypeNames.Integers);
                        return false;
                    }

                    // Decimal is the default for d, i and u; o and x/X then override it.
                    tag.NumericFormat = IviComInstrumentCommandNumericFormat.Decimal;

                    if (tag.TypeCode == 'o')
                    {
                        tag.NumericFormat = IviComInstrumentCommandNumericFormat.Octal;
                    }
                    else if (tag.TypeCode == 'x' || tag.TypeCode == 'X')
                    {
                        tag.NumericFormat = IviComInstrumentCommandNumericFormat.Hex;
                    }

                    break;
                case 'E':
                case 'G':
                case 'e':
                case 'f':
                case 'g':
                    if (!(ReferenceEquals(type, IviComPrimitiveType.Single) ||
                          ReferenceEquals(type, IviComPrimitiveType.Double)))
                    {
                        // This reuses the integer error resource, and passes the floating-point
                        // type names to fill it.
                        message = string.Format(CultureInfo.CurrentCulture, Resources.ParseErrorIntegerNumericFormatNotAppliedToInteger, tag.TypeCode, tag.Match.Value, TypeNames.FloatingPoints);
                        return false;
                    }

                    tag.NumericFormat = IviComInstrumentCommandNumericFormat.Decimal;
                    break;
                default:
                    // Any code outside the integer and floating-point sets is rejected, including
                    // codes such as 'b', 'B' and 'y' that the block parsers assign directly.
                    message = string.Format(CultureInfo.CurrentCulture, Resources.ParseErrorUnknownTypeCode, tag.Match.Value);
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the IEEE 488.2 portion of the ASCII <see cref="IviComInstrumentCommandNumericFormat"/>
        /// from an <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/>.
        /// </summary>
        /// <param name="match">
        /// The <see cref="Regex"/> <see cref="Match"/> for the
        /// <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/> being parsed.
        /// </param>
        /// <param name="tag">
        /// The tag with <see cref="IviComInstrumentCommandOrResponseParamTag.Match"/>,
        /// <see cref="IviComInstrumentCommandOrResponseParamTag.ParamName"/>,
        /// and <see cref="IviComInstrumentCommandOrResponseParamTag.Format"/>
        /// already created.
        /// </param>
        /// <returns>
        /// Always <see langword="true"/>.
        /// </returns>
        protected virtual bool ParseNumericParamAsciiFormatIeeeField(
            Match match,
            IviComInstrumentCommandOrResponseNumericParamTag tag)
        {
            bool success = true;

            // Index 1 is the character after the first one in the IEEE group, so the group must be
            // at least two characters long. Any other character leaves NumericFormat as the type
            // code set it.
            switch (match.Groups[NumericFormatParser.IEEE].Value[1])
            {
                case '1':
                    tag.NumericFormat = IviComInstrumentCommandNumericFormat.Ieee488NR1;
                    break;
                case '2':
                    tag.NumericFormat = IviComInstrumentCommandNumericFormat.Ieee488NR2;
                    break;
                case '3':
                    tag.NumericFormat = IviComInstrumentCommandNumericFormat.Ieee488NR3;
                    break;
                case 'H':
                    tag.NumericFormat = IviComInstrumentCommandNumericFormat.Ieee488Hex;
                    break;
                case 'Q':
                    tag.NumericFormat = IviComInstrumentCommandNumericFormat.Ieee488Octal;
                    break;
                case 'B':
                    tag.NumericFormat = IviComInstrumentCommandNumericFormat.Ieee488Binary;
                    break;
            }

            return success;
        }

        /// <summary>
        /// Parses the delimiter formatting from an ASCII <see cref="IviComInstrumentCommandNumericFormat"/>
        /// from an <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/>.
        /// </summary>
        /// <param name="match">
        /// The <see cref="Regex"/> <see cref="Match"/> for the
        /// <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/> being parsed.
        /// </param>
        /// <param name="tag">
        /// A tag with <see cref="IviComInstrumentCommandOrResponseParamTag.Match"/>,
        /// <see cref="IviComInstrumentCommandOrResponseParamTag.ParamName"/>,
        /// and <see cref="IviComInstrumentCommandOrResponseParamTag.Format"/>
        /// already created.
        /// </param>
        /// <param name="isArray">
        /// <see langword="true"/> if the parameter is an array type; 
        /// <see langword="false"/> otherwise.
        /// </param>
        /// <param name="message">
        /// If the tag could not be parsed, an error message; otherwise, the empty string.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the format was parsed successfully, <c>false</c>
        /// if there was an error while parsing the format.
        /// </returns>
        protected virtual bool ParseNumericParamAsciiFormatDelimiterField(
            Match match,
            IviComInstrumentCommandOrResponseNumericParamTag tag,
            bool isArray,
            out string message)
        {
            message = string.Empty;

            bool success = true;
            // The delimiter is the first character inside the parentheses after trimming, so "( ;
            // )" gives ';'. Empty parentheses would throw.
            char delimiter = match.Groups[NumericArrayFormatParser.AsciiListDelimiter].Value.Trim().TrimStart('(').TrimEnd(')').Trim()[0];

            // A list separator only makes sense for arrays, so a scalar with one is rejected
            // before any tag field changes.
            if (!isArray)
            {
                message = string.Format(CultureInfo.CurrentCulture, Resources.ParseErrorAsciiListSeparatorNotApplicableToScalar, delimiter.ToString(), tag.Match.Value);
                return false;
            }

            // -1 marks an unknown size and matches the default ArraySize for string tags.
            int size = -1;

            if (match.Groups[NumericArrayFormatParser.Size].Success)
            {
                // int.Parse throws rather than returning false if the size text is not a valid
                // integer or overflows Int32.
                size = int.Parse(match.Groups[NumericArrayFormatParser.Size].Value, CultureInfo.InvariantCulture);
            }

            //********************************************************************
            // Set the instrument data transfer type.
            //********************************************************************
            tag.ArrayType = IviComInstrumentCommandNumericArrayType.AsciiList;

            //********************************************************************
            // Set the delimiter character.
            //********************************************************************
            tag.ListSeparator = delimiter;

            //********************************************************************
            // Set the known size of the array.
            //********************************************************************
            tag.ArraySize = size;

            return success;
        }

        /// <summary>
        /// Parses the raw binary format from an <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/>.
        /// </summary>
        /// <param name="match">
        /// The <see cref="Regex"/> <see cref="Match"/> for the
        /// <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/> being parsed.
        /// </param>
        /// <param name="tag">
        /// A tag with <see cref="IviComInstrumentCommandOrResponseParamTag.Match"/>,
        /// <see cref="IviComInstrumentCommandOrResponseParamTag.ParamName"/>,
        /// and <see cref="IviComInstrumentCommandOrResponseParamTag.Format"/>
        /// already created.
        /// </param>
        /// <param name="type">
        /// The <see cref="IviComType"/> of the parameter.
        /// </param>
        /// <param name="isArray">
        /// <see langword="true"/> if the parameter is an array type; 
        /// <see langword="false"/> otherwise.
        /// </param>
        /// <param name="message">
        /// If the tag could not be parsed, an error message; otherwise, the empty string.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the format was parsed successfully, <c>false</c>
        /// if there was an error while parsing the format.
        /// </returns>
        protected virtual bool ParseNumericParamRawBinaryFormat(
            Match match,
            IviComInstrumentCommandOrResponseNumericParamTag tag,
            IviComType type,
            bool isArray,
            out string message)
        {
            message = string.Empty;

            // Raw binary, definite block and indefinite block formats all apply only to arrays;
            // each is rejected for scalars before the tag changes.
            if (!isArray)
            {
                message = string.Format(CultureInfo.CurrentCulture, Resources.ParseErrorRawBinaryNotAppliedToArray, tag.Match.Value);
                return false;
            }

            int size = -1;

            if (match.Groups[NumericArrayFormatParser.Size].Success)
            {
                size = int.Parse(match.Groups[NumericArrayFormatParser.Size].Value, CultureInfo.InvariantCulture);
            }

            // The type code is set directly and not validated; 'y' marks raw binary for whatever
            // consumes the tag.
            tag.TypeCode = 'y';

            //********************************************************************
            // Set the data transfer type.
            //********************************************************************
            tag.ArrayType = IviComInstrumentCommandNumericArrayType.RawBinary;

            //********************************************************************
            // Set the known size of the array, if any at all.
            //********************************************************************
            tag.ArraySize = size;

            //********************************************************************
            // Determine the byte order to use.
            //********************************************************************
            if (match.Groups[NumericArrayFormatParser.ByteOrder].Success)
            {
                // Only "<" selects little-endian; any other byte-order text selects big-endian.
                // With no group, ByteOrder keeps its prior value.
                tag.ByteOrder = (match.Groups[NumericArrayFormatParser.ByteOrder].Value.Trim() == "<")
                ? IviComInstrumentCommandNumericParamByteOrder.LittleEndian
                : IviComInstrumentCommandNumericParamByteOrder.BigEndian;
            }

            return true;
        }

        /// <summary>
        /// Parses the definite block format from an <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/>.
        /// </summary>
        /// <param name="match">
        /// The <see cref="Regex"/> <see cref="Match"/> for the
        /// <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/> being parsed.
        /// </param>
        /// <param name="tag">
        /// A tag with <see cref="IviComInstrumentCommandOrResponseParamTag.Match"/>,
        /// <see cref="IviComInstrumentCommandOrResponseParamTag.ParamName"/>,
        /// and <see cref="IviComInstrumentCommandOrResponseParamTag.Format"/>
        /// already created.
        /// </param>
        /// <param name="type">
        /// The <see cref="IviComType"/> of the parameter.
        /// </param>
        /// <param name="isArray">
        /// <see langword="true"/> if the parameter is an array type; 
        /// <see langword="false"/> otherwise.
        /// </param>
        /// <param name="message">
        /// If the tag could not be parsed, an error message; otherwise, the empty string.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the format was parsed successfully, <c>false</c>
        /// if there was an error while parsing the format.
        /// </returns>
        protected virtual bool ParseNumericParamDefiniteBlockFormat(
            Match match,
            IviComInstrumentCommandOrResponseNumericParamTag tag,
            IviComType type,
            bool isArray,
            out string message)
        {
            message = string.Empty;

            if (!isArray)
            {
                message = string.Format(CultureInfo.CurrentCulture, Resources.ParseErrorDefiniteIndefiniteBlockNotAppliedToArray, tag.Match.Value);
                return false;
            }

            int size = -1;

            if (match.Groups[NumericArrayFormatParser.Size].Success)
            {
                size = int.Parse(match.Groups[NumericArrayFormatParser.Size].Value, CultureInfo.InvariantCulture);
            }

            // 'b' marks a definite block and 'B' below marks an indefinite block; these codes are
            // how the two block kinds are told apart later.
            tag.TypeCode = 'b';

            //********************************************************************
            // Set the data transfer type.
            //********************************************************************
            tag.ArrayType = IviComInstrumentCommandNumericArrayType.DefiniteBlock;

            //********************************************************************
            // Set the known size of the array, if any at all.
            //********************************************************************
            tag.ArraySize = size;

            return true;
        }

        /// <summary>
        /// Parses the indefinite block format from an <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/>.
        /// </summary>
        /// <param name="match">
        /// The <see cref="Regex"/> <see cref="Match"/> for the
        /// <see cref="IviComInstrumentCommandOrResponseNumericParamTag"/> being parsed.
        /// </param>
        /// <param name="tag">
        /// A tag with <see cref="IviComInstrumentCommandOrResponseParamTag.Match"/>,
        /// <see cref="IviComInstrumentCommandOrResponseParamTag.ParamName"/>,
        /// and <see cref="IviComInstrumentCommandOrResponseParamTag.Format"/>
        /// already created.
        /// </param>
        /// <param name="type">
        /// The <see cref="IviComType"/> of the parameter.
        /// </param>
        /// <param name="isArray">
        /// <see langword="true"/> if the parameter is an array type; 
        /// <see langword="false"/> otherwise.
        /// </param>
        /// <param name="message">
        /// If the tag could not be parsed, an error message; otherwise, the empty string.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the format was parsed successfully, <c>false</c>
        /// if there was an error while parsing the format.
        /// </returns>
        protected virtual bool ParseNumericParamIndefiniteBlockFormat(
            Match match,
            IviComInstrumentCommandOrResponseNumericParamTag tag,
            IviComType type,
            bool isArray,
            out string message)
        {
            message = string.Empty;

            if (!isArray)
            {
                message = string.Format(CultureInfo.CurrentCulture, Resources.ParseErrorDefiniteIndefiniteBlockNotAppliedToArray, tag.Match.Value);
                return false;
            }

            int size = -1;

            if (match.Groups[NumericArrayFormatParser.Size].Success)
            {
                size = int.Parse(match.Groups[NumericArrayFormatParser.Size].Value, CultureInfo.InvariantCulture);
            }

            tag.TypeCode = 'B';
            tag.ArrayType = IviComInstrumentCommandNumericArrayType.IndefiniteBlock;
            tag.ArraySize = size;

            return true;
        }

        #endregion Protected Methods
    }
}
