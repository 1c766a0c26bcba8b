using System;
using System.Text;
using System.Text.RegularExpressions;

namespace ZennoVex.Nimbus.VisaNet
{
    /// <summary>
    /// Represents a binary floating point printf token.
    /// </summary>
    public class PrintfRawBinaryToken : PrintfBinaryToken
    {
        public PrintfRawBinaryToken(Match match)
            : base(PrintfTokenType.RawBinary, match)
        {
            this.SizeModifier = string.Empty;
        }

        /// <summary>
        /// Gets/sets the size modifier stored in this instance.
        /// </summary>
        /// <remarks>A size modifier may be necessary for distinguishing between float and
        /// double parameters.</remarks>
        public string SizeModifier { get; set; }

        public bool SizeModifierIsUnspecified
        {
            get { return this.SizeModifier.Length == 0; }
        }

        public override string ToSpecifier()
        {
            var builder = new StringBuilder();

            builder.Append('%');

            if (this.LengthIsVariable)
                builder.Append('*');
            else if (this.Length >= 0)
                builder.Append(this.Length);

            if (this.ByteOrder == ByteOrder.LittleEndian)
                builder.Append("!ol");

            if (!this.SizeModifierIsUnspecified)
                builder.Append(this.SizeModifier);

            builder.Append('y');

            return builder.ToString();
        }
    }

    /// <summary>
    /// Represents a C-style format specifier (e.g., '%s', '%10c', '%*s', etc.) which appears
    /// in an IVI-COM format string in the message-based IO layer.
    /// </summary>
    public class PrintfStringToken : PrintfCharacterToken
    {
        public PrintfStringToken(Match match)
            : this(PrintfTokenType.String, match)
        { }

        protected PrintfStringToken(
            PrintfTokenType type,
            Match match)
            : base(type, match)
        {
            this.QuoteHandling = PrintfQuoteHandling.None;
        }

        public PrintfQuoteHandling QuoteHandling { get; set; }

        public override string ToSpecifier()
        {
            var builder = new StringBuilder();

            builder.Append('%');

            if (this.Alignment == PrintfAlignment.LeftJustified)
                builder.Append('-');

            if (!this.WidthIsUnspecified)
            {
                if (this.WidthIsVariable)
                    builder.Append('*');
                else
                    builder.Append(this.Width);
            }

            if (!this.PrecisionIsUnspecified)
            {
                if (this.PrecisionIsVariable)
                    builder.Append(".*");
                else
                {
                    builder.Append('.');
                    builder.Append(this.Precision);
                }
            }

            if (this.QuoteHandling == PrintfQuoteHandling.SingleQuotes)
                builder.Append('q');
            else if (this.QuoteHandling == PrintfQuoteHandling.DoubleQuotes)
                builder.Append('Q');

            builder.Append('s');

            return builder.ToString();
        }
    }

    /// <summary>
    /// Represents a C-style format specifier (e.g., '%s', '%10c', '%*s', etc.) which appears
    /// in an IVI-COM format string in the message-based IO layer.
    /// </summary>
    public class PrintfStringListToken : PrintfStringToken, IPrintfArrayToken
    {
        public PrintfStringListToken(Match match)
            : this(PrintfTokenType.StringList, match)
        { }

        protected PrintfStringListToken(
            PrintfTokenType type,
            Match match)
            : base(type, match)
        {
            this.Length = FormatStringToken.UnspecifiedFieldValue;
        }

        public override string ToSpecifier()
        {
            var builder = new StringBuilder();

            builder.Append('%');

            if (this.Alignment == PrintfAlignment.LeftJustified)
                builder.Append('-');

            if (!this.WidthIsUnspecified)
            {
                if (this.WidthIsVariable)
                    builder.Append('*');
                else
                    builder.Append(this.Width);
            }

            if (!this.PrecisionIsUnspecified)
            {
                if (this.PrecisionIsVariable)
                    builder.Append(".*");
                else
                {
                    builder.Append('.');
                    builder.Append(this.Precision);
                }
            }

            builder.Append(',');

            if (!this.LengthIsUnspecified)
            {
                if (this.LengthIsVariable)
                    builder.Append('*');
                else
                    builder.Append(this.Length);
            }

            if (this.QuoteHandling == PrintfQuoteHandling.SingleQuotes)
                builder.Append('q');
            else if (this.QuoteHandling == PrintfQuoteHandling.DoubleQuotes)
                builder.Append('Q');

            builder.Append('s');

            return builder.ToString();
        }

