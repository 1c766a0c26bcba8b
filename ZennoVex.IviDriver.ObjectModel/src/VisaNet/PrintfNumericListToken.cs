/*
 * Numeric token for a list conversion, marked by a comma in the specifier. It inherits every
 * numeric field and adds an element count, Length, which uses the same sentinels. ToSpecifier
 * repeats the numeric layout but puts the comma and the optional length between the precision and
 * the size modifier.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
    public class PrintfNumericListToken : PrintfNumericToken, IPrintfArrayToken
    {
        private long length;


        public PrintfNumericListToken(Match match)
            : base(PrintfTokenType.NumericList, match)
        {
            // Length starts unspecified; the base constructor has already set the numeric
            // defaults.
            this.Length = FormatStringToken.UnspecifiedFieldValue;
        }


        public override string ToSpecifier()
        {
            StringBuilder specifierBuilder = new StringBuilder();
            specifierBuilder.Append('%');

            if (this.Alignment == PrintfAlignment.LeftJustified)
            {
                specifierBuilder.Append('-');
            }

            // Flags are written in a fixed order: '-', then '+', then '0'.
            if (this.ForceLeadingSign)
            {
                specifierBuilder.Append('+');
            }

            if (this.Padding == PrintfPadding.Zeroes)
            {
                specifierBuilder.Append('0');
            }

            // Each IEEE 488 format adds a '#' code; None, or any value not listed, adds nothing.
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

            // The comma is always written, even with no length, so an all-default list token with
            // TypeCode 'd' renders as "%,d".
            specifierBuilder.Append(',');

            // Example: NR3 format, width 10, precision 3, variable length and TypeCode 'f' give
            // "%#s10.3,*f"; with Length 8 instead, the result is "%#s10.3,8f".
            if (!this.LengthIsUnspecified)
            {
                if (this.LengthIsVariable)
                {
                    specifierBuilder.Append('*');
                }
                else
                {
                    specifierBuilder.Append(this.Length);
                }
            }

            if (!this.SizeModifierIsUnspecified)
            {
                specifierBuilder.Append(this.SizeModifier);
            }

            specifierBuilder.Append(this.TypeCode);

            return specifierBuilder.ToString();
        }

        /// <summary>
        /// Declared here rather than inherited from the binary base because this class derives from
        /// the numeric token; both versions follow the same -2 and -1 rule.
        /// </summary>
        public long Length
        {
            get { return this.length; }
            set { this.length = value; }
        }

        public bool LengthIsUnspecified
        {
            get { return this.Length == FormatStringToken.UnspecifiedFieldValue; }
        }

        public bool LengthIsVariable
        {
            get { return this.Length == FormatStringToken.VariableFieldValue; }
        }
    }
}
