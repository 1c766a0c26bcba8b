/*
 * Token for a character conversion that holds alignment, width and precision. ToSpecifier writes
 * them back in printf order: the '-' flag, then width, then precision, ending in 'c'.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
    public class PrintfCharacterToken : PrintfToken
    {
        PrintfAlignment alignment;
        long width;
        long precision;


        public PrintfCharacterToken(Match match)
            : this(PrintfTokenType.Char, match)
        {
        }

        /// <summary>
        /// Protected so subclasses can reuse these fields under a different token type; ToSpecifier
        /// still ends in 'c' unless they override it.
        /// </summary>
        protected PrintfCharacterToken(PrintfTokenType tokenType, Match match)
            : base(tokenType, match)
        {
            // Width and precision start at the unspecified sentinel and alignment starts
            // right-justified, so a fresh token renders as "%c".
            this.Width = FormatStringToken.UnspecifiedFieldValue;
            this.Precision = FormatStringToken.UnspecifiedFieldValue;
            this.Alignment = PrintfAlignment.RightJustified;
        }


        public PrintfAlignment Alignment
        {
            get { return this.alignment; }
            set { this.alignment = value; }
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

        public override string ToSpecifier()
        {
            StringBuilder specifierBuilder = new StringBuilder();
            specifierBuilder.Append('%');

            // Right-justified is the printf default and writes no flag; only left-justified adds
            // '-'.
            if (this.Alignment == PrintfAlignment.LeftJustified)
            {
                specifierBuilder.Append('-');
            }

            // An unspecified width writes nothing, -1 writes '*', and any other value is written
            // as its number.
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

            // Precision follows the same rule with a leading dot. Example: left-justified, width 5
            // and variable precision give "%-5.*c"; no width with precision 2 gives "%.2c".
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

            specifierBuilder.Append('c');

            return specifierBuilder.ToString();
        }
    }
}
