/*
 * Token for a binary block conversion. ToSpecifier rebuilds it as '%', then the length, then any
 * size modifier, then 'b' for a definite block or 'B' otherwise.
 */
using System.Text.RegularExpressions;
using System.Text;

namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
    public class PrintfBinaryBlockToken : PrintfBinaryToken
    {
        PrintfBinaryBlockType binaryBlockType;
        string sizeModifier;


        public PrintfBinaryBlockToken(Match match)
            : base(PrintfTokenType.BinaryBlock, match)
        {
            // Until changed, a block uses byte elements and has no size modifier.
            this.DataType = typeof(byte);
            this.SizeModifier = string.Empty;
        }


        public PrintfBinaryBlockType BlockType
        {
            get { return this.binaryBlockType; }
            set { this.binaryBlockType = value; }
        }

        public string SizeModifier
        {
            get { return this.sizeModifier; }
            set { this.sizeModifier = value; }
        }

        public bool SizeModifierIsUnspecified
        {
            get { return this.SizeModifier.Length == 0; }
        }

        /// <summary>
        /// True for any DataType other than float or double, null included.
        /// </summary>
        public bool IsIntegerDataType
        {
            get { return !this.IsFloatDataType; }
        }

        public bool IsFloatDataType
        {
            get { return this.DataType == typeof(float) || this.DataType == typeof(double); }
        }

        public override string ToSpecifier()
        {
            StringBuilder specifierBuilder = new StringBuilder();
            specifierBuilder.Append('%');

            // A variable length writes '*', a length of zero or more writes its digits, and the
            // unspecified -2 writes nothing. Example: Length 16, no modifier and Definite give
            // "%16b"; a variable length with any other block type gives "%*B".
            if (this.LengthIsVariable)
            {
                specifierBuilder.Append('*');
            }
            else if (this.Length >= 0)
            {
                specifierBuilder.Append(this.Length);
            }

            if (!this.SizeModifierIsUnspecified)
            {
                specifierBuilder.Append(this.SizeModifier);
            }

            specifierBuilder.Append(this.BlockType == PrintfBinaryBlockType.Definite ? 'b' : 'B');

            return specifierBuilder.ToString();
        }
    }
}
