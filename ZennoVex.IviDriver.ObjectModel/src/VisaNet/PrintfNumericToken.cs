/*
 * Token for a numeric conversion that holds everything needed to rebuild it: type code, IEEE 488
 * format, alignment, padding, sign flag, width, precision and size modifier. The Is...DataType
 * properties classify the inherited DataType. ToSpecifier writes the fields back in a fixed order:
 * flags, 488 code, width, precision, size modifier, type code. The list token derives from this
 * class and reuses all of it.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
    public class PrintfNumericToken : PrintfToken
    {
        char typeCode;
        FormatString488NumericFormat ieee488Format;
        PrintfAlignment alignment;
        PrintfPadding padding;
        bool forceLeadingSign;
        long width;
        long precision;
        string sizeModifier;

        public PrintfNumericToken(Match match)
            : this(PrintfTokenType.Numeric, match)
        {
        }

        /// <summary>
        /// Protected so the list token can pass its own token type and still get the same defaults.
        /// </summary>
        protected PrintfNumericToken(PrintfTokenType type, Match match)
            : base(type, match)
        {
            // The defaults describe a plain specifier: no width or precision, no 488 format,
            // right-justified, space padding, no forced sign and no size modifier. TypeCode is not
            // set here, so it stays '\0' until assigned.
            this.Width = FormatStringToken.UnspecifiedFieldValue;
            this.Precision = FormatStringToken.UnspecifiedFieldValue;
            this.Ieee488Format = FormatString488NumericFormat.None;
            this.Alignment = PrintfAlignment.RightJustified;
            this.Padding = PrintfPadding.Spaces;
            this.ForceLeadingSign = false;
            this.SizeModifier = string.Empty;
        }


        public char TypeCode
        {
            get { return this.typeCode; }
            set { this.typeCode = value; }
        }

        public FormatString488NumericFormat Ieee488Format
        {
            get { return this.ieee488Format; }
            set { this.ieee488Format = value; }
        }

        public PrintfAlignment Alignment
        {
            get { return this.alignment; }
            set { this.alignment = value; }
        }

        public PrintfPadding Padding
        {
            get { return this.padding; }
            set { this.padding = value; }
        }

        public bool ForceLeadingSign
        {
            get { return this.forceLeadingSign; }
            set { this.forceLeadingSign = value; }
        }

        public long Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        public long Precision
        {
            get { return this.precision; }
            set { this.precision = value; }
        }

        public string SizeModifier
        {
            get { return this.sizeModifier; }
            set { this.sizeModifier = value; }
        }

        public bool WidthIsUnspecified
        {
            get { return this.Width == FormatStringToken.UnspecifiedFieldValue; }
        }

        public bool WidthIsVariable
        {
            get { return this.Width == FormatStringToken.VariableFieldValue; }
        }

        public bool PrecisionIsUnspecified
        {
            get { return this.Precision == FormatStringToken.UnspecifiedFieldValue; }
        }

        public bool PrecisionIsVariable
        {
            get { return this.Precision == FormatStringToken.VariableFieldValue; }
        }

        public bool SizeModifierIsUnspecified
        {
            // An empty string means no modifier; a null SizeModifier throws here and in
            // ToSpecifier.
            get { return this.SizeModifier.Length == 0; }
        }

        public bool IsIntegerDataType
        {
            // True for every DataType that is not float or double, including null, decimal or any
            // non-numeric type, so it is broader than the signed and unsigned checks below.
            get { return !this.IsFloatDataType; }
        }

        public bool IsSignedIntegerDataType
        {
            get
            {
                // Only the four signed CLR integer types count; for a null DataType, both this
                // check and the unsigned check return false.
                return
                    this.DataType == typeof(sbyte) ||
                    this.DataType == typeof(short) ||
                    this.DataType == typeof(int) ||
                    this.DataType == typeof(long);
            }
        }

        public bool IsUnsignedIntegerDataType
        {
            get
            {
                return
                    this.DataType == typeof(byte) ||
                    this.DataType == typeof(ushort) ||
                    this.DataType == typeof(uint) ||
                    this.DataType == typeof(ulong);
            }
        }

        /// <summary>
        /// Only float and double count as floating point; decimal therefore falls under
        /// IsIntegerDataType.
        /// </summary>
        public bool IsFloatDataType
        {
            get
            {
                return this.DataType == typeof(float) || this.DataType == typeof(double);
            }
        }

        public override string ToSpecifier()
        {
            StringBuilder specifierBuilder = new StringBuilder();
            specifierBuilder.Append('%');

            // Flag order is fixed: '-', then '+', then '0'; a token with all three renders them as
            // "-+0".
            if (this.Alignment == PrintfAlignment.LeftJustified)
            {
                specifierBuilder.Append('-');
            }

            if (this.ForceLeadingSign)
            {
                specifierBuilder.Append('+');
            }

            if (this.Padding == PrintfPadding.Zeroes)
            {
                specifierBuilder.Append('0');
            }

            // NR1, NR2 and NR3 map to "#T", "#t" and "#s"; Hex, Octal and Binary map to "#X", "#O"
            // and "#B"; None adds nothing.
            switch (this.Ieee488Format)
            {
                case FormatString488NumericFormat.NR1:
                    specifierBuilder.Append("#T");
                    break;
                case FormatString488NumericFormat.NR2:
                    specifierBuilder.Append("#t");
                    break;
                case FormatString488NumericFormat.NR3:
                    specifierBuilder.Append("#s");
                    break;
                case FormatString488NumericFormat.Hex:
                    specifierBuilder.Append("#X");
                    break;
                case FormatString488NumericFormat.Octal:
                    specifierBuilder.Append("#O");
                    break;
                case FormatString488NumericFormat.Binary:
                    specifierBuilder.Append("#B");
                    break;
            }

            // Width and precision follow the sentinel rule: -2 writes nothing, -1 writes '*' or
            // ".*", and any other value writes its digits.
            if (!this.WidthIsUnspecified)
            {
                if (this.WidthIsVariable)
                {
                    specifierBuilder.Append('*');
                }
                else
                {
                    specifierBuilder.Append(this.Width);
                }
            }

            if (!this.PrecisionIsUnspecified)
            {
                if (this.PrecisionIsVariable)
                {
                    specifierBuilder.Append(".*");
                }
                else
                {
                    specifierBuilder.Append('.');
                    specifierBuilder.Append(this.Precision);
                }
            }

            if (!this.SizeModifierIsUnspecified)
            {
                specifierBuilder.Append(this.SizeModifier);
            }

            // Example: left-justified, forced sign, NR1, width 8 and TypeCode 'd' give "%-+#T8d";
            // zero padding, width 6, precision 2 and TypeCode 'f' give "%06.2f".
            specifierBuilder.Append(this.TypeCode);

            return specifierBuilder.ToString();
        }
    }
}
