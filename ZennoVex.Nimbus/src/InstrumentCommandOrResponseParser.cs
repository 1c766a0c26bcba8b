using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using EvneVex.Utility;
using ZennoVex.Nimbus.VisaNet;

namespace ZennoVex.Nimbus {
    /// <summary>
    /// Interface for types that can parse instrument commands or responses.
    /// </summary>
    /// <typeparam name="TSpecifier">
    /// The type of object to parse the instrument command or response into.
    /// </typeparam>
    /// <typeparam name="TParamTag">
    /// The type of token used to represent the parameter tag in the command or response.
    /// </typeparam>
    /// <typeparam name="TFormatToken">
    /// The type of token used to represent the parameter tag format specification.
    /// </typeparam>
    /// <typeparam name="TParameter">
    /// The type of parameter that can be accessed by the command or response.
    /// </typeparam>
    /// <typeparam name="TValueType">
    /// The type that defines all of the <typeparamref name="TParameter"/> kinds.
    /// </typeparam>
    /// <typeparam name="TNumericToken">
    /// The type of format string token that represents numeric formats.
    /// </typeparam>
    /// <typeparam name="TStringToken">
    /// The type of format string token that represents string formats.
    /// </typeparam>
    public class InstrumentCommandOrResponseParser<TSpecifier, TParamTag, TFormatToken, TParameter, TValueType,
        TNumericToken, TStringToken>
        where TSpecifier : InstrumentCommandOrResponseSpecifier<TParamTag, TFormatToken, TParameter, TValueType,
            TNumericToken, TStringToken>, new()
        where TParamTag :
            InstrumentCommandOrResponseParamTag<TFormatToken, TParameter, TValueType, TNumericToken, TStringToken>, new()
        where TFormatToken : FormatStringToken
        where TParameter : Entity
        where TValueType : Entity
        where TNumericToken : FormatStringToken
        where TStringToken : FormatStringToken {
        #region Methods

        ///<summary>
        /// Checks if a specified instrument command or response is valid.
        ///</summary>
        ///<param name="command">The instrument command or response to validate.</param>
        ///<returns>A flag indicating whether the command or response is valid.</returns>
        public static bool TryParse(string command) {
            // Convenience overload that only reports whether the text parses.
            TSpecifier ignored;
            return TryParse(command, out ignored);
        }

        /// <summary>
        /// Parses an instrument command or response.
        /// </summary>
        /// <returns>
        /// A flag indicating whether the command or response could be parsed.
        /// </returns>
        public static bool TryParse(string command, out TSpecifier specifier) {
            if (command == null) {
                throw new ArgumentNullException(StringDecoder.Decode("ᓌᓘᓖᓖᓊᓗᓍ"));
            }

            string message;
            // Reports failure as null instead of throwing; the message is dropped here.
            specifier = Parse(command, out message);
            return specifier != null;
        }

        ///<summary>
        /// Parses an instrument command or response.
        ///</summary>
        ///<param name="command">The instrument command.</param>
        public static TSpecifier Parse(string command) {
            if (command == null) {
                throw new ArgumentNullException(StringDecoder.Decode("ᓌᓘᓖᓖᓊᓗᓍ"));
            }

            string ignored;
            TSpecifier result = Parse(command, out ignored);
            // Unlike TryParse, a malformed command throws, so use this only where failure is a
            // caller error.
            if (result == null) {
                throw new ArgumentException(String.Format(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓒᓗᓜᓝᓛᓞᓖᓎᓗᓝᒉᓌᓘᓖᓖᓊᓗᓍᒣᒉᓤᒙᓦ"),
                    command));
            }

            return result;
        }

        /// <summary>
        /// Parses instrument commands or responses and validates it against specified parameters.
        /// </summary>
        /// <param name="command">The instrument command or response to parse and validate.</param>
        /// <param name="parameters">Instrument command or response parameters to use during validation.</param>
        /// <param name="valueType">The value type of the instrument command or response's value parameter.</param>
        /// <param name="defaultIntegerFormat">The default printf format to use for integers.</param>
        /// <param name="defaultFloatFormat">The default printf format to use for floats.</param>
        /// <param name="defaultStringFormat">The default scanf string format to use for strings.</param>
        /// <param name="message">If parsing failed or additional validation failed, contains a message; otherwise empty.</param>
        /// <returns>An instrument command or response specifier object or null if the command or response is invalid.</returns>
        protected static TSpecifier InternalParseAndValidate(string command, IList<TParameter> parameters,
            TValueType valueType, TNumericToken defaultIntegerFormat, TNumericToken defaultFloatFormat,
            TStringToken defaultStringFormat, out string message) {
            // Parse runs first; tags are validated only when the text is well formed.
            message = String.Empty;

            TSpecifier result = Parse(command, out message);
            if (result != null) {
                // A null parameter list is treated as empty so each tag still runs its own checks.
                IList<TParameter> safeParams = parameters ?? new TParameter[0];
                // Stops at the first tag that fails and returns null, leaving that tag's message;
                // tags checked before it may already have been updated.
                foreach (TParamTag tag in result.ParamTags) {
                    if (!tag.ValidateAndUpdate(safeParams, valueType, defaultIntegerFormat, defaultFloatFormat,
                        defaultStringFormat, out message)) {
                        return null;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Parses the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="message">If the command was poorly formed, contains a descriptive message; otherwise empty.</param>
        /// <returns>The parsed instrument command or response.</returns>
        protected static TSpecifier Parse(string command, out string message) {
            message = String.Empty;

            TSpecifier specifier = new TSpecifier();

            // Tokens are taken in match order, and each match goes to the first group that
            // succeeded; a match with none of the groups makes the whole command invalid.
            foreach (Match match in paramTagsRegEx.Matches(command)) {
                if (match.Groups[StringDecoder.Decode("ᓙᓊᓛᓊᓖᒷᓊᓖᓎᒽᓊᓐ")].Success) {
                    if (!ParseParamTag(match, specifier, out message)) {
                        return null;
                    }
                }
                else if (match.Groups[StringDecoder.Decode("ᓛᓎᓙᓌᓊᓙᒷᓊᓖᓎᒽᓊᓐ")].Success) {
                    if (!ParseRepCapTag(match, specifier)) {
                        return null;
                    }
                }
                else if (match.Groups[StringDecoder.Decode("ᓛᓎᓙᓌᓊᓙᒲᓗᓍᓎᓡᒽᓊᓐ")].Success) {
                    if (!ParseRepCapIndexTag(match, specifier)) {
                        return null;
                    }
                }
                else if (match.Groups[StringDecoder.Decode("ᓕᓒᓝᓎᓛᓊᓕᒽᓘᓔᓎᓗ")].Success) {
                    if (!ParseTextToken(match, specifier)) {
                        return null;
                    }
                }
                else {
                    message = String.Format(
                        StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓒᓗᓜᓝᓛᓞᓖᓎᓗᓝᒉᓌᓘᓖᓖᓊᓗᓍᒣᒉᓤᒙᓦ"), command);
                    return null;
                }
            }

            return specifier;
        }

        /// <summary>
        /// Transforms all tokens in the specified command using the specified <paramref name="transform"/>.
        /// </summary>
        /// <param name="command">The command to transform.</param>
        /// <param name="transform">The transform function that transforms the matching tokens.</param>
        /// <returns>The transformed command.</returns>
        public static string Transform(string command, Func<InstrumentCommandOrResponseToken, string> transform) {
            return Transform(command, null, transform);
        }

        /// <summary>
        /// Transforms tokens that match the <paramref name="selector"/> in the specified command using the specified <paramref name="transform"/>.
        /// </summary>
        /// <param name="command">The command to transform.</param>
        /// <param name="selector">Boolean function that selects tokens to transform, or null to transform all tokens.</param>
        /// <param name="transform">The transform function that transforms the matching tokens.</param>
        /// <returns>The transformed command.</returns>
        public static string Transform(string command, Predicate<InstrumentCommandOrResponseToken> selector,
            Func<InstrumentCommandOrResponseToken, string> transform) {
            if (command == null) {
                throw new ArgumentNullException(StringDecoder.Decode("ᓌᓘᓖᓖᓊᓗᓍ"));
            }

            if (transform == null) {
                throw new ArgumentNullException(StringDecoder.Decode("ᓝᓛᓊᓗᓜᓏᓘᓛᓖ"));
            }

            // Parse throws on a malformed command, so Transform never returns text for invalid
            // input.
            return Parse(command).Transform(selector, transform);
        }

        /// <summary>
        /// Transforms all tokens of type <typeparamref name="TToken"/> in the specified command using the specified <paramref name="transform"/>.
        /// </summary>
        /// <param name="command">The command to transform.</param>
        /// <param name="transform">The transform function that transforms the matching tokens.</param>
        /// <returns>The transformed command.</returns>
        public static string Transform<TToken>(string command, Func<TToken, string> transform)
            where TToken : InstrumentCommandOrResponseToken {
            return Transform(command, null, transform);
        }

        /// <summary>
        /// Transforms tokens that match the <paramref name="selector"/> in the specified command using the specified <paramref name="transform"/>.
        /// </summary>
        /// <param name="command">The command to transform.</param>
        /// <param name="selector">Boolean function that selects tokens to transform, or null to transform all tokens.</param>
        /// <param name="transform">The transform function that transforms the matching tokens.</param>
        /// <returns>The transformed command.</returns>
        public static string Transform<TToken>(string command, Predicate<TToken> selector, Func<TToken, string> transform)
            where TToken : InstrumentCommandOrResponseToken {
            if (command == null) {
                throw new ArgumentNullException(StringDecoder.Decode("ᓌᓘᓖᓖᓊᓗᓍ"));
            }

            if (transform == null) {
                throw new ArgumentNullException(StringDecoder.Decode("ᓝᓛᓊᓗᓜᓏᓘᓛᓖ"));
            }

            return Parse(command).Transform(selector, transform);
        }

        private static bool ParseParamTag(Match match, TSpecifier specifier, out string message) {
            message = String.Empty;

            TParamTag paramTag = new TParamTag {
                Capture = match,
                ParamNameCapture = match.Groups[StringDecoder.Decode("ᓙᓊᓛᓊᓖᒷᓊᓖᓎ")].Captures[0]
            };

            if (match.Groups[StringDecoder.Decode("ᓏᓘᓛᓖᓊᓝ")].Success) {
                paramTag.FormatCapture = match.Groups[StringDecoder.Decode("ᓏᓘᓛᓖᓊᓝ")].Captures[0];
                TFormatToken specifierFormat;
                if (
                    !paramTag.TryParseFormat(paramTag.FormatCapture.Value.Trim(), out specifierFormat, out message)) {
                    return false;
                }

                paramTag.Format = specifierFormat;
            }

            specifier.ParamTags.Add(paramTag);

            return true;
        }

        private static bool ParseRepCapIndexTag(Match match, TSpecifier specifier) {
            bool result = true;

            InstrumentCommandRepCapIndexTag indexTag =
                new InstrumentCommandRepCapIndexTag() {Capture = match};

            if (match.Groups[StringDecoder.Decode("ᓛᓎᓙᓌᓊᓙᒷᓊᓖᓎ")].Success) {
                // Trailing dots are stripped from the name so it can be looked up on its own.
                indexTag.RepCapName = match.Groups[StringDecoder.Decode("ᓛᓎᓙᓌᓊᓙᒷᓊᓖᓎ")].Value.TrimEnd('.');
            }

            if (match.Groups[StringDecoder.Decode("ᓛᓎᓙᓌᓊᓙᒲᓗᓍᓎᓡᒶᓘᓍᓒᓏᓒᓎᓛ")].Success) {
                indexTag.FullModifier =
                    match.Groups[StringDecoder.Decode("ᓛᓎᓙᓌᓊᓙᒲᓗᓍᓎᓡᒶᓘᓍᓒᓏᓒᓎᓛ")].Value.RemoveWhiteSpace();
                // The modifier has its whitespace removed before Int32.Parse; text that is not an
                // integer or is out of range throws instead of returning false.
                indexTag.Offset = Int32.Parse(indexTag.FullModifier);
            }

            specifier.RepCapIndexTags.Add(indexTag);

            return result;
        }

        /// <summary>
        /// Always succeeds; the bool return keeps every token parser in one calling pattern.
        /// </summary>
        private static bool ParseRepCapTag(Match match, TSpecifier specifier) {
            bool result = true;

            InstrumentCommandRepCapNameTag theTag = new InstrumentCommandRepCapNameTag {Capture = match};
            if (match.Groups[StringDecoder.Decode("ᓛᓎᓙᓌᓊᓙᒷᓊᓖᓎ")].Success) {
                theTag.RepCapName = match.Groups[StringDecoder.Decode("ᓛᓎᓙᓌᓊᓙᒷᓊᓖᓎ")].Value.TrimEnd('.');
            }

            specifier.RepCapNameTags.Add(theTag);

            return result;
        }

        private static bool ParseTextToken(Capture capture, TSpecifier specifier) {
            specifier.TextTokens.Add(new InstrumentCommandTextToken {Capture = capture});
            return true;
        }

        #endregion

        /// <summary>
        /// Regular expression that splits a command or response into its tokens.
        /// </summary>
        private static readonly Regex paramTagsRegEx = new Regex(
            StringDecoder.Decode("ᑶᑳᑲᑲᒉᒉᒉᒉᒉᒉᒉᒉᒑᒨᒥᓛᓎᓙᓌᓊᓙᒷᓊᓖᓎᒽᓊᓐᒧᑶᑳᑲᑲᑲᒉᒉᒉᒉᒉᒉᒉᒉᓤᓅᓜᒓᒉᒑᒨᒥᓛᓎᓙᓌᓊᓙᒷᓊᓖᓎᒧᓅᓠᒔᒗᒒᒨᒉᓛᓌᓗᓊᓖᓎᒉᓅᓜᒓᓦᒒᒉᓥᑶᑳᑲᑶᑳᑲᑲᒉᒉᒉᒉᒉᒉᒉᒉᒑᒨᒥᓛᓎᓙᓌᓊᓙᒲᓗᓍᓎᓡᒽᓊᓐᒧᑶᑳᑲᑲᑲᒉᒉᒉᒉᒉᒉᒉᒉᓤᓅᓜᒓᒉᒑᒨᒥᓛᓎᓙᓌᓊᓙᒷᓊᓖᓎᒧᓅᓠᒔᒗᒒᒨᒉᓛᓌᓒᓗᓍᓎᓡᒉᓅᓜᒓᒉᒑᒨᒥᓛᓎᓙᓌᓊᓙᒲᓗᓍᓎᓡᒶᓘᓍᓒᓏᓒᓎᓛᒧᒑᓅᒔᓥᓅᒖᒒᓅᓜᒓᓅᓍᒔᒒᒨᒉᓅᓜᒓᒉᓦᒒᒉᓥᑶᑳᑲᑶᑳᑲᑲᒉᒉᒉᒉᒉᒉᒉᒉᒑᒨᒥᓙᓊᓛᓊᓖᒷᓊᓖᓎᒽᓊᓐᒧᑶᑳᑲᑲᑲᒉᒉᒉᒉᒉᒉᒉᒉᓤᓅᓜᒓᒉᒑᒨᒥᓙᓊᓛᓊᓖᒷᓊᓖᓎᒧᓅᓠᒔᒒᒉᒑᒣᒑᒨᒥᓏᓘᓛᓖᓊᓝᒧᓄᓇᓦᓆᒔᒒᒒᒨᒉᓅᓜᒓᓦᒒᒉᓥᑶᑳᑲᑲᑶᑳᑲᑲᒉᒉᒉᒉᒉᒉᒉᒉᒑᒨᒥᓕᓒᓝᓎᓛᓊᓕᒽᓘᓔᓎᓗᒧᑶᑳᑲᑲᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᓄᓇᓤᓦᓆᒔᒒᑶᑳᑶᑳᑲᑲᑲ"),
            RegexOptions.IgnorePatternWhitespace);
    }
}
