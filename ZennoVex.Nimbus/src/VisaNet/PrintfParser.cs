/*
 * Turns printf-style format strings, extended with IEEE 488 block, list, binary and quoted-string
 * specifiers, into a list of typed token objects. Parse runs one regular expression over the input
 * and, for each match, picks a handler by which named group succeeded. Each handler builds a token
 * and copies flags, width, length, precision, quoting or byte order from the match. Numeric and
 * binary handlers also resolve a .NET data type from the type code and size modifier. Every
 * handler appends its token to a shared list. ParseSpecifier wraps Parse for a single specifier,
 * and ToSpecifier renders a token back to text; the symbol defined here keeps the SuppressMessage
 * attributes, which are conditional on CODE_ANALYSIS, in the compiled output.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Diagnostics.CodeAnalysis;

namespace ZennoVex.Nimbus.VisaNet
{
    /// <summary>Parses printf format strings.</summary>
    public static class PrintfParser
    {
        /// <summary>Perses a printf format specifier into a <see cref="PrintfToken"/> object.</summary>
        /// <param name="specifier">The specifier string to parse.</param>
        /// <returns>The parsed specifier.</returns>
        /// <exception cref="ArgumentException">The specifier contains multiple tokens.</exception>
        /// <exception cref="FormatException">The specifier is formatted improperly.</exception>
        public static PrintfToken ParseSpecifier(string specifier)
        {
            // A null specifier makes Regex.Matches inside Parse throw ArgumentNullException before
            // any check here.
            IList<PrintfToken> tokens = Parse(specifier);

            // Only the first token is tested for validity. An empty result and a first token from
            // the unsupported type character branch both give FormatException. Example: "123"
            // matches no alternative of the pattern, so it yields zero tokens and throws here.
            if (tokens == null || tokens.Count == 0 || tokens[0] is PrintfInvalidToken)
            {
                throw new FormatException
                (
                    string.Format
                    (
                        CultureInfo.CurrentCulture,
                        FormatStringParserErrors.DoesNotDescribeType(),
                        specifier
                    )
                );
            }

            // This count test runs after the validity test, so two or more tokens throw
            // ArgumentException even when every one of them is valid.
            if (tokens.Count > 1)
            {
                throw new ArgumentException
                (
                    string.Format
                    (
                        CultureInfo.CurrentCulture,
                        FormatStringParserErrors.DescribesMultipleTypes(),
                        specifier
                    )
                );
            }
            // A lone valid token is returned as is, already carrying its resolved data type and
            // modifiers.
            return tokens[0];
        }

        /// <summary>Parses a printf-style format strings.</summary>
        /// <param name="format">The format string.</param>
        /// <returns>The parsed format string.</returns>
        /// <exception cref="FormatException">One or more specifiers in the format string is invalid.</exception>
        public static IList<PrintfToken> Parse(string format)
        {
            // Handlers append to this list in match order, so the token order mirrors the order of
            // specifiers in the format string.
            List<PrintfToken> tokens = new List<PrintfToken>();

            // Regex.Matches scans left to right and returns non-overlapping matches, so text that
            // no alternative matches is skipped and yields no token. At each position the
            // alternatives are tried in the order they are written, so "%%" is taken as a literal
            // before any specifier alternative is tried.
            foreach (Match match in RegexFormat.Matches(format))
            {
                // Skips zero-length matches so that they never reach a handler that indexes the
                // first character of a group.
                if (match.Length == 0)
                {
                    continue;
                }

                // Literal character handler.
                if (match.Groups["LiteralCharacters"].Success)
                {
                    // A "%%" pair becomes a literal token, built from the match alone.
                    HandleLiteral(match, tokens);
                }

                // IEEE 488 block.
                else if (match.Groups["Ieee488Block"].Success)
                {
                    // Only one named alternative can succeed per match, so at most one branch of
                    // this chain runs for each match.
                    HandleIeee488Block(match, tokens);
                }

                // IEEE 488 list of numeric entries.
                else if (match.Groups["Ieee488NumericList"].Success)
                {
                    // The numeric list path sets a repeat length and then shares the single-value
                    // numeric handling.
                    HandleIeee488NumericList(match, tokens);
                }

                // 488.2 raw binary data.
                else if (match.Groups["Ieee488RawData"].Success)
                {
                    // Raw data and raw binary specifiers both end in 'b'; the alternative that
                    // matched first in the pattern decides which handler builds the token.
                    HandleIeee488RawData(match, tokens);
                }

                // IEEE 488 raw binary block.
                else if (match.Groups["Ieee488RawBinary"].Success)
                {
                    HandleIeee488RawBinary(match, tokens);
                }

                // Character handler.
                else if (match.Groups["C"].Success)
                {
                    // The C alternative accepts only an uppercase 'C', and the pattern is
                    // case-sensitive, so a lowercase 'c' never arrives here.
                    HandleC(match, tokens);
                }

                // List of strings.
                else if (match.Groups["CategoricalList"].Success)
                {
                    HandleCategoricalList(match, tokens);
                }

                // Class handler.
                else if (match.Groups["CCC"].Success)
                {
                    // Likewise, only an uppercase 'S' reaches the CCC handler.
                    HandleCCC(match, tokens);
                }

                // Unsupported type character.
                else if (match.Groups["characters"].Success)
                {
                    // An unsupported type character becomes an invalid token instead of throwing.
                    // ParseSpecifier can then report it as a FormatException, and callers of Parse
                    // can inspect it.
                    HandleInvalidType(match, tokens);
                }

                // Unsupported type.
                else
                {
                    // Matches from alternatives with no branch here, such as escape sequences,
                    // time conversions, static types and the 488 block-type groups, end parsing
                    // with a FormatException that carries the matched text. Any tokens built so
                    // far are discarded.
                    throw new FormatException
                    (
                        string.Format
                        (
                            CultureInfo.CurrentCulture,
                            FormatStringParserErrors.UnknownReplacementFields(),
                            match.Value
                        )
                    );
                }
            }
            // The result is an array, so it has a fixed size: calling Add or Remove on the
            // returned list throws NotSupportedException.
            return tokens.ToArray();
        }

        /// <summary>Handles printing literal characters.</summary>
        /// <param name="match">The format effector match.</param>
        /// <param name="tokens">The tokens that we currently have.</param>
        private static void HandleLiteral(Match match, List<PrintfToken> tokens)
        {
            PrintfLiteralToken token = new PrintfLiteralToken(match);
            tokens.Add(token);
        }

        /// <summary>Handles expecting either a floating point (single, double, or longer size) or integer IEEE 488 block.</summary>
        /// <param name="match">The format effector match.</param>
        /// <param name="tokens">The tokens that we currently have.</param>
        private static void HandleIeee488Block(Match match, List<PrintfToken> tokens)
        {
            // All type, flag and size handling for a single numeric value happens in
            // HandleNumericCommon, which also appends the token.
            PrintfNumericToken token = new PrintfNumericToken(match);		
            HandleNumericCommon(match, tokens, token);
        }

        /// <summary>Handles expecting a list of IEEE 488 blocks.</summary>
        /// <param name="match">The format effector match.</param>
        /// <param name="tokens">The tokens that we currently have.</param>
        /// <exception cref="FormatException">The width modifier is formatted improperly.</exception>
        private static void HandleIeee488NumericList(Match match, List<PrintfToken> tokens)
        {
            // This token is passed below as a PrintfNumericToken, so it derives from that type and
            // gets the same type and size resolution, plus a Length.
            PrintfNumericListToken token = new PrintfNumericListToken(match);
			
            // I4488H holds the list length. "*" stores the variable-field marker; any other
            // capture is parsed with the invariant culture, and digits beyond the int range make
            // int.Parse throw OverflowException.
            if (match.Groups["I4488H"].Success)
            {
                if (match.Groups["I4488H"].Value == "*")
                {
                    // The variable-field marker records that the length was given as '*' rather
                    // than as a number.
                    token.Length = FormatStringToken.VariableFieldValue;
                }
                else
                {
                    token.Length = int.Parse(match.Groups["I4488H"].Value, CultureInfo.InvariantCulture);
                }
            }
			
            HandleNumericCommon(match, tokens, token);
        }

        /// <summary>Handles NR1 through the width common arguments.</summary>
        /// <param name="match">The format effector match.</param>
        /// <param name="tokens">The tokens that we currently have.</param>
        /// <param name="token">The numeric token.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private static void HandleNumericCommon(Match match, List<PrintfToken> tokens, PrintfNumericToken token)
        {
            // In every alternative routed here, typecode is a required single character, so index
            // 0 always exists.
            token.TypeCode = match.Groups["typecode"].Value[0];

            // Flags are tested by containment, so the order of characters inside the captured text
            // does not matter.
            if (match.Groups["flags"].Success)
            {
                if (match.Groups["flags"].Value.IndexOf('+') >= 0)
                {
                    token.ForceLeadingSign = true; // Force leading signs.
                }

                // '-' is checked before '0', so left justification wins. This matches standard
                // printf, where the 0 flag is ignored when the - flag is present.
                if (match.Groups["flags"].Value.IndexOf('-') >= 0)
                {
                    token.Alignment = PrintfAlignment.LeftJustified;
                }
                else if (match.Groups["flags"].Value.IndexOf('0') >= 0)
                {
                    // Zero padding is recorded only when no '-' was captured.
                    token.Padding = PrintfPadding.Zeroes;
                }
            }

            // Handle the 488 format extension of the alternative format flag.
            if (match.Groups["i488format"].Success)
            {
                // Index 1 is the letter after '#', because the group is '#' followed by exactly
                // one of Q, B, 1, 2, 3 or H. Each letter maps to one 488 numeric format. Example:
                // "#3" selects NR3.
                switch (match.Groups["i488format"].Value[1])
                {
                    case '1': 
                        token.Ieee488Format = FormatString488NumericFormat.NR1;
                        break;
						
                    case '2': 
                        token.Ieee488Format = FormatString488NumericFormat.NR2;
                        break;
						
                    case '3': 
                        token.Ieee488Format = FormatString488NumericFormat.NR3;
                        break;
						
                    case 'H': 
                        token.Ieee488Format = FormatString488NumericFormat.Hex;
                        break;
						
                    case 'Q': 
                        token.Ieee488Format = FormatString488NumericFormat.Octal;
                        break;
						
                    case 'B': 
                        token.Ieee488Format = FormatString488NumericFormat.Binary;
                        break;
                }
            }

            // Width, precision and sizemod are set only when their group captured. Otherwise the
            // token keeps its defaults.
            if (match.Groups["width"].Success)
            {
                if (match.Groups["width"].Value == "*")
                {
                    // '*' stores the variable-field marker in place of a fixed width.
                    token.Width = FormatStringToken.VariableFieldValue;
                }
                else
                {
                    // Digits too large for int make int.Parse throw OverflowException, which is
                    // not caught here.
                    token.Width = int.Parse(match.Groups["width"].Value, CultureInfo.InvariantCulture);
                }
            }

            if (match.Groups["precision"].Success)
            {
                if (match.Groups["precision"].Value == "*")
                {
                    // '*' stores the variable-field marker in place of a fixed precision.
                    token.Precision = FormatStringToken.VariableFieldValue;
                }
                else
                {
                    token.Precision = int.Parse(match.Groups["precision"].Value, CultureInfo.InvariantCulture);
                }
            }

            if (match.Groups["sizemod"].Success)
            {
                token.SizeModifier = match.Groups["sizemod"].Value;
            }

            // Every floating code resolves to double, whether the modifier is absent, l or L. Any
            // other modifier, such as h or ll, throws.
            if (IsFloatingPointNumberType(token.TypeCode))
            {
                // An absent modifier is detected by zero length, so this relies on the token's
                // SizeModifier starting as a non-null empty string.
                if (token.SizeModifier.Length == 0)
                {
                    token.DataType = typeof(double);
                }
                else if (token.SizeModifier == "l" || token.SizeModifier == "L")
                {
                    token.DataType = typeof(double);
                }
                else
                {
                    throw new FormatException
                    (
                        string.Format
                        (
                            CultureInfo.CurrentCulture,
                            FormatStringParserErrors.SizeModifierNotSupported(),
                            token.SizeModifier,
                            token.TypeCode
                        )
                    );
                }
            }
            else if (IsIntegerNumberType(token.TypeCode))
            {
                // Integer codes map by width: no modifier or l gives 32 bits, h or t gives 16
                // bits, and ll gives 64 bits. The signed codes c, d and i pick the signed types;
                // o, u, x and X pick the unsigned ones. Example: "%-lld" captures the flag "-",
                // the modifier "ll" (tried before "l") and the code 'd', so the token is
                // left-justified and typed long.
                if (token.SizeModifier.Length == 0)
                {
                    token.DataType = IsSignedIntegerType(token.TypeCode) ? typeof(int) : typeof(uint);
                }
                else if (token.SizeModifier == "h")
                {
                    token.DataType = IsSignedIntegerType(token.TypeCode) ? typeof(short) : typeof(ushort);
                }
                else if (token.SizeModifier == "t")
                {
                    // 't' is treated the same as 'h', giving 16-bit types.
                    token.DataType = IsSignedIntegerType(token.TypeCode) ? typeof(short) : typeof(ushort);				
                }
                else if (token.SizeModifier == "l")
                {
                    token.DataType = IsSignedIntegerType(token.TypeCode) ? typeof(int) : typeof(uint);
                }
                else if (token.SizeModifier == "ll")
                {
                    token.DataType = IsSignedIntegerType(token.TypeCode) ? typeof(long) : typeof(ulong);
                }
                else
                {
                    // Modifiers the pattern accepts but this chain does not map, such as hh, hj, z
                    // or L, throw with the modifier and the type code.
                    throw new FormatException
                    (
                        string.Format
                        (
                            CultureInfo.CurrentCulture,
                            FormatStringParserErrors.SizeModifierNotSupported(),
                            token.SizeModifier,
                            token.TypeCode
                        )
                    );
                }
            }
            else
            {
                // Codes that are neither floating nor integer end here; 's', which the block
                // alternative also accepts, is one of them.
                throw new FormatException
                (
                    string.Format
                    (
                        CultureInfo.CurrentCulture,
                        FormatStringParserErrors.NotSupported(),
                        token.TypeCode
                    )
                );
            }
            // Appending happens last, so a throw above leaves the list without a half-built token.
            tokens.Add(token);
        }

        /// <summary>Handles expecting an IEEE 488 binary block.</summary>
        /// <param name="match">The format effector match.</param>
        /// <param name="tokens">The tokens that we currently have.</param>
        /// <exception cref="FormatException">The width modifier is formatted improperly.</exception>
        private static void HandleIeee488RawBinary(Match match, List<PrintfToken> tokens)
        {
            // The pattern fixes this alternative's code to 'b', so the token needs no type code
            // check. It only reads the length, the byte order and the element size.
            PrintfRawBinaryToken token = new PrintfRawBinaryToken(match);
			
            if (match.Groups["I4488H"].Success)
            {
                if (match.Groups["I4488H"].Value == "*")
                {
                    token.Length = FormatStringToken.VariableFieldValue;
                }
                else
                {
                    token.Length = int.Parse(match.Groups["I4488H"].Value, CultureInfo.InvariantCulture);
                }
            }
			
            // '<' picks little-endian and '>' picks big-endian. With no endianness captured, the
            // token keeps its default ByteOrder.
            if (match.Groups["endianness"].Success)
            {
                if (match.Groups["endianness"].Value == "<")
                {
                    token.ByteOrder = ByteOrder.LittleEndian;
                }
                else if (match.Groups["endianness"].Value == ">")
                {
                    token.ByteOrder = ByteOrder.BigEndian;
                }
            }

            if (match.Groups["sizemod"].Success)
            {
                token.SizeModifier = match.Groups["sizemod"].Value;
            }

            // Element size comes only from the modifier: none gives byte, t gives ushort, l gives
            // uint and ll gives ulong. Example: "%<lb" yields a little-endian token with uint
            // elements.
            if (token.SizeModifier.Length == 0)
            {
                token.DataType = typeof(byte);
            }
            else if (token.SizeModifier == "t")
            {
                token.DataType = typeof(ushort);				
            }
            else if (token.SizeModifier == "l")
            {
                token.DataType = typeof(uint);
            }
            else if (token.SizeModifier == "ll")
            {
                token.DataType = typeof(ulong);
            }
            else
            {
                // Modifiers such as h, hh, hj or z pass the pattern but throw here. The message
                // uses the fixed type code text "I".
                throw new FormatException
                (
                    string.Format
                    (
                        CultureInfo.CurrentCulture,
                        FormatStringParserErrors.SizeModifierNotSupported(),
                        token.SizeModifier,
                        "I"
                    )
                );
            }

            tokens.Add(token);
        }

        /// <summary>Handles expecting an IEEE 488.2 binary data block.</summary>
        /// <param name="match">The format effector match.</param>
        /// <param name="tokens">The tokens that we currently have.</param>
        /// <exception cref="FormatException">The width modifier is formatted improperly.</exception>
        private static void HandleIeee488RawData(Match match, List<PrintfToken> tokens)
        {
            PrintfBinaryBlockToken token = new PrintfBinaryBlockToken(match);
			
            // 'B' selects an indefinite block. Any other code, which the pattern limits to 'b',
            // selects a definite one.
            if (match.Groups["typecode"].Value[0] == 'B')
            {
                token.BlockType = PrintfBinaryBlockType.Indefinite;
            }
            else
            {
                token.BlockType = PrintfBinaryBlockType.Definite;
            }
			
            // The length accepts '*' for the variable marker. Any other captured text goes to
            // int.Parse with the invariant culture.
            if (match.Groups["I4488H"].Success)
            {
                if (match.Groups["I4488H"].Value == "*")
                {
                    token.Length = FormatStringToken.VariableFieldValue;
                }
                else
                {
                    token.Length = int.Parse(match.Groups["I4488H"].Value, CultureInfo.InvariantCulture);
                }
            }

            if (match.Groups["sizemod"].Success)
            {
                token.SizeModifier = match.Groups["sizemod"].Value;
            }

            // Besides the integer sizes, this path maps u to float and g to double. The modifiers
            // ll, h, hh, hj and z are not mapped and throw.
            if (token.SizeModifier.Length == 0)
            {
                token.DataType = typeof(byte);
            }
            else if (token.SizeModifier == "t")
            {
                token.DataType = typeof(ushort);				
            }
            else if (token.SizeModifier == "l")
            {
                token.DataType = typeof(uint);
            }
            else if (token.SizeModifier == "u")
            {
                token.DataType = typeof(float);
            }
            else if (token.SizeModifier == "g")
            {
                token.DataType = typeof(double);
            }
            else
            {
                // The error message reports the captured type code text, 'b' or 'B'.
                throw new FormatException
                (
                    string.Format
                    (
                        CultureInfo.CurrentCulture,
                        FormatStringParserErrors.SizeModifierNotSupported(),
                        token.SizeModifier,
                        match.Groups["typecode"].Value
                    )
                );
            }
			
            tokens.Add(token);
        }

        /// <summary>Handles expecting a character.</summary>
        /// <param name="match">The format effector match.</param>
        /// <param name="tokens">The tokens that we currently have.</param>
        /// <exception cref="FormatException">The width modifier is formatted improperly.</exception>
        private static void HandleC(Match match, List<PrintfToken> tokens)
        {
            // A character token takes only alignment, width and precision from the match.
            PrintfCharacterToken token = new PrintfCharacterToken(match);
			
            // The C alternative admits no '0' or '+' flag, so any successful flags capture is
            // treated as left justification.
            if (match.Groups["flags"].Success)
            {
                token.Alignment = PrintfAlignment.LeftJustified;
            }

            if (match.Groups["width"].Success)
            {
                if (match.Groups["width"].Value == "*")
                {
                    token.Width = FormatStringToken.VariableFieldValue;
                }
                else
                {
                    token.Width = int.Parse(match.Groups["width"].Value, CultureInfo.InvariantCulture);
                }
            }

            if (match.Groups["precision"].Success)
            {
                if (match.Groups["precision"].Value == "*")
                {
                    token.Precision = FormatStringToken.VariableFieldValue;
                }
                else
                {
                    token.Precision = int.Parse(match.Groups["precision"].Value, CultureInfo.InvariantCulture);
                }
            }

            tokens.Add(token);
        }

        /// <summary>Handles expecting a list of strings.</summary>
        /// <param name="match">The format effector match.</param>
        /// <param name="tokens">The tokens that we currently have.</param>
        /// <exception cref="FormatException">The width modifier is formatted improperly.</exception>
        private static void HandleCategoricalList(Match match, List<PrintfToken> tokens)
        {
            // A categorical list match, whose code is 'c' or 's', uses the plain string token,
            // which carries no list Length.
            PrintfStringToken token = new PrintfStringToken(match);			
            HandleCCCCommon(match, tokens, token);
        }

        /// <summary>Handles expecting a list of strings as parameters.</summary>
        /// <param name="match">The format effector match.</param>
        /// <param name="tokens">The tokens that we currently have.</param>
        /// <exception cref="FormatException">The width modifier is formatted improperly.</exception>
        private static void HandleCCC(Match match, List<PrintfToken> tokens)
        {
            // This token is passed to HandleCCCCommon as a PrintfStringToken, so it inherits the
            // alignment, width, precision and quoting handling, and it adds a Length from I4488H.
            PrintfStringListToken token = new PrintfStringListToken(match);
			
            if (match.Groups["I4488H"].Success)
            {
                if (match.Groups["I4488H"].Value == "*")
                {
                    token.Length = FormatStringToken.VariableFieldValue;
                }
                else
                {
                    token.Length = int.Parse(match.Groups["I4488H"].Value, CultureInfo.InvariantCulture);
                }
            }

            HandleCCCCommon(match, tokens, token);
        }

        /// <summary>Handles CCC list formatters and single string formatters.</summary>
        /// <param name="match">The format effector match.</param>
        /// <param name="tokens">The tokens that we currently have.</param>
        /// <param name="token">The string token.</param>
        /// <exception cref="FormatException">The width modifier is formatted improperly.</exception>
        private static void HandleCCCCommon(Match match, List<PrintfToken> tokens, PrintfStringToken token)
        {
            // The CCC and categorical list alternatives admit only '-' as a flag, so a successful
            // capture means left justification.
            if (match.Groups["flags"].Success)
            {
                token.Alignment = PrintfAlignment.LeftJustified;
            }

            if (match.Groups["width"].Success)
            {
                if (match.Groups["width"].Value == "*")
                {
                    token.Width = FormatStringToken.VariableFieldValue;
                }
                else
                {
                    token.Width = int.Parse(match.Groups["width"].Value, CultureInfo.InvariantCulture);
                }
            }

            if (match.Groups["precision"].Success)
            {
                if (match.Groups["precision"].Value == "*")
                {
                    token.Precision = FormatStringToken.VariableFieldValue;
                }
                else
                {
                    token.Precision = int.Parse(match.Groups["precision"].Value, CultureInfo.InvariantCulture);
                }
            }

            // A ' or " after the type code selects quote handling with that character. With none
            // captured, the token keeps its default QuoteHandling.
            if (match.Groups["quoteflag"].Success)
            {
                if (match.Groups["quoteflag"].Value == "'")
                {
                    token.QuoteHandling = PrintfQuoteHandling.SingleQuotes;
                }
                else if (match.Groups["quoteflag"].Value == "\"")
                {
                    token.QuoteHandling = PrintfQuoteHandling.DoubleQuotes;
                }
            }
			
            // Both string paths append here, after every field has been set, so a parse failure
            // above adds nothing to the list.
            tokens.Add(token);
        }

        /// <summary>Handles expecting an unsupported type character.</summary>
        /// <param name="match">The format effector match.</param>
        /// <param name="tokens">The tokens that we currently have.</param>
        private static void HandleInvalidType(Match match, List<PrintfToken> tokens)
        {
            // Builds an invalid token instead of throwing. It keeps the modifiers and the type
            // code so callers can report which specifier was rejected.
            PrintfInvalidToken token = new PrintfInvalidToken(match);
            // otherspecs is a repeated group, so Value holds only its last capture, one character
            // from A or c. It is the empty string when the group never matched.
            token.Modifiers = match.Groups["otherspecs"].Value;
            token.TypeCode = match.Groups["typecode"].Value[0];
            tokens.Add(token);
        }

        /// <summary>Gets a specifier back from a token.</summary>
        /// <param name="oldSpecifier">The old specifier.</param>
        /// <param name="newToken">The new token with information to tranform it.</param>
        /// <returns>The new specifier.</returns>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public static string ToSpecifier(string oldSpecifier, PrintfToken newToken)
        {
            // Both arguments are null-checked before use, and the returned text is whatever the
            // token's own ToSpecifier produces.
            if (oldSpecifier == null)
            {
                throw new ArgumentNullException("oldSpecifier");
            }
            if (newToken == null)
            {
                throw new ArgumentNullException("newToken");
            }			
            return newToken.ToSpecifier();
        }

        /// <summary>Determines if a type code represents a floating point type.</summary>
        /// <param name="typeCode">The type code.</param>
        /// <returns>True if the code is for floating point, otherwise false.</returns>
        private static bool IsFloatingPointNumberType(char typeCode)
        {
            // IndexOf returns -1 for characters outside the set, so only e, E, f, F, g and G count
            // as floating codes.
            return "eEfFgG".IndexOf(typeCode) >= 0;
        }

        /// <summary>Determines if a type code represents an integer type.</summary>
        /// <param name="typeCode">The type code.</param>
        /// <returns>True if the code is for an integer, otherwise false.</returns>
        private static bool IsIntegerNumberType(char typeCode)
        {
            // 'c' counts as an integer code here, so a numeric 'c' resolves to an integer type
            // just as 'd' and 'i' do.
            return "cdiouxX".IndexOf(typeCode) >= 0;
        }

        /// <summary>Determines if a type code represents a signed integer type</summary>
        /// <param name="typeCode">The type code.</param>
        /// <returns>True if the code is signed, otherwise false.</returns>
        private static bool IsSignedIntegerType(char typeCode)
        {
            // The unsigned codes o, u, x and X fall outside this set, so HandleNumericCommon maps
            // them to uint, ushort or ulong.
            return "cdi".IndexOf(typeCode) >= 0;
        }

        /// <summary>The regular expression that provides the pattern for parsing printf-style format strings.</summary>
        static readonly Regex RegexFormat = new Regex(@"
		  (?<LiteralCharacters>\%\%)										  
		| (?'Ieee488Block'                                                  # `replacement field' group.
              \%                                                                # Starts with a percent sign.
              (?'flags'-|0|"+" "+@")?                                                       # Left and zero padding and alignment flags.
              (?<I4488H>\d+|\*|r)?                                              # Width modifier.
              (\.(?'precision'\d+|\*))?                                         # Precision modifier.
              (?'sizemod'(ll|hh|h|hj|l|t|z|L))?                                 # Argument size modifier.
              (?'typecode'[csdioxXufFeEgG])                                     # Primary conversion code with size modifier.
              )                                                                 # End of `replacement field' group.
          | (?'ieee488BlockType'                                                # 488 block types.  Affectors. Considered as `replacement fields' for our purposes.
              \%                                                                # Starts with a percent sign.
              (?'flags'-|0|" + " " + @")?                                                     # Left and zero padding and alignment flags.
              (?<I4488H>\d+|\*)?                                                # Width modifier applies to list multiplier.
              (\.(?'precision'\d+|\*))?                                         # Precision modifier.
              (?'sizemod'(ll|hh|h|hj|l|t|z|L))?                                 # Argument size modifier.
              (?'typecode'[ebBBHILGM])                                          # Primary conversion code with size modifier.	                                                        
              (?'i488format'\#[QB123H])?                                         # Alternative form code specifically for IEEE 488 block types.	                                                        
              )                                                                 # End of `replacement field' group. Part of next group.
          | (?'ieee488List'                                                     # Start of `IEEE 488' group.
              (?'ieee488ListSpecifier'                                          # Start of `488 list specifier' group.
                  \*                                                            # Possibly obtain list description from another argument.
                  )?                                                            # Thus making the ListFormatSpecification optional.
              (?'ieee488BlockType'                                              # Start of `488 block type' group within the list.
                  (?'flags'-|0|" + " " + @")?                                          # Left and zero padding and alignment flags.
                  (?'precision'\d+|\*)?                                         # Precision modifier.
                  (?'sizemod'(ll|hh|h|hj|l|t|z|L))?                             # Argument size modifier.
                  (?'typecode'[ebBBHILGM])                                      # Primary conversion code with size modifier.	                                                        
                  (?'i488format'\#[QB123H])?                                     # Alternative form code specifically for IEEE 488 block types.	                                                        
                  )                                                             # End of `488 block type' group within the list.
              )                                                                 # End of `IEEE 488' group.
          | %(?'Ieee488RawBinary'                                               # Raw binary format.
              (?'endianness'[<>])?                                              # Big vs. little-endian.
              (?'sizemod'(ll|hh|h|hj|l|t|z))?                                   # Argument size modifier.
              (?'flags'-|" + " " + @")?                                             # Left and zero padding and alignment flags.
              (?'typecode'b)                                                    # Primary conversion code with size modifier.
              (?'i488format'\#)?                                                 # Receive all available data.
              (?<I4488H>\d+|\*)?                                                # Width modifier applies to list multiplier.
              )                                                                 # End of `IEEE 488 raw binary' group.
          | %(?'Ieee488RawData'                                                   # 488.2 arbitrary data format.
              (?'sizemod'(ll|hh|h|hj|l|t|z|u|g))?                               # Argument size modifier.
              (?'typecode'[bB])                                                 # Primary conversion code with size modifier.
              (?<I4488H>\d+|\*|r)?                                              # Length specifier.  r means open ended.
              )                                                                 # End of `488.2 arbitrary data' group.
          | (?'escapesequences'		                                        # Escape sequences.
              \\                                                            
              ([ntvbrfa\\]|abc|[0-7]{1,3}|x[0-9a-fA-F]+))                       # Basic escape format.  Does not include trigraphs.
          | (?'timeformat'                                                      # Time formatting conversions.
              %(?'flags'-|0|" + " " + @")?                                      # Left and zero padding and alignment flags.
              (?'width'\d+|\*)?                                                 # Width modifier.
              (\.(?'precision'\d+|\*))?                                         # Used to limit the number of tokens (* or a number).
              (?'sizemod'(ll|hh|h|hj|l|t|z|L))?                                 # Argument size modifier.
              (?'typecode'[aAbBcDFHIjmMpSTUwWxXyYzZ%])                          # Primary conversion code with size modifier.	                                                        
              )
          | (?'staticTypes'                                                     # General variable data types respectively.
              \%                                                                # Starts with a percent sign.
              (?'flags'-" + " " + @")?                                          # Left and zero padding and alignment flags.
              (?'width'\d+|\*)?                                                 # Minimum width specifier.
              (?'precision'\.(?'pvalue'\d+|\*))?                                # Maximum width, throttling, or rounding specifier.
              (?'sizemod'(ll|hh|h|hj|l|t|z))?                                   # Argument size modifier.
              (?'typecode'[btcpni$queprsSaA])                                   # Primary conversion code with size modifier.	      <-- i$uetp variables.
              )
          | (?'CategoricalList'                                                 # Start of the Categorical list specifier.  Semantically equivalent to %CCC.
              %                                                                 # 488.2 specifier has % as start, not %s
              (?'flags'-|" + " " + @")?                                             # Left and zero padding and alignment flags.
              (?'width'\d+|\*)?                                                 # Width modifier.
              (\.(?'precision'\d+|\*))?                                         # Precision modifier.	              
              (?'typecode'[cs])                                                 # Use ,s not ,S like %CCC.
              (?'quoteflag'['""])?                                              # Whether to process ' or "" as part of the string.
              )
          | (?'Ieee488NumericList'                                              # Similar to `%CCC' but for list of IEEE 488 numbers.
              %
              (?'flags'-|0|\+)?                                                  # Left and zero padding and alignment flags.
              (?<I4488H>\d+|\*|r)?                                              # Width modifier.!!Length
              (\.(?'precision'\d+|\*))?                                         # Precision modifier.!!Precision
              (?'sizemod'(ll|hh|h|hj|l|t|z|L))?
              (?'typecode'[eEfFgGcCdiouxX])
              (?'i488format'\#[QB123H])?                                         # Alternative form code specifically for IEEE 488 block types.	    
              )
          | (?'C'                                                               # Only supports C not c because it is ambiguous.
              \%
              (?'flags'-|" + " " + @")?                                             # Left and zero padding and alignment flags.
              (?'width'\d+|\*)?                                                 # Width modifier.
              (\.(?'precision'\d+|\*))?                                         # Precision modifier.
              (?'sizemod'[lhL])?
              (?'typecode'[C])
              )
          | (?'CCC'                                                             # Only supports S not s because it is ambiguous.
              \%
              (?'flags'-|" + " " + @")?                                             # Left and zero padding and alignment flags.
              (?<I4488H>\d+|\*|r)?                                              # Width modifier.!!Length
              (\.(?'precision'\d+|\*))?                                         # Precision modifier.!!Precision
              (?'sizemod'[lhL])?
              (?'typecode'[S])
              (?'quoteflag'['""])?                                              # Whether to process ' or "" as part of the string.	                                                        
              ) 
          | (?'characters'
              \%
              (?'otherspecs'[Ac])*?
              (?'typecode'[ouxX])
              )
", RegexOptions.IgnorePatternWhitespace);
    }
}
