using System.Globalization;
using System.Text.RegularExpressions;
using System;
using System.Diagnostics.CodeAnalysis;

namespace ZennoVex.IviDriver.ObjectModel
{
    /// <summary>
    /// This class is used to parse responses from IVI instruments.
    /// </summary>
    public class InstrumentResponseParser : InstrumentCommandOrResponseParser
    {
        #region Fields (1)

        /// <summary>
        /// One shared instance serves all the static entry points. Its per-call state comes only
        /// through arguments and the out message.
        /// </summary>
        private static InstrumentResponseParser parser = new InstrumentResponseParser();

        #endregion Fields 

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentResponseParser"/> class.
        /// </summary>
        public InstrumentResponseParser()
        {
        }

        #endregion Constructors 

        #region Methods (9)

        // Public Static Methods (2) 

        /// <summary>
        /// Parses the specified response using the specified defaults for integer and floating point responses.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="defaultIntegerTag">The default integer tag.</param>
        /// <param name="defaultFloatTag">The default float tag.</param>
        /// <returns>An <see cref="InstrumentResponseSpecifier"/> object that describes the response format.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when:
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// <i>response</i> is <see langword="null"/>.
        /// </description>
        /// </item>
        /// </list>
        /// </exception>
        [SuppressMessage("Microsoft.Naming", "CA1718:AvoidLanguageSpecificTypeNamesInParameters")]
        [SuppressMessage("Microsoft.Naming", "CA1720:AvoidTypeNamesInParameters")]
        public static InstrumentResponseSpecifier ParseResponse(string response, InstrumentResponseNumericParamTag defaultIntegerTag, InstrumentResponseNumericParamTag defaultFloatTag)
        {
            if (response == null) {
                throw new ArgumentNullException("response");
            }

            string message;
            // Passing null parameters and a null value type means the response is only parsed,
            // with no checks against a function signature.
            return parser.ParseResponse(response, null, null, false, defaultIntegerTag, defaultFloatTag, out message);
        }

        /// <summary>
        /// Validates the specified response against the specified function parameters using the specified defaults for integer and floating point responses.
        /// </summary>
        /// <param name="response">The response to validate.</param>
        /// <param name="parameters">The parameters of the function which returned the response value.</param>
        /// <param name="valueType">The type of the value parameter of the function which returns the response.</param>
        /// <param name="valueIsArray">A value indicating whether the value parameter of the function which returns the response is an array.</param>
        /// <param name="defaultIntegerTag">The default integer tag.</param>
        /// <param name="defaultFloatTag">The default float tag.</param>
        /// <returns>An <see cref="InstrumentResponseSpecifier"/> object that describes the response format.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when:
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// <i>response</i> is <see langword="null"/>.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// <i>parameters</i> is <see langword="null"/>.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// <i>valueType</i> is <see langword="null"/>.
        /// </description>
        /// </item>
        /// </list>
        /// </exception>
        [SuppressMessage("Microsoft.Naming", "CA1720:AvoidTypeNamesInParameters")]
        [SuppressMessage("Microsoft.Naming", "CA1718:AvoidLanguageSpecificTypeNamesInParameters")]
        public static InstrumentResponseSpecifier ParseAndValidateResponse(string response, IviCom.IviComParameter[] parameters, IviCom.IviComType valueType, bool valueIsArray, InstrumentResponseNumericParamTag defaultIntegerTag, InstrumentResponseNumericParamTag defaultFloatTag)
        {
            string message;
            return ParseAndValidateResponse(response, parameters, valueType, valueIsArray, defaultIntegerTag, defaultFloatTag, out message);
        }