        #region IPrintfArrayTokenMembers

        /// <summary>
        /// Gets/sets the length specified or calculated for this token.
        /// </summary>
        /// <remarks>This value will be -2 when represents and unspecified
        /// length.</remarks>
        public long Length { get; set; }

        public bool LengthIsUnspecified { get { return this.Length == FormatStringToken.UnspecifiedFieldValue; } }

        public bool LengthIsVariable { get { return this.Length == FormatStringToken.VariableFieldValue; } }

        #endregion // IPrintfArrayTokenMembers
    }
    // ScanfToken is built from VisaNet/ScanfToken.cs.

    public abstract class ScanfBinaryToken : ScanfToken, IScanfArrayToken
    {
        protected ScanfBinaryToken(
            ScanfTokenType type,
            Match match)
            : base(type, match)
        {
            this.Length = FormatStringToken.UnspecifiedFieldValue;
            this.SizeModifier = string.Empty;

            this.ByteOrder = ByteOrder.BigEndian;
        }

        #region IScanfBinaryTokenMembers

        public Type DataType { get; internal set; }

        public ByteOrder ByteOrder { get; set; }

        public string SizeModifier { get; set; }

        public bool SizeModifierIsUnspecified { get { return this.SizeModifier.Length == 0; } }

        public long Length { get; set; }

        public bool LengthIsUnspecified
        {
            get
            {
                return this.Length == FormatStringToken.UnspecifiedFieldValue;
            }
        }

        public bool LengthIsVariable
        {
            get
            {
                return this.Length == FormatStringToken.VariableFieldValue;
            }
        }

        #endregion // IScanfBinaryTokenMembers
    }

    public class ScanfBinaryBlockToken : ScanfBinaryToken
    {
        public ScanfBinaryBlockToken(Match match)
            : base(ScanfTokenType.BinaryBlock, match)
        {
            this.DataType = typeof(byte);
            this.SizeModifier = string.Empty;
        }

        #region IScanfBinaryTokenMembers

        public bool IsIntegerDataType { get { return !this.IsFloatDataType; } }

        public bool IsFloatDataType
        {
            get
            {
                return this.DataType == typeof(float) || this.DataType == typeof(double);
            }
        }

        #endregion // IScanfBinaryTokenMembers

        public override string ToSpecifier()
        {
            var builder = new StringBuilder();

            builder.Append('%');

            if (this.SuppressAssignment)
                builder.Append('*');

            if (this.LengthIsVariable)
                builder.Append('#');
            else if (this.Length >= 0)
                builder.Append(this.Length);

            if (!this.SizeModifierIsUnspecified)
                builder.Append(this.SizeModifier);

            builder.Append('b');

            return builder.ToString();
        }
    }

    // ScanfStringToken is built from VisaNet/ScanfStringToken.cs.

    /// <summary>
    /// Represents a C-style format specifier which appears in an IVI-COM format string in the
    /// message-based IO layer.  This type is used for a IVI format specifier token that
    /// represents a scalar character scanf argument.
    /// </summary>
    public class ScanfCharacterToken : ScanfStringToken
    {
        public ScanfCharacterToken(Match match)
            : base(ScanfTokenType.Char, match)
        {
            this.StopCharacter = ScanfStopCharacter.None;
        }

        /// <summary>
        /// Gets/sets this character token's stop character behavior.
        /// </summary>
        public ScanfStopCharacter StopCharacter { get; set; }

