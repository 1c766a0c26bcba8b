/*
 * Turns a scanf-style format string into an ordered list of token objects by running one
 * alternation regex over it. Parse walks the matches left to right and picks the handler for
 * whichever top-level named group matched. Each handler builds a token from that match's captures,
 * fills in width, length, suppression, size and data type, and appends it to the list Parse owns.
 * The numeric and string handlers set their list-specific fields first and then finish in a shared
 * helper. ParseSpecifier wraps Parse and requires exactly one valid token.
 */
#define CODE_ANALYSIS

namespace ZennoVex.Nimbus.VisaNet {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text.RegularExpressions;
	using System.Diagnostics.CodeAnalysis;

	#pragma warning disable 1591

	/// <summary>
	/// Holds no mutable state: the pattern is built once, and each Parse call fills a fresh list.
	/// </summary>
	public static class ScanfParser {
		/// <summary>
		/// Alternatives are tried in the order written, and the first one that matches at a
		/// position wins. Several alternatives reuse the group names width, typeCode, partialSize
		/// and assignSuppress; only one alternative takes part in a given match, so those shared
		/// groups hold that alternative's captures. With IgnorePatternWhitespace the layout spaces
		/// are dropped, and '#' is written as '\#' so it stays literal instead of starting a
		/// comment.
		/// </summary>
		private static readonly Regex parsingPattern = new Regex(@"
		((?<regular>		[^%\s]+)
		|				 (?<formatNumeric>					%(?<assignSuppress>\*)?(?<width>[1-9][0-9]*)?(?<partialSize>[hl])?(?<typeCode>[diuoxXeEfFgGaA])(?<ieee488Format>1|2|3|H|Q|B)?)
		|				 (?<formatNumericList>				%(?<width>\*|[1-9][0-9]*)(\#(?<length>\*|[1-9][0-9]*))?(?<partialSize>[hl])?(?<typeCode>[diuoxXeEfFgGaA])(?<ieee488Format>1|2|3|H|Q|B)?)
		|				 (?<formatBinaryBlock>				%(?<assignSuppress>\*)?(?<width>[1-9][0-9]*)?(?<partialSize>ll|l)?(?<typeCode>b))
		|				 (?<formatRawBinary>				%(?<assignSuppress>\*)?(?<width>[1-9][0-9]*)?\#(?<byteOrder>bLE|bBE)?(?<partialSize>ll|l)?(?<typeCode>y))
		|				 (?<formatCharacter>				%(?<assignSuppress>\*)?(?<width>[1-9][0-9]*)?(?<typeCode>[cet]))
		|				 (?<formatStringWithWhiteSpace>		%(?<assignSuppress>\*)?(?<width>[1-9][0-9]*)?(?<charSet>\[\^?-?\]?[^\]]*\]))
		|				 (?<formatString>					%(?<assignSuppress>\*)?(?<width>[1-9][0-9]*)?(?<typeCode>s)?)
		|				 (?<formatStringList>				%(?<width>\*|[1-9][0-9]*)(\#(?<length>\*|[1-9][0-9]*))?(?<partialSize>l)?(?<typeCode>h)?(?<typeCode2>t)?(?<quoteHandling>q|Q)?)
		|				 (?<formatInvalid>					%(?<modifier>[-#hjltzqCEGHIOPQS0-9: ]+)(?<typeCode>.[hlt]?[kms]?|(?<charSet>\[.*?\])))
		)
		",
		RegexOptions.IgnorePatternWhitespace);

		/// <summary>
		/// Parses a single format specifier (like "%?[\t]d").
		/// </summary>
		public static ScanfToken ParseSpecifier(string specifier) {
			// Example: "%d" yields one numeric token, which is returned; "%d " does too, because
			// trailing whitespace produces no token.
			IList<ScanfToken> tokens = Parse(specifier);
			// An empty specifier yields zero tokens and ends up here, as does one whose first
			// token came from the invalid alternative; both checks run before the count check.
			if (tokens == null || tokens.Count == 0 || tokens[0] is ScanfInvalidToken) {
				throw new FormatException(string.Format(CultureInfo.InvariantCulture, FormatStringParserErrors.InvalidScanfSpecifier, specifier));
			} else if (tokens.Count > 1) {
				// Two or more tokens, as in "%d%d" or "V%d" (a literal followed by a numeric),
				// raise ArgumentException rather than FormatException.
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, FormatStringParserErrors.ExtraScanfSpecifiers, specifier));
			} else {
				return tokens[0];
			}
		}

		/// <summary>
		/// Returns the tokens in the order they appear in format, and an empty string returns an
		/// empty list. A FormatException or OverflowException from a handler stops parsing, and no
		/// partial list is returned.
		/// </summary>
		public static IList<ScanfToken> Parse(string format) {
			List<ScanfToken> tokens = new List<ScanfToken>();
			// Matches finds non-overlapping matches scanning left to right, and text that no
			// alternative matches, such as whitespace between specifiers, is skipped without a
			// token. So "%d %s" gives a numeric token and then a string token.
			foreach (Match match in parsingPattern.Matches(format)) {
				// I know this will never happen, however, the code analysis plugin 
				// thinks it might happen
				if (match.Length == 0) { continue; }

				// just pick the first one, since only one will ever match
				if (match.Groups["regular"].Success) { ParseRegularFormat(match, tokens); }
				else if (match.Groups["formatNumeric"].Success) { ParseNumericFormat(match, tokens); }
				else if (match.Groups["formatNumericList"].Success) { ParseNumericListFormat(match, tokens); }
				else if (match.Groups["formatBinaryBlock"].Success) { ParseBinaryBlockFormat(match, tokens); }
				else if (match.Groups["formatRawBinary"].Success) { ParseRawBinaryFormat(match, tokens); }
				else if (match.Groups["formatCharacter"].Success) { ParseCharacterFormat(match, tokens); }
				else if (match.Groups["formatString"].Success) { ParseStringFormat(match, tokens); }
				else if (match.Groups["formatStringList"].Success) { ParseStringListFormat(match, tokens); }
				else if (match.Groups["formatStringWithWhiteSpace"].Success) { ParseStringWithWhiteSpaceFormat(match, tokens); }
				else if (match.Groups["formatInvalid"].Success) { ParseInvalidFormat(match, tokens); }
				else {
					// Each top-level alternative in the pattern is a named group tested above, so
					// this branch is reached only when a match succeeds with none of them.
					throw new FormatException(string.Format(CultureInfo.CurrentCulture, FormatStringParserErrors.ProgrammingException, match.Value));
				}
			}
			return tokens;
		}

		#region Regular Expression Parser Methods

		/// <summary>
		/// A literal run stops at '%' and at whitespace, so "A B" gives two literal tokens and
		/// "V=%d" gives the literal "V=" followed by a numeric token.
		/// </summary>
		private static void ParseRegularFormat(Match m, List<ScanfToken> tokens) {
			// In here, we have a regular text portion of the format specifier.
			ScanfLiteralToken token = new ScanfLiteralToken(m);
			tokens.Add(token);
		}

		private static void ParseNumericFormat(Match m, List<ScanfToken> tokens) {
			// In here, we have a fixed-width numeric format specifier (%[*][width][h|l]type[ieee488]).
			ScanfNumericToken token = new ScanfNumericToken(m);
			PreParseNumericFormatInternal(m, tokens, token);
		}

		/// <summary>
		/// Example: in "%10#4hd" the fixed-width alternative fails at '#', and this one captures
		/// width 10, length 4, size h and code d. Length is set here, before the shared helper adds
		/// the token.
		/// </summary>
		private static void ParseNumericListFormat(Match m, List<ScanfToken> tokens) {
			// In here, we have a variable-width numeric format specifier (%[*][width][h|l]type[ieee488]).
			#pragma warning disable 618
			ScanfNumericListToken token = new ScanfNumericListToken(m);
			#pragma warning restore 618
			// A '*' length becomes the variable-field marker; otherwise the digits are parsed with
			// the invariant culture, so "4" gives 4.
			if (m.Groups["length"].Success) { 
				if (m.Groups["length"].Value == "*") {
					token.Length = FormatStringToken.VariableFieldValue;
				} else {
					token.Length = int.Parse(m.Groups["length"].Value, CultureInfo.InvariantCulture);
				}
			}
			PreParseNumericFormatInternal(m, tokens, token);
		}

		/// <summary>
		/// Fills the fields common to both numeric token kinds, maps the type code plus size
		/// modifier to a CLR type, and only then appends the token, so a mismatch throws before
		/// anything is added. Example: "%*10ld" gives SuppressAssignment true, Width 10,
		/// SizeModifier "l" and, since 'd' is signed, DataType int.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static void PreParseNumericFormatInternal(Match m, List<ScanfToken> tokens, ScanfNumericToken token) {
			// this code is shared between fixed-width and variable-width numeric format specifiers.
			token.TypeCode = m.Groups["typeCode"].Value[0];
			if (m.Groups["assignSuppress"].Success) { token.SuppressAssignment = true; }
			// The pattern limits this capture to 1, 2, 3, H, Q or B, so the switch covers every
			// value it can receive.
			if (m.Groups["ieee488Format"].Success) {
				switch (m.Groups["ieee488Format"].Value[0]) {
					case '1': token.Ieee488Format = FormatString488NumericFormat.NR1; break;
					case '2': token.Ieee488Format = FormatString488NumericFormat.NR2; break;
					case '3': token.Ieee488Format = FormatString488NumericFormat.NR3; break;
					case 'H': token.Ieee488Format = FormatString488NumericFormat.Hex; break;
					case 'Q': token.Ieee488Format = FormatString488NumericFormat.Octal; break;
					case 'B': token.Ieee488Format = FormatString488NumericFormat.Binary; break;
				}
			}
			// Width digits start at 1-9, so a zero width never appears; a width too large for int,
			// such as 3000000000, makes int.Parse throw OverflowException.
			if (m.Groups["width"].Success) { 
				if (m.Groups["width"].Value == "*") {
					token.Width = FormatStringToken.VariableFieldValue;
				} else {
					token.Width = int.Parse(m.Groups["width"].Value, CultureInfo.InvariantCulture);
				}
			}

			if (m.Groups["partialSize"].Success) { token.SizeModifier = m.Groups["partialSize"].Value; }

			// The numeric regex allows the integer codes (d, i, u, o, x, X) and the floating-point
			// codes (a, A, e, E, f, F, g, G); any other code falls through to UnknownNumericType.
			if (IsFloatingPointConversion(token.TypeCode)) {
				// Example: "%f" selects float and "%lf" selects double, while "%hf" carries size
				// "h" and throws TypeMismatch.
				if (token.SizeModifier.Length == 0) { // %[widthqsmod]e
					token.DataType = typeof(float);
				} else if (token.SizeModifier == "l" || token.SizeModifier == "L") { // %[widthqsmod]{l,L}e
					token.DataType = typeof(double);
				} else {
					throw new FormatException(string.Format(CultureInfo.CurrentCulture, 
						FormatStringParserErrors.TypeMismatch, token.SizeModifier, token.TypeCode));
				}
			} else if (IsIntegerConversion(token.TypeCode)) {
				// With no size, 'd', 'i' and 'o' give int, and 'u', 'x' and 'X' give uint.
				// Likewise "%hx" gives ushort and "%ld" gives int, since 'l' maps to the 32-bit
				// types here.
				if (token.SizeModifier.Length == 0) { // %[widthqsmod]d or %[widthqmod]i
					token.DataType = (IsSigned(token.TypeCode)) ? typeof(int) : typeof(uint);
				} else if (token.SizeModifier == "h") { // %[widthqsmod]h{d|i|u|o|x}	
					// An "h" modifier maps to the two-byte types here, as ViInt16 takes "h", and
					// "hh" to the one-byte types below.
					token.DataType = (IsSigned(token.TypeCode)) ? typeof(short) : typeof(ushort);
				} else if (token.SizeModifier == "hh") { // %[widthqsmod]hh{d|i|u|o|x}	
					token.DataType = (IsSigned(token.TypeCode)) ? typeof(sbyte) : typeof(byte);
				} else if (token.SizeModifier == "l") { // %[widthqsmod]l{d|i|u|o|x}	
					token.DataType = (IsSigned(token.TypeCode)) ? typeof(int) : typeof(uint);
				} else if (token.SizeModifier == "ll") { // %[widthqsmod]ll{d|u|o|x}
					token.DataType = (IsSigned(token.TypeCode)) ? typeof(long) : typeof(ulong);
				} else {
					throw new FormatException(string.Format(CultureInfo.CurrentCulture, 
						FormatStringParserErrors.TypeMismatch, token.SizeModifier, token.TypeCode));
				}
			} else {
				// Reached for any type code that is in neither recognition list; the message
				// includes that code.
				throw new FormatException(string.Format(CultureInfo.CurrentCulture, 
					FormatStringParserErrors.UnknownNumericType, token.TypeCode));
			}
			
			// store what we found in a nice and useful place
			tokens.Add(token);
		}

		/// <summary>
		/// Example: the pattern tries "ll" before "l", so "%llb" captures size "ll" and gives uint,
		/// "%lb" gives ushort and "%b" gives byte.
		/// </summary>
		private static void ParseBinaryBlockFormat(Match m, List<ScanfToken> tokens) {
			ScanfBinaryBlockToken token = new ScanfBinaryBlockToken(m);

			if (m.Groups["assignSuppress"].Success) { token.SuppressAssignment = true; }

			if (m.Groups["length"].Success) {
				if (m.Groups["length"].Value == "*") {
					token.Length = FormatStringToken.VariableFieldValue;
				} else {
					token.Length = int.Parse(m.Groups["length"].Value, CultureInfo.InvariantCulture);
				}
			}

			if (m.Groups["partialSize"].Success) { token.SizeModifier = m.Groups["partialSize"].Value; }

			if (token.SizeModifier.Length == 0) {
				token.DataType = typeof(byte);
			} else if (token.SizeModifier == "l") {
				token.DataType = typeof(ushort);
			} else if (token.SizeModifier == "ll") {
				token.DataType = typeof(uint);
			} else if (token.SizeModifier == "hf") {
				token.DataType = typeof(float); // floating point
			} else if (token.SizeModifier == "hlf") {
				token.DataType = typeof(double);  // floating point
			} else {
				throw new FormatException(string.Format(CultureInfo.CurrentCulture, 
					FormatStringParserErrors.TypeMismatch, token.SizeModifier, m.Groups["typeCode"].Value));
			}

			tokens.Add(token);
		}

		/// <summary>
		/// Builds a raw binary token from "%[*][width]#[bLE|bBE][l|ll]y". For example, "%4#bBEly"
		/// gives BigEndian and, from size "l", ushort.
		/// </summary>
		private static void ParseRawBinaryFormat(Match m, List<ScanfToken> tokens) {
			ScanfRawBinaryToken token = new ScanfRawBinaryToken(m);

			if (m.Groups["assignSuppress"].Success) { token.SuppressAssignment = true; }

			if (m.Groups["length"].Success) {
				if (m.Groups["length"].Value == "*") {
					token.Length = FormatStringToken.VariableFieldValue;
				} else {
					token.Length = int.Parse(m.Groups["length"].Value, CultureInfo.InvariantCulture);
				}
			}

			// When there is no byte-order capture, ByteOrder keeps whatever value the constructor
			// set.
			if (m.Groups["byteOrder"].Success) {
				// The byteOrder group captures "bLE" or "bBE", without the '#'.
				if (m.Groups["byteOrder"].Value == "bLE") {
					token.ByteOrder = ByteOrder.LittleEndian;
				} else if (m.Groups["byteOrder"].Value == "bBE") {
					token.ByteOrder = ByteOrder.BigEndian;
				}
			}

			if (m.Groups["partialSize"].Success) { token.SizeModifier = m.Groups["partialSize"].Value; }

			if (token.SizeModifier.Length == 0) {
				token.DataType = typeof(byte);
			} else if (token.SizeModifier == "l") {
				token.DataType = typeof(ushort);
			} else if (token.SizeModifier == "ll") {
				token.DataType = typeof(uint);
			} else if (token.SizeModifier == "#b") {
				token.DataType = typeof(ulong);
			} else {
				throw new FormatException(string.Format(CultureInfo.CurrentCulture, 
					FormatStringParserErrors.TypeMismatch, token.SizeModifier, m.Groups["typeCode"].Value));
			}

			tokens.Add(token);
		}

		/// <summary>
		/// Example: "%*5t" sets suppression, EndOfInput as the stop character, and Width 5; a 'c'
		/// code leaves StopCharacter as the constructor set it.
		/// </summary>
		private static void ParseCharacterFormat(Match m, List<ScanfToken> tokens) {
			ScanfCharacterToken token = new ScanfCharacterToken(m);

			if (m.Groups["assignSuppress"].Success) { token.SuppressAssignment = true; }

			// The character pattern requires its type code, so Value[0] always exists.
			if (m.Groups["typeCode"].Value[0] == 't') {
				token.StopCharacter = ScanfStopCharacter.EndOfInput;
			} else if (m.Groups["typeCode"].Value[0] == 'T') {
				token.StopCharacter = ScanfStopCharacter.Linefeed;
			}

			if (m.Groups["width"].Success) {
				if (m.Groups["width"].Value == "*") {
					token.Width = FormatStringToken.VariableFieldValue;
				} else {
					token.Width = int.Parse(m.Groups["width"].Value, CultureInfo.InvariantCulture);
				}
			}

			tokens.Add(token);
		}

		/// <summary>
		/// Handles "%s" and "%*10s"; a bare '%' at the end of the format also lands here, because
		/// the string alternative makes its 's' optional.
		/// </summary>
		private static void ParseStringFormat(Match m, List<ScanfToken> tokens) {
			ScanfStringNoWhiteSpaceToken token = new ScanfStringNoWhiteSpaceToken(m);
			PreParseStringFormatInternal(m, tokens, token);
		}

		/// <summary>
		/// Example: "%20[^,]" gives Width 20 and CharacterSet "[^,]" with the brackets kept. The
		/// set pattern lets ']' come first, so "%[]x]" keeps "[]x]" whole.
		/// </summary>
		private static void ParseStringWithWhiteSpaceFormat(Match m, List<ScanfToken> tokens) {
			ScanfStringWithWhiteSpaceToken token = new ScanfStringWithWhiteSpaceToken(m);

			if (m.Groups["assignSuppress"].Success) { token.SuppressAssignment = true; }

			if (m.Groups["width"].Success) {
				if (m.Groups["width"].Value == "*") {
					token.Width = FormatStringToken.VariableFieldValue;
				} else {
					token.Width = int.Parse(m.Groups["width"].Value, CultureInfo.InvariantCulture);
				}
			}
			token.CharacterSet = m.Groups["charSet"].Value;

			tokens.Add(token);
		}

		/// <summary>
		/// Sets Length from the '#length' capture before the shared helper reads width and quote
		/// handling and appends the token.
		/// </summary>
		private static void ParseStringListFormat(Match m, List<ScanfToken> tokens) {
			#pragma warning disable 618
			ScanfStringListToken token = new ScanfStringListToken(m);
			#pragma  warning restore 618
			if (m.Groups["length"].Success) {
				if (m.Groups["length"].Value == "*") {
					token.Length = FormatStringToken.VariableFieldValue;
				} else {
					token.Length = int.Parse(m.Groups["length"].Value, CultureInfo.InvariantCulture);
				}
			}
			PreParseStringFormatInternal(m, tokens, token);
		}

		/// <summary>
		/// Quote handling is read only when the matched alternative has that group, and either 'q'
		/// or 'Q' gives Quoted; the token is appended last.
		/// </summary>
		private static void PreParseStringFormatInternal(Match m, List<ScanfToken> tokens, ScanfStringNoWhiteSpaceToken token) {
			// this code is shared between fixed-width string format specifiers and variable-width string format specifiers.
			if (m.Groups["assignSuppress"].Success) { token.SuppressAssignment = true; }

			if (m.Groups["width"].Success) {
				if (m.Groups["width"].Value == "*") {
					token.Width = FormatStringToken.VariableFieldValue;
				} else {
					token.Width = int.Parse(m.Groups["width"].Value, CultureInfo.InvariantCulture);
				}
			}

			if (m.Groups["quoteHandling"].Success) {
				if (m.Groups["quoteHandling"].Value == "q" || m.Groups["quoteHandling"].Value == "Q") {
					token.QuoteHandling = ScanfQuoteHandling.Quoted;
				}
			}
			
			tokens.Add(token);
		}

		/// <summary>
		/// Keeps the modifier text along with either a single type code or the whole type capture.
		/// </summary>
		private static void ParseInvalidFormat(Match m, List<ScanfToken> tokens) {
			ScanfInvalidToken token = new ScanfInvalidToken(m);
			token.Modifiers = m.Groups["modifier"].Value;
			// A one-character capture such as 'd' becomes TypeCode; anything longer, whether a
			// bracketed set like "[a-z]" or a code with suffixes like "dk", is stored whole in
			// CharSet.
			if (m.Groups["typeCode"].Length == 1) { // this is a single typeCode
				token.TypeCode = m.Groups["typeCode"].Value[0];
			} else { // this is a charSet
				token.CharSet = m.Groups["typeCode"].Value;
			}
			tokens.Add(token);
		}

		#endregion

		#region Type recognition

		/// <summary>
		/// These three lists decide both which numeric branch is taken and the signedness of the
		/// type.
		/// </summary>
		private static bool IsFloatingPointConversion(char c) {
			return "aAefFgG".IndexOf(c) >= 0;
		}

		/// <summary>
		/// 'd', 'i' and 'o' count as signed here, so "%o" gives int and "%ho" gives short.
		/// </summary>
		private static bool IsSigned(char c) {
			return "dio".IndexOf(c) >= 0;
		}

		private static bool IsIntegerConversion(char c) {
			return "diuoxX".IndexOf(c) >= 0;
		}

		#endregion
	}

	#pragma warning restore 1591
}