        /// <summary>
        /// Parses the specified response using the specified defaults for integer and floating point responses.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="defaultIntegerTag">The default integer tag.</param>
        /// <param name="defaultFloatTag">The default float tag.</param>
        /// <param name="message">The message.</param>
        /// <returns>An <see cref="InstrumentResponseSpecifier"/> object that describes the response format.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when:
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// <i>response</i> is <see langword="null"/>.
        /// </description>
        /// </item>
        /// </list>
        /// </exception>
        [SuppressMessage("Microsoft.Naming", "CA1720:AvoidTypeNamesInParameters")]
        [SuppressMessage("Microsoft.Naming", "CA1718:AvoidLanguageSpecificTypeNamesInParameters")]
        public static InstrumentResponseSpecifier ParseAndValidateResponse(string response, IviCom.IviComParameter[] parameters, IviCom.IviComType valueType, bool valueIsArray, InstrumentResponseNumericParamTag defaultIntegerTag, InstrumentResponseNumericParamTag defaultFloatTag, out string message)
        {
            // These checks are needed because the shared parser is also called with null
            // parameters for parse-only use, so nulls here would otherwise slip through without an
            // error.
            if (response == null) {
                throw new ArgumentNullException("response");
            }
            if (parameters == null) {
                throw new ArgumentNullException("parameters");
            }
            if (valueType == null) {
                throw new ArgumentNullException("valueType");
            }

            return parser.ParseResponse(response, parameters, valueType, valueIsArray, defaultIntegerTag, defaultFloatTag, out message);
        }

        // Private Methods (7) 

        private InstrumentResponseSpecifier ParseResponse(string response, IviCom.IviComParameter[] parameters, IviCom.IviComType valueType, bool valueIsArray, InstrumentResponseNumericParamTag defaultIntegerTag, InstrumentResponseNumericParamTag defaultFloatTag, out string message)
        {
            // The message stays empty on success; a failure fills it in and returns null rather
            // than throwing.
            message = string.Empty;

            // Each match is one tag inside angle brackets, and a doubled "<<" stands for a literal
            // bracket that does not open a tag. The alternatives list the value specifiers that
            // are accepted.
            Regex responseRegex = new Regex("<([^<]|<<)*" + // begin the tag
                @"(?<Value>@[^@]([iqQbBunNcCvV]?[0-9]*)*)" + // the value specifier
                "(::s|::ln|::b|::n|::c" + // matches one of the single-letter value specifiers
                "|::f[0-9]*if[0-9]*" + // matches an single-float value specifier
                "|::iNR1|::iNR2|::iNR3|::iH|::iO|::iB[0-9]*" + // the first group: binary, decimal, hex, or octal format specifier
                @"([ckC]0[vV][ckC]0|[cC]\d+[vV][cC]\d+)?(Big|Lil)(B|W|D)?B0|" + // the second group: binary specifier
                "|::bb[0-9]*" + // matches a definite block value specifier
                @"|::[^0-9L]([0-9]*[.0-9]*)?([eEfFgG][-+]?[0-9]*)?" + // match the first group: printf encoding (not NR1, NR2, or NR3) followed by optional width, optional precision, and followed by optional exponent
                "([ckC]0[vV][ckC]0|[cC]\\d+[vV][cC]\\d+)*(Big|Lil)(B|W|D)?B0" + // match the second group: binary specifier
                ")>", RegexOptions.IgnorePatternWhitespace);

            InstrumentResponseSpecifier specifier = new InstrumentResponseSpecifier();

            // Matches whose Value group did not capture are skipped, and the first parameter tag
            // that fails stops the parse with a null result.
            foreach (Match m in responseRegex.Matches(response)) {
                if (m.Groups["Value"].Success) {
                    if (!ParseParamTag(m, specifier, parameters, valueType, valueIsArray, defaultIntegerTag, defaultFloatTag, out message)) {
                        return null;
                    }
                }
            }

            return specifier;
        }

        /// <summary>
        /// Creates a string parameter tag using the specified class-specific defaults.
        /// </summary>
        /// <returns>An <see cref="InstrumentCommandOrResponseParamTag"/> object that describes the parameter.</returns>
        protected override InstrumentCommandOrResponseParamTag CreateStringParamTag()
        {
            // Response strings begin with no list separator, no quotes and no width, so parsing
            // the format string is the only way to set these.
            return new InstrumentResponseStringParamTag
                       {
                           ListSeparator = (char)0,
                           Quoted = false,
                           StripQuotes = false,
                           Width = 0
                       };
        }

