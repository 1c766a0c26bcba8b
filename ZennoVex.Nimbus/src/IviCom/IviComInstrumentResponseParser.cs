using System;
using System.Globalization;
using System.Text.RegularExpressions;
using ZennoVex.Nimbus.Properties;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>Provides methods for parsing and validating instrument response formats.</summary>
    /// <threadsafety static="true" instance="false"/>
    public class IviComInstrumentResponseParser : IviComInstrumentCommandOrResponseParser
    {

        // The patterns of a response: parameter tags ("<name>" or "<name:format>") and the string
        // and numeric formats of a tag.
        private const string ParamMatchGroup = "param";
        private const string ResponseFormatParseRegex =
            @"(?<param> % (?<paramName>[A-Za-z_][A-Za-z0-9_]*) (?: : (?<paramFormat>[^%]*) )? % )";
        private const string ResponseStringParamTagFormatParseRegex =
            @"^ \s* (?<width>\d+)? \s* (?<listsep> \( \s* [^)\s] \s* \) | , )? \s* (?<listsize>\d+)? \s* (?<quote>[qQ])? \s* (?<charset> \[ [^\]]* \] )? \s* s \s* $";
        private const string ResponseNumericParamTagFormatParseRegex =
            @"^ \s* (?: (?<ascii> (?<ieee>N(?:R[123])|\#[HQB])? (?<width>\d+)? (?<precision>\.\d+)? (?<separator> \( \s* [^)\s] \s* \) | , )? (?<size>\d+)? (?<sizemod>ll|[hlL])? (?<typeCode>[dioxXeEfgG]) ) | (?<definite> (?<size>\d+)? \#b ) | (?<raw> (?<size>\d+)? (?<byteOrder>[<>])? \#r ) ) \s* $";

        #region Constructors

        /// <summary>Parses an instrument response format but does not validate it against
        ///     any other information.</summary>
        /// <param name="response">The instrument response to parse.</param>
        /// <param name="defaultIntegerTag">Default parameter tag for unsigned integer
        ///     parameters. Must not be <see langword="null"/>.</param>
        /// <param name="defaultFloatTag">Default parameter tag for floating point and
        ///     scaled integer parameters. Must not be <see langword="null"/>.</param>
        /// <param name="defaultStringTag">Default parameter tag for legal values and
        ///     strings.</param>
        /// <returns>An instrument response specifier object.</returns>
        /// <exception cref="ArgumentNullException">One of the parameters specified was
        ///     <see langword="null"/>.</exception>
        /// <exception cref="FormatException">There was an error in the format specified.
        /// </exception>
        public static IviComInstrumentResponseSpecifier ParseResponse(
                string response,
                IviComInstrumentResponseNumericParamTag defaultIntegerTag,
                IviComInstrumentResponseNumericParamTag defaultFloatTag,
                IviComInstrumentResponseStringParamTag defaultStringTag) {
            // Only the response is checked here; the tags go straight through, and a null
            // parameter list and value type mean nothing is checked against parameters or a return
            // type.
            if (response == null) throw new ArgumentNullException("response");

            string message;
            // The shared Default instance does the work, so this static entry point is no safer
            // across threads than one parser instance. The message it sets is thrown away, so a
            // failure shows only as a null result.
            return Default.ParseAndValidate(response, null, null, false,
                defaultIntegerTag, defaultFloatTag, defaultStringTag, out message);
        }


        /// <summary>Parses and validates an instrument response format.</summary>
        /// <param name="response">The instrument response to parse and validate.</param>
        /// <param name="parameters">Parameters. Must not be <see langword="null"/>.</param>
        /// <param name="valueType">Type of return value.</param>
        /// <param name="valueIsArray">Indicates whether the return value is an array.
        ///     </param>
        /// <param name="defaultIntegerTag">Default parameter tag for unsigned integer
        ///     parameters. Must not be <see langword="null"/>.</param>
        /// <param name="defaultFloatTag">Default parameter tag for floating point and
        ///     scaled integer parameters. Must not be <see langword="null"/>.</param>
        /// <param name="defaultStringTag">Default parameter tag for legal values and
        ///     strings.</param>
        /// <returns>An instrument response specifier object or <see langword="null"/> if
        ///     validation failed.</returns>
        /// <exception cref="ArgumentNullException">One of the the specified parameters was
        ///     <see langword="null"/>.</exception>
        /// <exception cref="FormatException">There was an error in the format specified.
        /// </exception>
        public static IviComInstrumentResponseSpecifier ParseAndValidateResponse(
                string response,
                IviComParameter[] parameters,
                IviComType valueType, bool valueIsArray, 
                IviComInstrumentResponseNumericParamTag defaultIntegerTag,
                IviComInstrumentResponseNumericParamTag defaultFloatTag,
                IviComInstrumentResponseStringParamTag defaultStringTag) {
            // The message is thrown away, so callers of this overload see a failure only as a null
            // result.
            string message;
            return ParseAndValidateResponse(response, parameters, valueType, valueIsArray, 
                defaultIntegerTag, defaultFloatTag, defaultStringTag, out message);
        }


        /// <summary>Parses and validates an instrument response format, reporting any validation
        ///     error using an output parameter rather than an exception.</summary>
        /// <param name="response">The instrument response to parse and validate.</param>
        /// <param name="parameters">Parameters. Must not be <see langword="null"/>.</param>
        /// <param name="valueType">Type of return value.</param>
        /// <param name="valueIsArray">Indicates whether the return value is an array.
        ///     </param>
        /// <param name="defaultIntegerTag">Default parameter tag for unsigned integer
        ///     parameters. Must not be <see langword="null"/>.</param>
        /// <param name="defaultFloatTag">Default parameter tag for floating point and
        ///     scaled integer parameters. Must not be <see langword="null"/>.</param>
        /// <param name="defaultStringTag">Default parameter tag for legal values and
        ///     strings.</param>
        /// <param name="message">Error message on exit.</param>
        /// <returns>An instrument response specifier object or <see langword="null"/> if
        ///     validation failed.</returns>
        /// <exception cref="ArgumentNullException">One of the the specified parameters was
        ///     <see langword="null"/>.</exception>
        /// <exception cref="FormatException">There was an error in the format specified.
        /// </exception>
        public static IviComInstrumentResponseSpecifier ParseAndValidateResponse(
                string response,
                IviComParameter[] parameters,
                IviComType valueType, bool valueIsArray, 
                IviComInstrumentResponseNumericParamTag defaultIntegerTag,
                IviComInstrumentResponseNumericParamTag defaultFloatTag,
                IviComInstrumentResponseStringParamTag defaultStringTag,
                out string message) {
            // The private worker takes null parameters and value type to mean "parse only", so
            // this public path rejects them to make sure validation really runs.
            if (response == null) throw new ArgumentNullException("response");
            if (parameters == null) throw new ArgumentNullException("parameters");
            if (valueType == null) throw new ArgumentNullException("valueType");

            // Every call shares the one Default instance.
            return Default.ParseAndValidate(response, parameters, valueType, valueIsArray, 
                defaultIntegerTag, defaultFloatTag, defaultStringTag, out message);
        }

        #endregion


        #region Instance methods

        /// <summary>
        /// Walks every regex match in the response. Literal text between tags does not set the
        /// parameter group and is skipped, so only parameter tags reach the specifier. The first
        /// tag that fails stops the parse with a null result and its message. A response with no
        /// tags yields an empty specifier, not null.
        /// </summary>
        private IviComInstrumentResponseSpecifier ParseAndValidate(
                string response,
                IviComParameter[] parameters, IviComType valueType, bool valueIsArray, 
                IviComInstrumentResponseNumericParamTag defaultIntegerTag,
                IviComInstrumentResponseNumericParamTag defaultFloatTag,
                IviComInstrumentResponseStringParamTag defaultStringTag,
                out string message) {
            // The message starts empty so a successful parse, including one with no tags, never
            // returns a stale value.
            message = string.Empty;
            // IgnorePatternWhitespace has to match how the pattern is written; without it,
            // whitespace inside the pattern would have to match literally.
            Regex regex = new Regex(ResponseFormatParseRegex, RegexOptions.IgnorePatternWhitespace);
            IviComInstrumentResponseSpecifier spec = new IviComInstrumentResponseSpecifier();
            foreach (Match m in regex.Matches(response)) {
                if (!m.Groups[ParamMatchGroup].Success) continue;
                if (!ParseParamTag(m, 
                        spec,
                        parameters, valueType, valueIsArray, 
                        defaultIntegerTag, defaultFloatTag, defaultStringTag, 
                        out message)) return null;
            }
            return spec;
        }

        protected override IviComInstrumentCommandOrResponseParamTag CreateStringParamTag(
                IviComInstrumentCommandOrResponseStringParamTag defaultStringTag, bool isArray) {
            // Builds a tag with no format of its own. Arrays get a comma separator and scalars get
            // the NUL character, meaning no separator. Quoting is off and width 0 means no fixed
            // width.
            IviComInstrumentResponseStringParamTag newTag = 
                new IviComInstrumentResponseStringParamTag() {
                    ListSeparator = isArray ? ',' : '\0',
                    Quoted = false, StripQuotes = false, Width = 0
                };
            // Only a scalar takes the character set from the default tag. The null-conditional
            // leaves CharSet null when the default tag is missing or is some other tag type.
            if (!isArray) newTag.CharSet = (defaultStringTag as IviComInstrumentResponseStringParamTag)?.CharSet;
            return newTag;
        }

        protected override IviComInstrumentCommandOrResponseNumericParamTag CreateNumericParamTag(
                IviComInstrumentCommandOrResponseNumericParamTag defaultTag) {
            // The cast throws InvalidCastException if the base class passes a tag that is not a
            // response numeric tag.
            return new IviComInstrumentResponseNumericParamTag((IviComInstrumentResponseNumericParamTag) defaultTag);
        }

        /// <summary>
        /// A response may fill in any parameter that has a direction, even an input one. Only a
        /// parameter with no direction is rejected.
        /// </summary>
        protected override bool ValidateParamDirection(IviComParameter param, out string message) {
            message = string.Empty;
            if (!Enum.IsDefined(typeof(ParameterDirection), param.Direction)) {
                message = string.Format(CultureInfo.CurrentCulture, Resources.ParamTagForNonParam, param.Name);
                return false;
            }
            return true;
        }

        protected override bool ParseStringParamFormat(
                IviComInstrumentCommandOrResponseStringParamTag tagBase,
                bool isArray,
                out string message) {
            IviComInstrumentResponseStringParamTag tag =
                (IviComInstrumentResponseStringParamTag) tagBase;
            
            message = string.Empty;
            // The format must match the whole string-tag grammar. Any group left out below keeps
            // the value it had before.
            Match m2 = Regex.Match(tag.Format, ResponseStringParamTagFormatParseRegex,
                RegexOptions.IgnorePatternWhitespace);
            if (!m2.Success) {
                message = string.Format(CultureInfo.CurrentCulture,
                    Resources.StringParameterTagBadFormat, tag.Match.Value);
                return false;
            }
            if (m2.Groups["width"].Success) {
                uint w;
                // TryParse rejects a width too large for uint. A value above int.MaxValue still
                // wraps to a negative width when cast to int.
                if (!uint.TryParse(m2.Groups["width"].Value, out w)) {
                    message = string.Format(CultureInfo.CurrentCulture,
                        Resources.InvalidParameterTagWidth, tag.Match.Value);
                    return false;
                }
                tag.Width = (int) w;
            }
            if (m2.Groups["listsep"].Success) {
                // The separator is the first character after trimming whitespace and parentheses,
                // so both "," and "(;)" give one character.
                char listSeparator = m2.Groups["listsep"].Value.Trim().
                        TrimStart('(').TrimEnd(')').Trim()[0];
                // A separator is only allowed when the parameter is an array. A scalar with one is
                // a format error, not a setting that gets ignored.
                if (!isArray) {
                    message = string.Format(CultureInfo.CurrentCulture,
                        Resources.ParamTagHasListSeparator, listSeparator.ToString(), tag.Match.Value);
                    return false;
                }
                // -1 means the list has no fixed element count.
                int listArraySize = -1;
                if (m2.Groups["listsize"].Success) {
                    listArraySize = int.Parse(m2.Groups["listsize"].Value,
                        CultureInfo.InvariantCulture);
                }
                tag.ListSeparator = listSeparator;
                tag.ArraySize = listArraySize;
            }
            if (m2.Groups["quote"].Success) {
                tag.Quoted = true;
                // An uppercase Q means quotes are expected and stripped. Any other quote marker
                // means quotes are expected but kept.
                tag.StripQuotes = m2.Groups["quote"].Value.Trim()[0] == 'Q';
            }
            if (m2.Groups["charset"].Success)
                tag.CharSet = m2.Groups["charset"].Value.Trim();
            return true;
        }

        protected override bool ParseNumericParamFormat(
                IviComInstrumentCommandOrResponseNumericParamTag tag,
                IviComType type,
                bool isArray,
                out string message) {
            if (tag== null) throw new ArgumentNullException("tag");
            message = string.Empty;
            
            // The error message reuses the string-tag resource even though this is a numeric tag.
            Match m2 = Regex.Match(tag.Format, ResponseNumericParamTagFormatParseRegex,
                RegexOptions.IgnorePatternWhitespace);
            if (!m2.Success) {
                message = string.Format(CultureInfo.CurrentCulture,
                    Resources.StringParameterTagBadFormat, tag.Match.Value);
                return false;
            }
            // ASCII, definite-length block and raw binary are tried in that order. Only the first
            // group that matched is used.
            if (m2.Groups["ascii"].Success)
                return ParseNumericParamAsciiFormat(m2, (IviComInstrumentResponseNumericParamTag) tag, type, isArray, out message);
            if (m2.Groups["definite"].Success)
                return ParseNumericParamDefiniteBlockFormat(m2, tag, type, isArray, out message);
            if (m2.Groups["raw"].Success)
                return ParseNumericParamRawBinaryFormat(m2, tag, type, isArray, out message);

            // A format that matches the grammar but none of the three encodings is accepted with
            // no further settings.
            return true;
        }

        #endregion


        #region Static fields

        /// <summary>
        /// One shared instance, so the parser keeps no per-call state between parses.
        /// </summary>
        private static IviComInstrumentResponseParser Default = new IviComInstrumentResponseParser();

        #endregion
    }
}
