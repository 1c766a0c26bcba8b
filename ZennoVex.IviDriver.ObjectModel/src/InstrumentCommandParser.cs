#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;

using ZennoVex.IviDriver.ObjectModel.IviCom;
using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel
{
    /// <summary>
    /// Provides methods for parsing and validating instrument commands.
    /// </summary>
    /// \ingroup OmGroup
    public class InstrumentCommandParser : InstrumentCommandOrResponseParser
    {
        /// <summary>
        /// Parses and validates the specified instrument command.
        /// </summary>
        ///
        /// <param name="command">The instrument command.</param>
        /// <param name="parameters">The array of IVI-COM
        /// parameters.</param>
        /// <param name="valueType">The IVI-COM type of the associated
        /// attribute value, or <c>null</c>.</param>
        /// <param name="valueIsArray">Determines whether the associated
        /// attribute value is an array, or <c>false</c>.</param>
        /// <param name="defaultIntegerTag">The default numeric tag for
        /// integer values, or <c>null</c> if this information is not
        /// available.</param>
        /// <param name="defaultFloatTag">The default numeric tag for
        /// floating point values, or <c>null</c> if this information is
        /// not available.</param>
        ///
        /// <returns>An object that contains information about the
        /// instrument command.</returns>
        [SuppressMessage("Microsoft.Naming",
            "CA1720:AvoidTypeNamesInParameters")]
        [SuppressMessage("Microsoft.Naming",
            "CA1718:AvoidLanguageSpecificTypeNamesInParameters")]
        public static InstrumentCommandSpecifier ParseAndValidateCommand(
            string command,
            IviComParameter[] parameters,
            IviComType valueType,
            bool valueIsArray,
            InstrumentCommandNumericParamTag defaultIntegerTag,
            InstrumentCommandNumericParamTag defaultFloatTag)
        {
            string message;

            return ParseAndValidateCommand(command, parameters, valueType,
                valueIsArray, defaultIntegerTag, defaultFloatTag,
                out message);
        }

        /// <summary>
        /// Parses and validates the specified instrument command.
        /// </summary>
        ///
        /// <param name="command">The instrument command.</param>
        /// <param name="parameters">The array of IVI-COM
        /// parameters.</param>
        /// <param name="valueType">The IVI-COM type of the associated
        /// attribute value, or <c>null</c>.</param>
        /// <param name="valueIsArray">Determines whether the associated
        /// attribute value is an array, or <c>false</c>.</param>
        /// <param name="defaultIntegerTag">The default numeric tag for
        /// integer values, or <c>null</c> if this information is not
        /// available.</param>
        /// <param name="defaultFloatTag">The default numeric tag for
        /// floating point values, or <c>null</c> if this information is
        /// not available.</param>
        /// <param name="message">Receives a localized message with
        /// additional information about any error.</param>
        ///
        /// <returns>An object that contains information about the
        /// instrument command.</returns>
        [SuppressMessage("Microsoft.Naming",
            "CA1720:AvoidTypeNamesInParameters")]
        [SuppressMessage("Microsoft.Naming",
            "CA1718:AvoidLanguageSpecificTypeNamesInParameters")]
        public static InstrumentCommandSpecifier ParseAndValidateCommand(
            string command,
            IviComParameter[] parameters,
            IviComType valueType,
            bool valueIsArray,
            InstrumentCommandNumericParamTag defaultIntegerTag,
            InstrumentCommandNumericParamTag defaultFloatTag,
            out string message)
        {
            if (command == null)
            {
                throw new ArgumentNullException(Resources.Command);
            }
            if (parameters == null)
            {
                throw new ArgumentNullException(Resources.Parameters);
            }
            if (valueType == null)
            {
                throw new ArgumentNullException(Resources.ValueType);
            }

            // All calls share one static parser instance. Parse keeps no instance state beyond
            // what it creates locally, so the calls do not interfere through it.
            return parser.Parse(command, parameters, valueType,
                valueIsArray, defaultIntegerTag, defaultFloatTag,
                out message);
        }

        /// <summary>
        /// Parses the specified instrument command.
        /// </summary>
        ///
        /// <param name="command">The instrument command.</param>
        ///
        /// <returns>An object that contains information about the
        /// instrument command.</returns>
        [SuppressMessage("Microsoft.Naming",
            "CA1720:AvoidTypeNamesInParameters")]
        [SuppressMessage("Microsoft.Naming",
            "CA1718:AvoidLanguageSpecificTypeNamesInParameters")]
        public static InstrumentCommandSpecifier ParseCommand(string command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(Resources.Command);
            }

            string message;

            // Parsing without validation passes null parameters and a null value type, so the
            // shared Parse path must tolerate nulls that the validating overload rejects up front.
            return parser.Parse(command, null, null, false, null, null,
                out message);
        }

        /// <summary>
        /// Parses and validates the specified instrument command or
        /// response.
        /// </summary>
        ///
        /// <param name="strCommand">The instrument command or
        /// response.</param>
        /// <param name="arrayParameters">The array of IVI-COM parameters.</param>
        /// <param name="valueType">The IVI-COM type of the associated
        /// attribute value, or <c>null</c>.</param>
        /// <param name="valueIsArray">Determines whether the associated
        /// attribute value is an array, or <c>false</c>.</param>
        /// <param name="defaultIntegerTag">The default numeric tag for
        /// integer values, or <c>null</c> if this information is not
        /// available.</param>
        /// <param name="defaultFloatTag">The default numeric tag for
        /// floating point values, or <c>null</c> if this information is
        /// not available.</param>
        /// <param name="strMessage">Receives a localized message with
        /// additional information about any error.</param>
        ///
        /// <returns>An object that contains information about the
        /// instrument command or response.</returns>
        [SuppressMessage("Microsoft.Naming",
            "CA1720:AvoidTypeNamesInParameters")]
        [SuppressMessage("Microsoft.Naming",
            "CA1718:AvoidLanguageSpecificTypeNamesInParameters")]
        private InstrumentCommandSpecifier Parse
        (
            string strCommand,
            IviComParameter[] arrayParameters,
            IviComType valueType,
            bool valueIsArray,
            InstrumentCommandNumericParamTag defaultIntegerTag,
            InstrumentCommandNumericParamTag defaultFloatTag,
            out string strMessage
        )
        {
            // The message starts empty so that a successful parse returns an empty string, not an
            // unassigned one.
            strMessage = string.Empty;

            // Create a regular expression instance that can be used to
            // find all of the parameter tags and repeated capability
            // tags in the instrument command or response.

            Regex regex = new Regex(Resources.RegexParamTagRepCap,
                RegexOptions.IgnorePatternWhitespace);

            // Create an instrument command specifier to return.

            InstrumentCommandSpecifier command = new InstrumentCommandSpecifier();

            // Iterate over the parameter tags and repeated capability
            // tags in the instrument command or response.

            foreach (Match match in regex.Matches(strCommand))
            {
                // Check whether the match is a parameter tag.

                if (match.Groups[Resources.RegexRefparam].Success)
                {
                    // Parse and validate the parameter tag.

                    if (!ParseParamTag(match, command, arrayParameters,
                            valueType, valueIsArray, defaultIntegerTag,
                            defaultFloatTag, out strMessage))
                    {
                        // The first invalid parameter tag stops the whole parse. The caller gets
                        // null, and the message from that tag stays in the out parameter.
                        return null;
                    }
                }
                // Check whether the match is a repeated capability name
                // tag.

                else if (match.Groups[Resources.RegexRefrepname].Success)
                {
                    // Parse and validate the repeated capability name
                    // tag.

                    if (!ParseRepCapNameTag(match, command))
                    {
                        // A rejected repeated capability tag also yields null. In this case
                        // strMessage is left as whatever earlier tags set, which is empty unless a
                        // parameter tag wrote to it.
                        return null;
                    }
                }
                // Check whether the match is a repeated capability
                // parameter tag.

                else if (match.Groups[Resources.RegexRefrep].Success)
                {
                    // Parse and validate the repeated capability
                    // parameter tag.

                    if (!ParseRepCapParamTag(match, command))
                    {
                        return null;
                    }
                }
            }

            // Return the instrument command specifier.

            return command;
        }

        /// <summary>
        /// Creates a parameter tag object for a string parameter in an
        /// instrument command or response.
        /// </summary>
        ///
        /// <returns>The parameter tag object that was created.</returns>
        protected override InstrumentCommandOrResponseParamTag
            CreateStringParamTag()
        {
            // Create a default information object for a string parameter
            // tag in an instrument command.

            InstrumentCommandStringParamTag tag =
                new InstrumentCommandStringParamTag();

            // Initialize the default alignment.

            tag.Alignment = InstrumentCommandParamAlignment.RightJustified;

            // Initialize the default list separator.

            tag.ListSeparator = '\0';

            // Initialize the default precision.

            tag.Precision = 0;

            // Initialize the default width.

            tag.Width = 0;

            // Initialize the default quote handling.

            tag.QuoteHandling = InstrumentCommandQuoteHandling.None;

            // Return the parameter tag object.

            return tag;
        }

        /// <summary>
        /// Creates a parameter tag object for a numeric parameter in an
        /// instrument command or response.
        /// </summary>
        ///
        /// <param name="defaultTag">The default numeric tag, or
        /// <c>null</c> if this information is not available.</param>
        ///
        /// <returns>The parameter tag object that was created.</returns>
        protected override InstrumentCommandOrResponseNumericParamTag
            CreateNumericParamTag(
                InstrumentCommandOrResponseNumericParamTag defaultTag)
        {
            // Return a default information object for a numeric
            // parameter tag in an instrument command.

            return new InstrumentCommandNumericParamTag(
                (InstrumentCommandNumericParamTag)defaultTag);
        }

        /// <summary>
        /// Validates the direction of the specified IVI-COM parameter.
        /// </summary>
        ///
        /// <param name="param">The IVI-COM parameter.</param>
        /// <param name="message">Receives a localized message with
        /// additional information about any error.</param>
        ///
        /// <returns>A value that indicates whether the parameter was
        /// validated.</returns>
        protected override bool ValidateParamDirection(IviComParameter param,
            out string message)
        {
            if (param == null)
            {
                throw new ArgumentNullException(Resources.Param);
            }

            // Initialize the message.

            message = string.Empty;

            // Validate that the parameter direction is correct for an
            // instrument command.

            if (param.Direction == ParameterDirection.Out)
            {
                // In a command, a parameter is sent to the instrument. Only a pure output
                // parameter is rejected, so In and In/Out parameters both pass.
                message = string.Format(CultureInfo.CurrentCulture,
                    Resources.DirectionNotInSet, param.Name);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the format for a string parameter tag.
        /// </summary>
        ///
        /// <param name="tagBase">The parameter tag to which the format
        /// applies.</param>
        /// <param name="isArray">Determines whether the parameter is an
        /// array.</param>
        /// <param name="message">Receives a localized message with
        /// additional information about any error.</param>
        ///
        /// <returns>A value that indicates whether the format was
        /// parsed.</returns>
        [SuppressMessage("Microsoft.Naming",
            "CA1725:ParameterNamesShouldMatchBaseDeclaration")]
        protected override bool ParseStringParamFormat(
            InstrumentCommandOrResponseStringParamTag tagBase, bool isArray,
            out string message)
        {
            InstrumentCommandStringParamTag tag =
                (InstrumentCommandStringParamTag)tagBase;

            // Initialize the message.

            message = string.Empty;

            // Match the format for the parameter tag.

            Match match = Regex.Match(tag.Format, Resources.RegexFormatAscii,
                RegexOptions.IgnorePatternWhitespace);

            // Validate the format for the parameter tag.

            if (!match.Success)
            {
                // The error message quotes the whole matched tag text, not just its format, so the
                // user can locate it in the command.
                message = string.Format(CultureInfo.CurrentCulture,
                    Resources.SyntaxUnknown, tag.Match.Value);

                return false;
            }

            // Determine whether the alignment is left justified.

            if (match.Groups[Resources.RegexAlign].Success &&
                (match.Groups[Resources.RegexAlign].Value.Trim()[0] == '-'))
            {
                tag.Alignment = InstrumentCommandParamAlignment.LeftJustified;
            }

            // Determine the width.

            if (match.Groups[Resources.RegexWidth].Success)
            {
                // Convert the width segment to a number.

                uint width;

                // The width group is parsed as unsigned so that a sign in the text fails here and
                // produces DataInWidthInvalid.
                if (!uint.TryParse(match.Groups[Resources.RegexWidth].Value,
                    out width))
                {
                    message = string.Format(CultureInfo.CurrentCulture,
                        Resources.DataInWidthInvalid, tag.Match.Value);

                    // There was an error.

                    return false;
                }

                // The cast keeps the width as an int. TryParse into a uint has already rejected a
                // sign, so a leading '-' cannot get here as a negative width; alignment comes from
                // its own group. A value above int.MaxValue wraps negative in this unchecked cast.
                tag.Width = (int)width;
            }

            // Determine the precision.

            if (match.Groups[Resources.RegexPrecision].Success)
            {
                // Convert the precision segment to a number.

                uint precision;

                if (!uint.TryParse(
                    match.Groups[Resources.RegexPrecision].Value.TrimStart(
                    new char[] { '.' }), out precision))
                {
                    message = string.Format(CultureInfo.CurrentCulture,
                        Resources.PrecisionInvalid, tag.Match.Value);

                    // There was an error.

                    return false;
                }

                // The same uint-to-int cast as the width applies. A leading '.' is trimmed first,
                // so ".3" yields 3 and "." alone fails TryParse and reports PrecisionInvalid.
                tag.Precision = (int)precision;
            }

            // Determine the array size and list separator.

            if (match.Groups[Resources.RegexArray].Success)
            {
                // Check whether the parameter is an array.

                string strArrayTag =
                    match.Groups[Resources.RegexArray].Value.Trim().TrimStart(
                    new char[] { '(' });

                // The separator is the first non-blank character inside the parentheses after
                // trimming. For example "( ,5)" trims to ",5" and gives ','. An empty "()" would
                // make the [0] index throw rather than return an error message.
                char charListSeparator = strArrayTag.TrimEnd(
                    new char[] { ')' }).Trim()[0];

                // A list separator only makes sense for an array parameter. A scalar with an array
                // segment is rejected with a message that names the separator found.
                if (!isArray)
                {
                    message = string.Format(CultureInfo.CurrentCulture,
                        Resources.ListSeparatorNotAllowed, charListSeparator,
                        tag.Match.Value);

                    // There was an error.

                    return false;
                }

                // Determine the array size in the array segment.

                int intArraySize = -1;

                // The array size defaults to -1 when the segment gives no size, so later code can
                // tell "unspecified" from an explicit size. int.Parse with the invariant culture
                // throws on a value out of range instead of returning false.
                if (match.Groups[Resources.RegexArraysize].Success)
                {
                    intArraySize = int.Parse(
                        match.Groups[Resources.RegexArraysize].Value,
                        CultureInfo.InvariantCulture);
                }

                // Set the list separator and array size from the array
                // segment.

                tag.ListSeparator = charListSeparator;

                tag.ArraySize = intArraySize;
            }

            // Determine the quote handling.

            if (match.Groups[Resources.RegexQuotehandling].Success)
            {
                // Only the first non-blank character decides the mode. 'q' means quote, and any
                // other character the regex accepted means unquote.
                if (match.Groups[Resources.RegexQuotehandling].Value.Trim()[0]
                    == 'q')
                {
                    tag.QuoteHandling = InstrumentCommandQuoteHandling.Quote;
                }
                else
                {
                    tag.QuoteHandling = InstrumentCommandQuoteHandling.Unquote;
                }
            }

            return true;
        }

        /// <summary>
        /// Parses the format for a numeric parameter tag.
        /// </summary>
        ///
        /// <param name="tagBase">The parameter tag to which the format
        /// applies.</param>
        /// <param name="type">The IVI-COM type of the associated
        /// attribute value, or <c>null</c>.</param>
        /// <param name="isArray">Determines whether the parameter is an
        /// array.</param>
        /// <param name="message">Receives a localized message with
        /// additional information about any error.</param>
        ///
        /// <returns>A value that indicates whether the format was
        /// parsed.</returns>
        [SuppressMessage("Microsoft.Naming",
            "CA1725:ParameterNamesShouldMatchBaseDeclaration")]
        protected override bool ParseNumericParamFormat(
            InstrumentCommandOrResponseNumericParamTag tagBase,
            IviComType type, bool isArray, out string message)
        {
            InstrumentCommandNumericParamTag tag =
                (InstrumentCommandNumericParamTag)tagBase;

            // Initialize the message.

            message = string.Empty;

            // Match the format for the parameter tag.

            Match match = Regex.Match(tag.Format,
                Resources.RegexFormatNumbersInInstrumentCommands,
                RegexOptions.IgnorePatternWhitespace);

            // Validate that the format for the parameter tag is valid.

            if (!match.Success)
            {
                message = string.Format(CultureInfo.CurrentCulture,
                    Resources.SyntaxUnknown, tag.Match.Value);

                return false;
            }

            // Check whether the parameter format is ASCII.

            if (match.Groups[Resources.RegexNumberformatascii].Success)
            {
                // The format groups are mutually exclusive alternatives. The first group that
                // succeeds chooses the encoding, and the rest are not checked.
                return ParseNumericParamAsciiFormat(match, tag, type, isArray,
                    out message);
            }

            // Check whether the parameter format is definite length
            // block.

            else if
            (
                match.Groups[Resources.RegexNumberformatdefiniteblock].
                Success
            )
            {
                return ParseNumericParamDefiniteBlockFormat(match, tag, type,
                    isArray, out message);
            }

            // Check whether the parameter format is indefinite length
            // block.

            else if
            (
                match.Groups[Resources.RegexNumberformatindefiniteblock].
                Success
            )
            {
                return ParseNumericParamIndefiniteBlockFormat(match, tag,
                    type, isArray, out message);
            }

            // Check whether the parameter format is raw binary.

            else if (match.Groups[Resources.RegexNumberformatrawbinary].Success)
            {
                // If none of the encoding groups matched but the regex did, the tag keeps the
                // defaults from CreateNumericParamTag and counts as parsed.
                return ParseNumericParamRawBinaryFormat(match, tag, type,
                    isArray, out message);
            }

            // Return a value that indicates the parameter format was
            // parsed.

            return true;
        }

        /// <summary>
        /// Parses the ASCII format for a numeric parameter tag in an
        /// instrument command.
        /// </summary>
        ///
        /// <param name="match">The result of a regular expression
        /// match.</param>
        /// <param name="tagBase">The parameter tag to which the format
        /// applies.</param>
        /// <param name="type">The IVI-COM type of the associated
        /// attribute value, or <c>null</c>.</param>
        /// <param name="isArray">Determines whether the parameter is an
        /// array.</param>
        /// <param name="message">Receives a localized message with
        /// additional information about any error.</param>
        ///
        /// <returns>A value that indicates whether the ASCII format was
        /// parsed.</returns>
        [SuppressMessage("Microsoft.Naming",
            "CA1725:ParameterNamesShouldMatchBaseDeclaration")]
        protected override bool ParseNumericParamAsciiFormat(Match match,
            InstrumentCommandOrResponseNumericParamTag tagBase,
            IviComType type, bool isArray, out string message)
        {
            if (match == null)
            {
                throw new ArgumentNullException(Resources.Match);
            }

            // Parse the base ASCII format.

            bool success = base.ParseNumericParamAsciiFormat(match, tagBase,
                type, isArray, out message);

            // The command-only settings are applied only after the shared base checks pass. A base
            // failure returns its own message unchanged.
            if (success)
            {
                InstrumentCommandNumericParamTag tag =
                    (InstrumentCommandNumericParamTag)tagBase;

                // Check whether an alignment and padding type were
                // specified.

                if (success && match.Groups[Resources.RegexNumberformat].
                    Success)
                {
                    // Alignment and padding come first, then width, then precision. Each step runs
                    // only while the earlier ones have succeeded, so message holds the first error
                    // found.
                    success = ParseNumericParamFormat(match, tag);
                }

                // Check whether a width was specified.

                if (success && match.Groups[Resources.RegexWidth].Success)
                {
                    success = ParseWidth(match, tag, out message);
                }

                // Check whether a precision was specified.

                if
                (
                    success &&
                    match.Groups[Resources.RegexPrecision].Success
                )
                {
                    success = ParsePrecision(match, tag, out message);
                }
            }

            return success;
        }

        /// <summary>
        /// Parses the precision from the specified match of a numeric
        /// parameter format.
        /// </summary>
        ///
        /// <param name="match">The result of a regular expression
        /// match.</param>
        /// <param name="tag">The parameter tag.</param>
        /// <param name="message">Receives a localized message with
        /// additional information about any error.</param>
        ///
        /// <returns>A value that indicates whether the precision was
        /// parsed.</returns>
        private static bool ParsePrecision(Match match,
            InstrumentCommandNumericParamTag tag, out string message)
        {
            // Initialize the message.

            message = string.Empty;

            // Initialize the return value to the default of success.

            bool bolSuccess = true;

            // Convert the precision segment to a number.

            uint precision;

            if (!uint.TryParse(
                match.Groups[Resources.RegexPrecision].Value.TrimStart(
                new char[] { '.' }), out precision))
            {
                message = string.Format(CultureInfo.CurrentCulture,
                    Resources.PrecisionInvalid, tag.Match.Value);

                // There was an error.

                return false;
            }

            // Set the precision.

            tag.Precision = (int)precision;

            // Return the result.

            return bolSuccess;
        }

        /// <summary>
        /// Parses the width from the specified match of a numeric
        /// parameter format.
        /// </summary>
        ///
        /// <param name="match">The result of a regular expression
        /// match.</param>
        /// <param name="tag">The parameter tag.</param>
        /// <param name="message">Receives a localized message with
        /// additional information about any error.</param>
        ///
        /// <returns>A value that indicates whether the width was
        /// parsed.</returns>
        private static bool ParseWidth(Match match,
            InstrumentCommandNumericParamTag tag, out string message)
        {
            // Initialize the message.

            message = string.Empty;

            // Initialize the return value to the default of success.

            bool bolSuccess = true;

            // Convert the width segment to a number.

            uint width;

            if (!uint.TryParse(match.Groups[Resources.RegexWidth].Value,
                out width))
            {
                message = string.Format(CultureInfo.CurrentCulture,
                    Resources.DataInWidthInvalid, tag.Match.Value);

                // There was an error.

                return false;
            }

            // Set the width.

            tag.Width = (int)width;

            // Return the result.

            return bolSuccess;
        }

        /// <summary>
        /// Parses the alignment and padding type from the specified match
        /// of a numeric parameter format.
        /// </summary>
        ///
        /// <param name="match">The result of a regular expression
        /// match.</param>
        /// <param name="tag">The parameter tag.</param>
        ///
        /// <returns>A value that indicates whether the alignment and
        /// padding type were parsed.</returns>
        private static bool ParseNumericParamFormat(Match match,
            InstrumentCommandNumericParamTag tag)
        {
            // Initialize the return value to its default value of success.

            bool bolSuccess = true;

            // Store the numeric format.

            string strFormat = match.Groups[Resources.RegexNumberformat].Value;

            // Check whether the format is left justified.

            if (strFormat.Contains(Resources.MinusSign))
            {
                // Left justification takes priority over zero padding. A format holding both '-'
                // and '0' stays left justified and space padded, because zeros after the value
                // would change it.
                tag.Alignment = InstrumentCommandParamAlignment.LeftJustified;
            }

                // Otherwise, check whether the format includes leading
                // zeros.

            else if (strFormat.Contains(Resources.ZeroSign))
            {
                tag.Padding = InstrumentCommandParamPadding.Zeroes;
            }

            // Check whether the format includes a leading sign.

            if (strFormat.Contains(Resources.PlusSign))
            {
                // The plus sign is tested on its own, so it combines with either alignment or with
                // zero padding.
                tag.ForceLeadingSignChar = true;
            }

            // Return the result.

            return bolSuccess;
        }

        /// <summary>
        /// Parses the specified repeated capability name tag in an
        /// instrument command.
        /// </summary>
        ///
        /// <param name="match">The result of a regular expression
        /// match.</param>
        /// <param name="command">The instrument command specifier.</param>
        ///
        /// <returns>A value that indicates whether the tag was
        /// parsed.</returns>
        private static bool ParseRepCapNameTag(Match match,
            InstrumentCommandSpecifier command)
        {
            // Initialize the return value to its default value of success.

            bool bolSuccess = true;

            // Create an information object for the repeated capability
            // name tag.

            InstrumentCommandRepCapNameTag tag =
                new InstrumentCommandRepCapNameTag();

            // The match is kept so that later code can find the tag's position and text within the
            // command.
            tag.Match = match;

            // Determine the name of the repeated capability in the name
            // exists segment, if present.

            if (match.Groups[Resources.RegexRepnameexistname].Success)
            {
                // The trailing '.' that separates the capability name from the rest of the tag is
                // dropped. For example "Channel." becomes "Channel".
                tag.RepCapName =
                    match.Groups[Resources.RegexRepnameexistname].Value.TrimEnd(
                    new char[] { '.' });
            }

            // Add the information object for the repeated capability name
            // tag to the collection of repeated capability name tags
            // associated with the instrument command.

            command.RepCapNameTags.Add(tag);

            // Return the result.

            return bolSuccess;
        }

        /// <summary>
        /// Parses the specified repeated capability parameter tag in an
        /// instrument command.
        /// </summary>
        ///
        /// <param name="match">The result of a regular expression
        /// match.</param>
        /// <param name="command">The instrument command specifier.</param>
        ///
        /// <returns>A value that indicates whether the tag was
        /// parsed.</returns>
        private static bool ParseRepCapParamTag(Match match,
            InstrumentCommandSpecifier command)
        {
            // Initialize the return value to its default value of success.

            bool bolSuccess = true;

            // Create an information object for the repeated capability
            // parameter tag.

            InstrumentCommandRepCapIndexTag tag =
                new InstrumentCommandRepCapIndexTag();

            tag.Match = match;

            // Determine the name of the repeated capability in the name
            // exists segment, if present.

            if (match.Groups[Resources.RegexRepnameexistname].Success)
            {
                tag.RepCapName =
                    match.Groups[Resources.RegexRepnameexistname].Value.TrimEnd(
                    new char[] { '.' });
            }

            // Determine the offset in the arithmetic segment, if present.

            if (match.Groups[Resources.RegexRepnamearithmeticarithmetic].
                Success)
            {
                // White space is removed so that an offset written as "+ 1" or "- 2" parses as 1
                // or -2. int.Parse throws, rather than failing the parse, if the text is not a
                // valid integer.
                tag.Offset = int.Parse(
                    TextUtility.RemoveWhiteSpace(
                    match.Groups[Resources.RegexRepnamearithmeticarithmetic].
                    Value), CultureInfo.InvariantCulture);
            }

            // Add the information object for the repeated capability
            // parameter tag to the collection of repeated capability index
            // tags associated with the instrument command.

            command.RepCapIndexTags.Add(tag);

            // Return the result.

            return bolSuccess;
        }

        // The instrument command parser.

        public InstrumentCommandParser() { }
        /// <summary>
        /// The instance is created once, when the type is initialized, and is reused by the static
        /// entry points above.
        /// </summary>
        private static InstrumentCommandParser parser =
            new InstrumentCommandParser();
    }
}