        /// <summary>
        /// Creates a numeric parameter tag using the specified class-specific defaults.
        /// </summary>
        /// <param name="defaultTag">The default parameter specifier to use.</param>
        /// <returns>An <see cref="InstrumentCommandOrResponseParamTag"/> object that describes the parameter.</returns>
        protected override InstrumentCommandOrResponseNumericParamTag CreateNumericParamTag(InstrumentCommandOrResponseNumericParamTag defaultTag)
        {
            // The cast throws if the default tag is some other numeric tag type, so callers must
            // pass response numeric tags.
            return new InstrumentResponseNumericParamTag((InstrumentResponseNumericParamTag)defaultTag);
        }

        /// <summary>
        /// Validates the specified parameter direction.
        /// </summary>
        /// <param name="param">The function parameter.</param>
        /// <param name="message">The message.</param>
        /// <returns>
        /// <see langword="true"/> if the specified parameter can be used to return a response value; <see langword="false"/> otherwise.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when:
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// <i>param</i> is <see langword="null"/>.
        /// </description>
        /// </item>
        /// </list>
        /// </exception>
        protected override bool ValidateParamDirection(IviCom.IviComParameter param, out string message)
        {
            if (param == null) {
                throw new ArgumentNullException("param");
            }

            message = string.Empty;
            // A response has to be written back through an output parameter, so an input-only
            // parameter is rejected with a message.
            if (param.Direction == IviCom.IviComParameterDirection.In) {
                message = string.Format(CultureInfo.CurrentCulture, Resources.ResponseParameterCannotBeInput, param.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the properties of a string parameter tag.
        /// </summary>
        /// <param name="tagBase">The parameter tag to fill.</param>
        /// <param name="isArray">A value indicating whether the parameter is an array.</param>
        /// <param name="message">The message.</param>
        /// <returns><see langword="true"/> if the parameter can be created; <see langword="false"/> otherwise.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration")]
        protected override bool ParseStringParamFormat(InstrumentCommandOrResponseStringParamTag tagBase, bool isArray, out string message)
        {
            InstrumentResponseStringParamTag tag = (InstrumentResponseStringParamTag)tagBase;

            message = string.Empty;
            // Every group is optional, so this pattern can match an empty format; the failure
            // branch below is a guard rather than a normal path.
            Match m = Regex.Match(tag.Format, "(?<Width>[0-9]+)?" +            // match the width of the string buffer
                "(?<Array>" + // begin the array specifier group; this matches an array of string
                @"(?<Separator>U+|n+|N+|c+|C+) # the list separator specifier
                  (?<Size>[0-9]+)? # the list size specifier
                )? # end the array specifier 
                " +
                "(?<Quoted>Q+|q+)?" + // match the optional Quoted indicator
                "(?<CharSet>.*)?", RegexOptions.IgnorePatternWhitespace); // match the optional character set for the conversion database

            if (!m.Success) {
                message = string.Format(CultureInfo.CurrentCulture, Resources.InvalidFormatString, tag.Match.Value);
                return false;
            }

            if (m.Groups["Width"].Success) {
                uint width;
                // A width too large for uint fails to parse here, and the cast on the next step
                // turns values above int.MaxValue into negative ones.
                if (!uint.TryParse(m.Groups["Width"].Value, out width)) {
                    message = string.Format(CultureInfo.CurrentCulture, Resources.InvalidWidth, tag.Match.Value);
                    return false;
                }
                tag.Width = (int)width;
            }

            if (m.Groups["Separator"].Success) {
                // The first separator character is kept even when the letter is repeated; the
                // parentheses are stripped so that "(n)" and "n" mean the same thing.
                char separator = m.Groups["Separator"].Value.Trim().TrimStart(new[] { '(' }).TrimEnd(new[] { ')' }).Trim()[0];
                if (!isArray) {
                    message = string.Format(CultureInfo.CurrentCulture, Resources.ArrayRequiredForListCommand, separator.ToString(), tag.Match.Value);
                    return false;
                }

                // A size of -1 means the list length is not fixed when no count follows the
                // separator.
                int size = -1;
                if (m.Groups["Size"].Success) {
                    size = int.Parse(m.Groups["Size"].Value, CultureInfo.InvariantCulture);
                }

                tag.ListSeparator = separator;
                tag.ArraySize = size;
            }

            if (m.Groups["Quoted"].Success) {
                tag.Quoted = true;
                // An uppercase Q means the quotes are removed before conversion, while a lowercase
                // q keeps them.
                tag.StripQuotes = m.Groups["Quoted"].Value.Trim()[0] == 'Q';
            }

            if (m.Groups["CharSet"].Success) {
                tag.CharSet = m.Groups["CharSet"].Value.Trim();
            }

            return true;
        }
        
        /// <summary>
        /// Parses the properties of a numeric parameter tag.
        /// </summary>
        /// <param name="tag">The parameter tag to fill.</param>
        /// <param name="type">An <see cref="IviCom.IviComType"/> object that describe the parameter type.</param>
        /// <param name="isArray">A value indicating whether the parameter is an array.</param>
        /// <param name="message">The message.</param>
        /// <returns><see langword="true"/> if the parameter can be created; <see langword="false"/> otherwise.</returns>
        protected override bool ParseNumericParamFormat(InstrumentCommandOrResponseNumericParamTag tag, IviCom.IviComType type, bool isArray, out string message)
        {
            if (tag == null) {
                throw new ArgumentNullException("tag");
            }

            message = string.Empty;
            // There are three forms: an ASCII numeric type, a raw binary array introduced by "_",
            // or a definite block "::bb". Which group captured decides how the format is handled
            // below.
            Match m = Regex.Match(tag.Format, "(" + // match the numeric format, which can be one of the following:
                    "(i(NR1|NR2|NR3|H|O|B(?<Width>[0-9]+)?)|(p(?<FormatString>[0-9]*[.0-9of]+[eEfFgG][+-]?[0-9]*)?)?(?<NumericType>[cdinstubBoOhxX]))" + // match a value like cdint or d2t
                    "(?<Array>(" + // begin the array specifier group; this matches an array of single or double
                    @"(?<ListSeparator>U+|n+|N+|c+|C+) # the list separator specifier
                      (?<Size>[0-9]+)? # the list size specifier
                    " +
                    "|_(?<RawBinary>[a-z0-9]{0,2})" + // match a string of binary digits: a4 or u2
                    @"(?<RawBinarySize>[0-9]+)? # the raw binary element count
                        (?<Little>Lil)? # the byte order specifier
                          ) # end of either the list array or raw binary array specifier
                    )? # end the array specifier 
                    " +
                "|::bb(?<BlockSize>[0-9]+)?)", RegexOptions.IgnorePatternWhitespace); // match a definite block value specifier

            if (!m.Success) {
                message = string.Format(CultureInfo.CurrentCulture, Resources.InvalidFormatString, tag.Match.Value);
                return false;
            }

            // The ASCII branch is tested first, and only that branch casts to the response tag
            // type.
            if (m.Groups["NumericType"].Success) {
                return ParseNumericParamAsciiFormat(m, (InstrumentResponseNumericParamTag)tag, type, isArray, out message);
            } else if (m.Groups["BlockSize"].Success) {
                return ParseNumericParamDefiniteBlockFormat(m, tag, type, isArray, out message);
            } else if (m.Groups["RawBinary"].Success) {
                return ParseNumericParamRawBinaryFormat(m, tag, type, isArray, out message);
            }

            // A match in which none of the three groups captured is accepted without changing the
            // tag.
            return true;
        }

        #endregion Methods 
    }
}
