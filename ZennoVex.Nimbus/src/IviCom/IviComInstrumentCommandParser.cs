using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// Provides parsing features for instrument commands.
    /// </summary>
    public class IviComInstrumentCommandParser : IviComInstrumentCommandOrResponseParser
    {
        /// <summary>
        /// The static entry points all share this one instance instead of creating a parser per
        /// call.
        /// </summary>
        static IviComInstrumentCommandParser parser = new IviComInstrumentCommandParser();

        /// <summary>
        /// Performs a syntactic and then a semantic validation and parsing of a command, including checks that throw exceptions.
        /// This static method can be used to parse and validate a command which is not part 
        /// of a command set, for example a command that is to be used by a user interface or by a class driver. 
        /// </summary>
        /// <remarks>
        /// Identifiers that refer to parameters and constants are assigned one by one as the parser handles fields in the command format string
        /// in order from left to right. The parser will assign consecutive integer ID values to the constants and to each parameter, starting with 0 for
        /// the first constant or parameter and incrementing the value by one for each new parameter or constant.
        /// </remarks>
        /// <param name="command">Format string that specifies the wire-format of the instrument command to parse and validate</param>
        /// <param name="parameters">List of parameters that this command requires</param>
        /// <param name="valueType">Type that will be used to work with the parameter value.</param>
        /// <param name="valueIsArray">Specifies true if this command will be used with parameter value arrays.</param>
        /// <param name="defaultIntegerTag">An InstrumentCommandParamTag to use as the initial tag in which optional fields can be overridden for the parsed command.</param>
        /// <param name="defaultFloatTag">An InstrumentCommandParamTag to use as the initial tag in which optional fields can be overridden for the parsed command.</param>
        /// <returns>Instrument command specifier that contains field-parsing information, or null if the command did not pass validation.</returns>
        /// <exception cref="ArgumentNullException">There was a problem with the parameters passed into the function.</exception>
       public static IviComInstrumentCommandSpecifier ParseAndValidateCommand(string command, IviComParameter[] parameters,
            IviComType valueType, bool valueIsArray, IviComInstrumentCommandNumericParamTag defaultIntegerTag,
            IviComInstrumentCommandNumericParamTag defaultFloatTag)
        {
            // The error text is discarded, so callers of this overload learn of a failed
            // validation only through a null return.
            string message;

            return ParseAndValidateCommand(command, parameters, valueType, valueIsArray, defaultIntegerTag,
                defaultFloatTag, out message);
        }

        /// <summary>
        /// Performs a syntactic and then a semantic validation and parsing of a command, including checks that throw exceptions.
        /// This static method can be used to parse and validate a command which is not part 
        /// of a command set, for example a command that is to be used by a user interface or by a class driver. 
        /// </summary>
        /// <remarks>
        /// Identifiers that refer to parameters and constants are assigned one by one as the parser handles fields in the command format string
        /// in order from left to right. The parser will assign consecutive integer ID values to the constants and to each parameter, starting with 0 for
        /// the first constant or parameter and incrementing the value by one for each new parameter or constant.
        /// </remarks>
        /// <param name="command">Format string that specifies the wire-format of the instrument command to parse and validate</param>
        /// <param name="parameters">List of parameters that this command requires</param>
        /// <param name="valueType">Type that will be used to work with the parameter value.</param>
        /// <param name="valueIsArray">Specifies true if this command will be used with parameter value arrays.</param>
        /// <param name="defaultIntegerTag">An InstrumentCommandParamTag to use as the initial tag in which optional fields can be overridden for the parsed command.</param>
        /// <param name="defaultFloatTag">An InstrumentCommandParamTag to use as the initial tag in which optional fields can be overridden for the parsed command.</param>
        /// <param name="message">A string containing error text from processing.</param>
        /// <returns>Instrument command specifier that contains field-parsing information, or null if the command did not pass validation.</returns>
        /// <exception cref="ArgumentNullException">There was a problem with the parameters passed into the function.</exception>
        public static IviComInstrumentCommandSpecifier ParseAndValidateCommand(string command, IviComParameter[] parameters,
            IviComType valueType, bool valueIsArray, IviComInstrumentCommandNumericParamTag defaultIntegerTag,
            IviComInstrumentCommandNumericParamTag defaultFloatTag, out string message)
        {
            // The arguments are checked in this order: command, then parameters, then valueType.
            // The two default tags are not checked and may be passed on as null.
            if (command == null)
            {
                throw new ArgumentNullException(Resources.CommandArgName);
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(Resources.ParametersArgName);
            }

            if (valueType == null)
            {
                throw new ArgumentNullException(Resources.ValueTypeArgName);
            }

            // Unlike ParseCommand, this path supplies parameters and a value type, so fields can
            // be checked against them as well as against the format syntax.
            return parser.Parse(command, parameters, valueType, valueIsArray,
                defaultIntegerTag, defaultFloatTag, out message);
        }

        /// <summary>
        /// Performs syntactical parsing and validation of a command, including checks that throw exceptions.
        /// This static method can be used to parse and validate a command which is not part of a command set, for example 
        /// a command that is to be used by a user interface or by a class driver. 
        /// </summary>
        /// <remarks>
        /// Identifiers that refer to parameters and constants are assigned one by one as the parser handles fields in the command format string
        /// in order from left to right. The parser will assign consecutive integer ID values to the constants and to each parameter, starting with 0 for
        /// the first constant or parameter and incrementing the value by one for each new parameter or constant.
        /// </remarks>
        /// <param name="command">Format string that specifies the wire-format of the instrument command to parse and validate</param>
        /// <returns>Instrument command specifier that contains field-parsing information, or null if the command did not pass validation.</returns>
        public static IviComInstrumentCommandSpecifier ParseCommand(string command)
        {
            // Only the command is required here. Parameters, value type and default tags are all
            // passed as null below.
            if (command == null)
            {
                throw new ArgumentNullException(Resources.CommandArgName);
            }

            string message;

            // The error text is dropped, so a failed parse shows up only as a null return.
            return parser.Parse(command, null, null, false, null, null, out message);
        }

        /// <summary>
        /// Performs syntactical parsing and validation of a command.
        /// </summary>
        /// <remarks>
        /// Identifiers that refer to parameters and constants are assigned one by one as the parser handles fields in the command format string
        /// in order from left to right. The parser will assign consecutive integer ID values to the constants and to each parameter, starting with 0 for
        /// the first constant or parameter and incrementing the value by one for each new parameter or constant.
        /// </remarks>
        /// <param name="command">Command to be processed.</param>
        /// <param name="parameters">List of parameters that this command requires</param>
        /// <param name="valueType">Type that will be used to work with the parameter value.</param>
        /// <param name="valueIsArray">Specifies true if this command will be used with parameter value arrays.</param>
        /// <param name="defaultIntegerTag">Initial InstrumentCommandNumericParamTag for the command to override for integer values.</param>
        /// <param name="defaultFloatTag">Initial InstrumentCommandNumericParamTag for the command to override for float values.</param>
        /// <param name="message">A string containing error text from the validation process.</param>
        /// <returns>Instrument command specifier that contains field-parsing information, or null if the command did not pass validation.</returns>
        private IviComInstrumentCommandSpecifier Parse(string command, IviComParameter[] parameters, IviComType valueType, bool valueIsArray,
            IviComInstrumentCommandNumericParamTag defaultIntegerTag, IviComInstrumentCommandNumericParamTag defaultFloatTag, out string message)
        {
            // The message starts empty, so a successful parse always hands back an empty string,
            // never null.
            message = string.Empty;

            // The pattern is compiled on every call. IgnorePatternWhitespace makes unescaped
            // whitespace in the pattern insignificant.
            Regex regex = new Regex(Resources.CommandTagPattern, RegexOptions.IgnorePatternWhitespace);
            IviComInstrumentCommandSpecifier commandSpecifier = new IviComInstrumentCommandSpecifier();

            // Matches are handled strictly left to right, and this order gives the consecutive IDs
            // described in the remarks. Text between matches is not examined here, and a match
            // that sets none of the three groups tested below is skipped.
            foreach (Match match in regex.Matches(command))
            {
                // The parameter group is tested first, so a match that sets more than one group is
                // treated as a parameter.
                if (match.Groups[Resources.ParamGroup].Success)
                {
                    if (false == this.ParseParamTag(match, commandSpecifier, parameters, valueType, valueIsArray,
                        defaultIntegerTag, defaultFloatTag, null, out message))
                    {
                        // The first failing field aborts the whole parse, and the partly filled
                        // specifier is discarded.
                        return null;
                    }
                }
                else if (match.Groups[Resources.RepCapNameTagGroup].Success)
                {
                    // As shown, ParseRepCapNameTag and ParseRepCapIndexTag always return true, so
                    // these branches return null only if that changes.
                    if (false == ParseRepCapNameTag(match, commandSpecifier))
                    {
                        return null;
                    }
                }
                else if (match.Groups[Resources.RepCapIndexTagGroup].Success)
                {
                    if (false == ParseRepCapIndexTag(match, commandSpecifier))
                    {
                        return null;
                    }
                }
            }

            return commandSpecifier;
        }

        /// <summary>
        /// Creates a new parameter tag containing default meta-information pertaining to a command.
        /// </summary>
        protected override IviComInstrumentCommandOrResponseParamTag CreateStringParamTag(
            IviComInstrumentCommandOrResponseStringParamTag defaultStringTag, bool isArray)
        {
            // defaultStringTag is not used here. Arrays default to a comma separator and scalars
            // to '\0'. A precision of 0 keeps the whole string and a width of 0 adds no padding.
            return new IviComInstrumentCommandStringParamTag
            {
                Alignment = InstrumentCommandParamAlignment.RightJustified,
                ListSeparator = isArray ? ',' : '\0',
                Precision = 0,
                Width = 0,
                QuoteHandling = InstrumentCommandQuoteHandling.None
            };
        }

        /// <summary>
        /// Creates a new parameter tag containing default meta-information pertaining to a command.
        /// </summary>
        protected override IviComInstrumentCommandOrResponseNumericParamTag CreateNumericParamTag(
            IviComInstrumentCommandOrResponseNumericParamTag defaultTag)
        {
            // The cast throws InvalidCastException if the default tag is not a command numeric
            // tag, so response tags must not reach this parser.
            return new IviComInstrumentCommandNumericParamTag(
                (IviComInstrumentCommandNumericParamTag)defaultTag);
        }

        /// <summary>
        /// Validates that an instrument command parameter is valid for commands.
        /// </summary>
        /// <param name="param">The parameter to validate.</param>
        /// <returns>True if parameter is valid, False otherwise.</returns>
        protected override bool ValidateParamDirection(IviComParameter param, out string message)
        {
            message = string.Empty;

            // Only Out parameters are rejected, because a command can only send values. Every
            // other direction passes.
            if (param.Direction == ParameterDirection.Out)
            {
                message = string.Format(CultureInfo.CurrentCulture, Resources.OutputParameterInCommandMessage(), param.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Processes a command's string type parameter format string.
        /// </summary>
        /// <param name="tagBase">Parameter tag that will contain the results of the parsing.</param>
        /// <param name="isArray">Passed true if this is an array type parameter, otherwise specify false.</param>
        /// <param name="message">A string containing error text from processing.</param>
        /// <returns>Returns true if the string type parameter format string was valid.</returns>
        protected override bool ParseStringParamFormat(IviComInstrumentCommandOrResponseStringParamTag tagBase, bool isArray, out string message)
        {
            IviComInstrumentCommandStringParamTag tag = (IviComInstrumentCommandStringParamTag)tagBase;
            message = string.Empty;

            // The whole format text must match. The error message quotes tag.Match.Value, the
            // field as it appeared in the command.
            Match match = Regex.Match(tag.Format, Resources.StringTagFormatPattern, RegexOptions.IgnorePatternWhitespace);

            if (false == match.Success)
            {
                message =
                    string.Format(CultureInfo.CurrentCulture, Resources.InvalidParamTagFormatMessage(), tag.Match.Value);
                return false;
            }

            // Only a leading '-' in this group changes the alignment. Anything else keeps the
            // right-justified default.
            if (match.Groups[Resources.AlignGroup].Success &&
                match.Groups[Resources.AlignGroup].Value.Trim()[0] == '-')
            {
                tag.Alignment = InstrumentCommandParamAlignment.LeftJustified;
            }

            if (match.Groups[Resources.WidthGroup].Success)
            {
                uint w;
                // A width that does not fit in a uint fails here with the width error instead of
                // throwing.
                if (false == uint.TryParse(match.Groups[Resources.WidthGroup].Value, out w))
                {
                    message =
                        string.Format(CultureInfo.CurrentCulture, Resources.InvalidWidthMessage(), tag.Match.Value);
                    return false;
                }
                else
                {
                    tag.Width = (int)w;
                }
            }

            if (match.Groups[Resources.PrecisionGroup].Success)
            {
                uint p;
                // The group includes the leading dot, which is stripped before parsing, so ".5"
                // gives a precision of 5.
                if (false == uint.TryParse(match.Groups[Resources.PrecisionGroup].Value.TrimStart('.'), out p))
                {
                    message =
                        string.Format(CultureInfo.CurrentCulture, Resources.InvalidPrecisionMessage(), tag.Match.Value);
                    return false;
                }
                else
                {
                    tag.Precision = (int)p;
                }
            }

            if (match.Groups[Resources.SeparatorGroup].Success)
            {
                // The separator may be written with parentheses and spaces around it. For example
                // "( ; )" gives ';'. Only the first remaining character is kept.
                char sep = match.Groups[Resources.SeparatorGroup].Value.Trim().TrimStart('(').TrimEnd(')').Trim()[0];

                // A separator makes sense only for arrays, so giving one on a scalar parameter is
                // an error.
                if (false == isArray)
                {
                    message =
                        string.Format(CultureInfo.CurrentCulture, Resources.ListSeparatorNeedsArrayMessage(), sep.ToString(),
                        tag.Match.Value);
                    return false;
                }
                else
                {
                    // -1 means no size was given. ToString writes a size only when it is greater
                    // than 0.
                    int size = -1;

                    if (match.Groups[Resources.SizeGroup].Success)
                    {
                        // int.Parse throws on text it cannot read instead of returning an error
                        // message.
                        size = int.Parse(match.Groups[Resources.SizeGroup].Value, CultureInfo.InvariantCulture);
                    }

                    tag.ListSeparator = sep;
                    tag.ArraySize = size;
                }
            }

            if (match.Groups[Resources.QuoteGroup].Success)
            {
                // If the first non-blank character is 'q' the value uses double quotes. Any other
                // character selects single quotes.
                tag.QuoteHandling =
                    match.Groups[Resources.QuoteGroup].Value.Trim()[0] == 'q' ?
                    InstrumentCommandQuoteHandling.DoubleQuotes : InstrumentCommandQuoteHandling.SingleQuotes;
            }

            return true;
        }

        /// <summary>
        /// Processes a command's numeric parameter format string.
        /// </summary>
        /// <param name="tagBase">Parameter tag that will contain the results of the parsing.</param>
        /// <param name="type">Type which will handle the parameter's value.</param>
        /// <param name="isArray">Pass true if this is an array type parameter, otherwise pass false.</param>
        /// <param name="message">A string containing error text from processing.</param>
        /// <returns>Returns true if the numeric parameter format string was valid.</returns>
        protected override bool ParseNumericParamFormat(IviComInstrumentCommandOrResponseNumericParamTag tagBase, IviComType type, bool isArray, out string message)
        {
            IviComInstrumentCommandNumericParamTag tag = (IviComInstrumentCommandNumericParamTag)tagBase;
            message = string.Empty;

            // The match result decides which of the four encodings is parsed below.
            Match match = Regex.Match(tag.Format, Resources.NumericTagFormatPattern, RegexOptions.IgnorePatternWhitespace);

            if (match.Success == false)
            {
                message =
                    string.Format(CultureInfo.CurrentCulture, Resources.InvalidParamTagFormatMessage(), tag.Match.Value);
                return false;
            }

            // The groups are tested in this order and only the first successful one is handled.
            if (match.Groups[Resources.AsciiGroup].Success)
            {
                return ParseNumericParamAsciiFormat(match, tag, type, isArray, out message);
            }
            else if (match.Groups[Resources.DefiniteGroup].Success)
            {
                return ParseNumericParamDefiniteBlockFormat(match, tag, type, isArray, out message);
            }
            else if (match.Groups[Resources.IndefiniteGroup].Success)
            {
                return ParseNumericParamIndefiniteBlockFormat(match, tag, type, isArray, out message);
            }
            else if (match.Groups[Resources.RawGroup].Success)
            {
                return ParseNumericParamRawBinaryFormat(match, tag, type, isArray, out message);
            }

            // If no encoding group matched, the format is accepted and the tag keeps the values it
            // was created with.
            return true;
        }

        /// <summary>
        /// Processes a command's numeric parameter format string for ascii style arguments.
        /// </summary>
        /// <param name="match">Regular expression match accessor.</param>
        /// <param name="tagBase">Parameter tag that will contain the results of the parsing.</param>
        /// <param name="type">Type which will handle the parameter's value.</param>
        /// <param name="isArray">Pass true if this is an array type parameter, otherwise pass false.</param>
        /// <param name="message">A string containing error text from processing.</param>
        /// <returns>Returns true if the numeric ascii parameter format string was valid.</returns>
        protected override bool ParseNumericParamAsciiFormat(Match match, IviComInstrumentCommandOrResponseNumericParamTag tagBase, IviComType type, bool isArray, out string message)
        {
            // The guard comes before the base call so that a null match fails with the same
            // exception here as in the base class.
            if (match == null)
            {
                throw new ArgumentNullException(Resources.MatchArgName);
            }

            // The base class handles the shared part of the format. The command-only flags, width
            // and precision are parsed only if it succeeds.
            bool success = base.ParseNumericParamAsciiFormat(match, tagBase, type, isArray, out message);

            if (success)
            {
                IviComInstrumentCommandNumericParamTag tag = (IviComInstrumentCommandNumericParamTag)tagBase;

                // These steps run in the order flags, width, precision, and stop at the first
                // failure. The flags step never sets message, so on that path the base message is
                // kept.
                if (success && match.Groups[Resources.FlagsGroup].Success)
                {
                    success = ParseNumericParamAsciiFormatFlags(match, tag);
                }

                if (success && match.Groups[Resources.WidthGroup].Success)
                {
                    success = ParseNumericParamAsciiFormatWidth(match, tag, out message);
                }

                if (success && match.Groups[Resources.PrecisionGroup].Success)
                {
                    success = ParseNumericParamAsciiFormatPrecision(match, tag, out message);
                }
            }

            return success;
        }

        /// <summary>
        /// Same rule as string precision: the leading dot is stripped and the value must fit in a
        /// uint.
        /// </summary>
        private static bool ParseNumericParamAsciiFormatPrecision(Match match, IviComInstrumentCommandNumericParamTag tag, out string message)
        {
            message = string.Empty;
            bool success = true;

            uint precision;
            if (false == uint.TryParse(match.Groups[Resources.PrecisionGroup].Value.TrimStart('.'), out precision))
            {
                message = string.Format(CultureInfo.CurrentCulture, Resources.InvalidPrecisionMessage(), tag.Match.Value);
                return false;
            }
            else
            {
                tag.Precision = (int)precision;
            }

            return success;
        }

        /// <summary>
        /// A width that does not fit in a uint yields the width error instead of an exception.
        /// </summary>
        private static bool ParseNumericParamAsciiFormatWidth(Match match, IviComInstrumentCommandNumericParamTag tag, out string message)
        {
            message = string.Empty;
            bool success = true;

            uint width;
            if (false == uint.TryParse(match.Groups[Resources.WidthGroup].Value, out width))
            {
                message = string.Format(CultureInfo.CurrentCulture, Resources.InvalidWidthMessage(), tag.Match.Value);
                return false;
            }
            else
            {
                tag.Width = (int)width;
            }

            return success;
        }

        /// <summary>
        /// As shown, this always returns true. Flags only change alignment, padding and sign.
        /// </summary>
        private static bool ParseNumericParamAsciiFormatFlags(Match match, IviComInstrumentCommandNumericParamTag tag)
        {
            bool success = true;
            string flags = match.Groups[Resources.FlagsGroup].Value;

            // Left justification takes precedence. When both it and the zero-padding flag are
            // present, padding is left unchanged.
            if (flags.Contains(Resources.MinusFlag))
            {
                tag.Alignment = InstrumentCommandParamAlignment.LeftJustified;
            }
            else if (flags.Contains(Resources.ZeroFlag))
            {
                tag.Padding = IviComInstrumentCommandParamPadding.Zeros;
            }

            // The sign flag is checked independently of alignment and padding.
            if (flags.Contains(Resources.PlusFlag))
            {
                tag.ForceLeadingSignChar = true;
            }

            return success;
        }

        /// <summary>
        /// Builds an index placeholder tag from the match and appends it to the specifier.
        /// </summary>
        private static bool ParseRepCapIndexTag(Match match, IviComInstrumentCommandSpecifier commandSpecifier)
        {
            bool success = true;

            InstrumentCommandRepCapIndexTag tag = new InstrumentCommandRepCapIndexTag();
            // The whole match is kept with the tag.
            tag.Capture = match;

            if (match.Groups[Resources.RepCapNameGroup].Success)
            {
                // The name is optional. A trailing dot is removed, and the name stays unset if the
                // group is absent.
                tag.RepCapName = match.Groups[Resources.RepCapNameGroup].Value.TrimEnd('.');
            }

            if (match.Groups[Resources.ModifierGroup].Success)
            {
                // Whitespace is removed first, so a modifier like "+ 1" becomes "+1" and parses to
                // an offset of 1.
                tag.FullModifier = EvneVex.Utility.StringUtility.RemoveWhiteSpace(match.Groups[Resources.ModifierGroup].Value);
                // int.Parse uses the current culture here and throws if the modifier is not an
                // integer.
                tag.Offset = int.Parse(tag.FullModifier);
            }

            // Tags are appended in the order they appear in the command.
            commandSpecifier.RepCapIndexTags.Add(tag);

            return success;
        }

        /// <summary>
        /// Builds a name placeholder tag. The trailing dot is trimmed from the name as in
        /// ParseRepCapIndexTag.
        /// </summary>
        private static bool ParseRepCapNameTag(Match match, IviComInstrumentCommandSpecifier commandSpecifier)
        {
            bool success = true;

            InstrumentCommandRepCapNameTag tag = new InstrumentCommandRepCapNameTag();
            tag.Capture = match;

            if (match.Groups[Resources.RepCapNameGroup].Success)
            {
                tag.RepCapName = match.Groups[Resources.RepCapNameGroup].Value.TrimEnd('.');
            }

            commandSpecifier.RepCapNameTags.Add(tag);

            return success;
        }
    }
}
