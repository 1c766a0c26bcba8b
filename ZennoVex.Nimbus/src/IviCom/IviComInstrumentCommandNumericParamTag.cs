/*
 * Turns a numeric command parameter into a printf-like tag of the form %Name:flags TypeCode%. It
 * adds width, precision, sign, alignment and padding settings to the numeric settings it inherits.
 * The copy constructor copies the inherited numeric fields through base(tag) and then these five.
 * ToString reads both sets of fields to build the tag.
 */
using System;
using System.Globalization;

namespace ZennoVex.Nimbus.IviCom
{
    public class IviComInstrumentCommandNumericParamTag : IviComInstrumentCommandOrResponseNumericParamTag
    {
        #region Constructors

        public IviComInstrumentCommandNumericParamTag()
        {
            // Right alignment with space padding is the default, so a fresh tag emits neither a
            // "-" nor a "0" flag.
            Alignment = InstrumentCommandParamAlignment.RightJustified;
            Padding = IviComInstrumentCommandParamPadding.Spaces;
        }

        public IviComInstrumentCommandNumericParamTag(IviComInstrumentCommandNumericParamTag tag) :
            base(tag)
        {
            if (tag == null)
                throw new ArgumentNullException("tag");

            Width = tag.Width;
            Precision = tag.Precision;
            ForceLeadingSignChar = tag.ForceLeadingSignChar;
            Alignment = tag.Alignment;
            Padding = tag.Padding;
        }

        #endregion

        #region Public Properties

        public int Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        private int _Width;

        public int Precision
        {
            get { return _Precision; }
            set { _Precision = value; }
        }

        private int _Precision;

        public bool ForceLeadingSignChar
        {
            get { return _ForceLeadingSignChar; }
            set { _ForceLeadingSignChar = value; }
        }

        private bool _ForceLeadingSignChar;

        public InstrumentCommandParamAlignment Alignment
        {
            get { return _Alignment; }
            set { _Alignment = value; }
        }

        private InstrumentCommandParamAlignment _Alignment;

        public IviComInstrumentCommandParamPadding Padding
        {
            get { return _Padding; }
            set { _Padding = value; }
        }

        private IviComInstrumentCommandParamPadding _Padding;

        #endregion
        
        #region Public Methods

        public override string ToString()
        {
            // Flags are appended in a fixed order: alignment, sign and zero padding, then the
            // format letters, then width, precision and list or array size, and finally the type
            // code.
            string paramTag = "%" + ParamName;
            string optFlagsStr = string.Empty;

            // With left alignment, zero padding is never written, because "0" is only emitted on
            // the right-justified branch.
            if (Alignment == InstrumentCommandParamAlignment.LeftJustified)
            {
                optFlagsStr += "-";
                if (ForceLeadingSignChar)
                    optFlagsStr += "+";
            }
            else
            {
                // The sign flag comes before the zero flag, so a forced sign with zero padding
                // gives "+0".
                if (ForceLeadingSignChar)
                    optFlagsStr += "+";

                if (Padding == IviComInstrumentCommandParamPadding.Zeros)
                    optFlagsStr += "0";
            }

            // Decimal, which is the inherited default, matches no case and adds nothing, so the
            // type code alone describes the value.
            switch (NumericFormat)
            {
                case IviComInstrumentCommandNumericFormat.Ieee488NR1:
                    optFlagsStr += "NR1";
                    break;

                case IviComInstrumentCommandNumericFormat.Ieee488NR2:
                    optFlagsStr += "NR2";
                    break;

                case IviComInstrumentCommandNumericFormat.Ieee488NR3:
                    optFlagsStr += "NR3";
                    break;

                case IviComInstrumentCommandNumericFormat.Ieee488Hex:
                    optFlagsStr += "H";
                    break;

                case IviComInstrumentCommandNumericFormat.Ieee488Octal:
                    optFlagsStr += "o";
                    break;

                case IviComInstrumentCommandNumericFormat.Ieee488Binary:
                    optFlagsStr += "b";
                    break;
            }

            // Width and precision appear only for a scalar or an ASCII list, and a value of zero
            // or below is omitted. For example, name V, a forced sign, zero padding, NR2, width 8,
            // precision 3, no array and type code f trace to "%V:+0NR28.3f%".
            if (ArrayType == IviComInstrumentCommandNumericArrayType.None ||
                ArrayType == IviComInstrumentCommandNumericArrayType.AsciiList)
            {
                if (Width > 0)
                    optFlagsStr += Width.ToString(CultureInfo.InvariantCulture);

                if (Precision > 0)
                    optFlagsStr += ("." + Precision.ToString(CultureInfo.InvariantCulture));

                if (ArrayType == IviComInstrumentCommandNumericArrayType.AsciiList)
                {
                    // A comma is written bare, while any other separator is wrapped in
                    // parentheses, so ';' gives "(;)". The list size follows the separator.
                    if (ListSeparator == ',')
                        optFlagsStr += ListSeparator;
                    else
                    {
                        optFlagsStr += ("(" +
                            ListSeparator.ToString(CultureInfo.InvariantCulture) + ")");
                    }

                    if (ArraySize > 0)
                        optFlagsStr += ArraySize.ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (ArrayType == IviComInstrumentCommandNumericArrayType.RawBinary)
            {
                // For raw binary, width and precision are skipped. The size is written first, then
                // "<" only for little-endian, because big-endian, the default, adds no marker.
                if (ArraySize > 0)
                    optFlagsStr += ArraySize.ToString(CultureInfo.InvariantCulture);

                if (ByteOrder == IviComInstrumentCommandNumericParamByteOrder.LittleEndian)
                    optFlagsStr += "<";
            }
            else if (ArrayType == IviComInstrumentCommandNumericArrayType.DefiniteBlock ||
                ArrayType == IviComInstrumentCommandNumericArrayType.IndefiniteBlock)
            {
                // Block arrays carry only their size. The default ArraySize of -1 leaves even that
                // out.
                if (ArraySize > 0)
                    optFlagsStr += ArraySize.ToString(CultureInfo.InvariantCulture);
            }

            // The type code is a char, so its ToString output does not depend on culture.
            paramTag = paramTag + ":" + optFlagsStr + TypeCode.ToString() + "%";
            return paramTag;
        }

        #endregion
    }
}