        public override string ToSpecifier()
        {
            var builder = new StringBuilder();

            builder.Append('%');

            if (this.SuppressAssignment)
                builder.Append('*');

            if (!this.WidthIsUnspecified)
            {
                if (this.WidthIsVariable)
                    builder.Append('#');
                else
                    builder.Append(this.Width);
            }

            if (this.StopCharacter == ScanfStopCharacter.Linefeed)
                builder.Append('T');
            else if (this.StopCharacter == ScanfStopCharacter.EndOfInput)
                builder.Append('t');
            else
                builder.Append('c');

            return builder.ToString();
        }
    }

    /// <summary>
    /// Represents a C-style format specifier (e.g., '%q', etc.) which appears in an
    /// IVI-COM format string in the message-based IO layer.  This type is used when IVI
    /// encounters an invalid token.
    /// </summary>
    public class ScanfInvalidToken : ScanfToken
    {
        public ScanfInvalidToken(Match match)
            : base(ScanfTokenType.Invalid, match)
        { }

        /// <summary>
        /// Gets/sets this token's type code.
        /// </summary>
        /// <remarks>This is the trailing alphabetic character that is not recognized by IVI.</remarks>
        public char TypeCode { get; set; }

        /// <summary>
        /// Gets/sets this token's modifiers.
        /// </summary>
        public string Modifiers { get; set; }

        /// <summary>
        /// Gets/sets this token's character set.
        /// </summary>
        public string CharSet { get; set; }

        /// <summary>
        /// Gets the valid C specifier for this token.
        /// </summary>
        /// <returns>The <see cref="ScanfInvalidToken.Text"/> property value.</returns>
        public override string ToSpecifier()
        {
            return this.Text;
        }
    }

    /// <summary>
    /// Represents a C-style format specifier (e.g., 'a', 'b', etc.) which appears
    /// in an IVI-COM format string in the message-based IO layer.
    /// </summary>
    public class ScanfLiteralToken : ScanfToken
    {
        public ScanfLiteralToken(Match match)
            : base(ScanfTokenType.Literal, match)
        {
            this.SuppressAssignment = true;
        }

        public override string ToSpecifier()
        {
            return Text;
        }
    }

    /// <summary>
    /// Represents a C-style format specifier (e.g., '%g', '%10o', '%*d', etc.) which appears
    /// in an IVI-COM format string in the message-based IO layer.
    /// </summary>
    public class ScanfNumericToken : ScanfToken
    {
        public ScanfNumericToken(Match match)
            : this(ScanfTokenType.Numeric, match)
        { }
        protected ScanfNumericToken(
            ScanfTokenType type,
            Match match)
            : base(type, match)
        {
            this.Width = FormatStringToken.UnspecifiedFieldValue;
            this.Ieee488Format = FormatString488NumericFormat.None;
            this.SizeModifier = string.Empty;
        }

        /// <summary>
        /// Gets/sets the type character of this token.
        /// </summary>
        public char TypeCode { get; set; }

        /// <summary>
        /// Gets/sets the IEEE-488 numeric format of this token.
        /// </summary>
        public FormatString488NumericFormat Ieee488Format { get; set; }

        /// <summary>
        /// Gets/sets the width of this token.
        /// </summary>
        /// <remarks>The width defines the maximum number of characters to scan in.</remarks>
        public long Width { get; set; }

        /// <summary>
        /// Gets/sets the size modifier of this token.
        /// </summary>
        /// <remarks>A size modifier may be necessary for distinguishing between int,
        /// short, char, long, and float parameters.</remarks>
        public string SizeModifier { get; set; }

        /// <summary>
        /// Gets/sets the data type created from the token information.
        /// </summary>
        public Type DataType { get; internal set; }

        public bool WidthIsUnspecified { get { return this.Width == FormatStringToken.UnspecifiedFieldValue; } }

        public bool WidthIsVariable { get { return this.Width == FormatStringToken.VariableFieldValue; } }

        public bool SizeModifierIsUnspecified { get { return this.SizeModifier.Length == 0; } }

        public bool IsIntegerDataType { get { return !this.IsFloatDataType; } }

        public bool IsSignedIntegerDataType
        {
            get
            {
                return this.DataType == typeof(sbyte) ||
                  this.DataType == typeof(short) ||
                  this.DataType == typeof(int) ||
                  this.DataType == typeof(long);
            }
        }

        public bool IsUnsignedIntegerDataType
        {
            get
            {
                return this.DataType == typeof(byte) ||
                  this.DataType == typeof(ushort) ||
                  this.DataType == typeof(uint) ||
                  this.DataType == typeof(ulong);
            }
        }

        public bool IsFloatDataType
        {
            get
            {
                return this.DataType == typeof(float) ||
                  this.DataType == typeof(double);
            }
        }

        /// <summary>
        /// Gets the valid C specifier for this token.
        /// </summary>
        /// <returns>The valid C specifier for this token.</returns>
        public override string ToSpecifier()
        {
            var builder = new StringBuilder();

            builder.Append('%');

            if (this.SuppressAssignment)
                builder.Append('*');

            switch (this.Ieee488Format)
            {
                case FormatString488NumericFormat.NR1:
                    builder.Append("n1");
                    break;
                case FormatString488NumericFormat.NR2:
                    builder.Append("n2");
                    break;
                case FormatString488NumericFormat.NR3:
                    builder.Append("n3");
                    break;
                case FormatString488NumericFormat.Hex:
                    builder.Append("nH");
                    break;
                case FormatString488NumericFormat.Octal:
                    builder.Append("nO");
                    break;
                case FormatString488NumericFormat.Binary:
                    builder.Append("nB");
                    break;
            }

            if (!this.WidthIsUnspecified)
            {
                if (this.WidthIsVariable)
                    builder.Append('#');
                else
                    builder.Append(this.Width);
            }

            if (!this.SizeModifierIsUnspecified)
                builder.Append(this.SizeModifier);

            builder.Append(this.TypeCode);

            return builder.ToString();
        }
    }

    /// <summary>
    /// Represents a C-style format specifier (e.g., '%5,200g', '%*,100d', '%1,*lg', etc.) which appears
    /// in an IVI-COM format string in the message-based IO layer.
    /// </summary>
    public class ScanfNumericListToken : ScanfNumericToken, IScanfArrayToken
    {
        public ScanfNumericListToken(Match match)
            : base(ScanfTokenType.NumericList, match)
        {
            this.Length = FormatStringToken.UnspecifiedFieldValue;
        }

        public override string ToSpecifier()
        {
            var builder = new StringBuilder();

            builder.Append('%');

            if (this.SuppressAssignment)
                builder.Append('*');

            switch (this.Ieee488Format)
            {
                case FormatString488NumericFormat.NR1:
                    builder.Append("n1");
                    break;
                case FormatString488NumericFormat.NR2:
                    builder.Append("n2");
                    break;
                case FormatString488NumericFormat.NR3:
                    builder.Append("n3");
                    break;
                case FormatString488NumericFormat.Hex:
                    builder.Append("nH");
                    break;
                case FormatString488NumericFormat.Octal:
                    builder.Append("nO");
                    break;
                case FormatString488NumericFormat.Binary:
                    builder.Append("nB");
                    break;
            }

            if (!this.WidthIsUnspecified)
            {
                if (this.WidthIsVariable)
                    builder.Append('#');
                else
                    builder.Append(this.Width);
            }

            builder.Append(',');

            if (!this.LengthIsUnspecified)
            {
                if (this.LengthIsVariable)
                    builder.Append('#');
                else
                    builder.Append(this.Length);
            }

            if (!this.SizeModifierIsUnspecified)
                builder.Append(this.SizeModifier);

            builder.Append(this.TypeCode);

            return builder.ToString();
        }

        #region IScanfArrayTokenMembers

        /// <summary>
        /// Gets/sets the length of this token.
        /// </summary>
        public long Length { get; set; }

        public bool LengthIsUnspecified { get { return this.Length == FormatStringToken.UnspecifiedFieldValue; } }

        public bool LengthIsVariable { get { return this.Length == FormatStringToken.VariableFieldValue; } }

        #endregion // IScanfArrayTokenMembers
    }
}
