using System;
using System.Linq;
using System.Globalization;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// An Instrument Command response parameter (output of an instrument command) of numeric type.
    /// </summary>
    public class IviComInstrumentResponseNumericParamTag : IviComInstrumentCommandOrResponseNumericParamTag
    {
        /// <summary>
        /// Initializes a new instance of the IviComInstrumentResponseNumericParamTag class.
        /// </summary>
        public IviComInstrumentResponseNumericParamTag()
        {
        }

        /// <summary>
        /// Constructs a new instrument command response numeric parameter tag by copying values from the passed tag.
        /// </summary>
        /// <param name="tag">The tag to copy.</param>
        public IviComInstrumentResponseNumericParamTag(IviComInstrumentResponseNumericParamTag tag)
            : base(tag)
        {
        }

        /// <summary>
        /// Generates a string which represents the current format directive. 
        /// Use of this method allows output of a modified format directive to an error log.
        /// </summary>
        /// <returns>String which represents the current format directive.</returns>
        public override string ToString()
        {
            string s = Resources.TagStart + this.ParamName;
            string f = string.Empty;

            // A numeric format not listed here adds nothing to the text.
            switch (this.NumericFormat)
            {
                case IviComInstrumentCommandNumericFormat.Ieee488NR1:
                    f += Resources.Nr1;
                    break;
                case IviComInstrumentCommandNumericFormat.Ieee488NR2:
                    f += Resources.Nr2;
                    break;
                case IviComInstrumentCommandNumericFormat.Ieee488NR3:
                    f += Resources.Nr3;
                    break;
                case IviComInstrumentCommandNumericFormat.Ieee488Hex:
                    f += Resources.IeeeHex;
                    break;
                case IviComInstrumentCommandNumericFormat.Ieee488Octal:
                    f += Resources.IeeeOctal;
                    break;
                case IviComInstrumentCommandNumericFormat.Ieee488Binary:
                    f += Resources.IeeeBinary;
                    break;
            }

            // A scalar (None) adds no array text. An ASCII list adds its separator and then its
            // size.
            if ((this.ArrayType == IviComInstrumentCommandNumericArrayType.None) ||
                (this.ArrayType == IviComInstrumentCommandNumericArrayType.AsciiList))
            {
                if (this.ArrayType == IviComInstrumentCommandNumericArrayType.AsciiList)
                {
                    // A comma is written bare and any other separator goes between the delimiters,
                    // matching the string tag.
                    if (this.ListSeparator == ',')
                    {
                        f += this.ListSeparator.ToString();
                    }
                    else
                    {
                        f += Resources.ListSeparatorOpen + this.ListSeparator.ToString() + Resources.ListSeparatorClose;
                    }

                    // An unspecified size (-1) or 0 is omitted.
                    if (this.ArraySize > 0)
                    {
                        f += this.ArraySize.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            else if (this.ArrayType == IviComInstrumentCommandNumericArrayType.RawBinary)
            {
                // For raw binary the size comes before the byte-order mark.
                if (this.ArraySize > 0)
                {
                    f += this.ArraySize.ToString(CultureInfo.InvariantCulture);
                }

                // Only little endian is written. Every other byte order adds nothing.
                if (this.ByteOrder == IviComInstrumentCommandNumericParamByteOrder.LittleEndian)
                {
                    f += Resources.LittleEndianMark;
                }
            }
            else if (this.ArrayType == IviComInstrumentCommandNumericArrayType.DefiniteBlock)
            {
                if (this.ArraySize > 0)
                {
                    f += this.ArraySize.ToString(CultureInfo.InvariantCulture);
                }
            }

            // The type code always comes last, after the format and array parts.
            s += Resources.FormatSeparator + f + this.TypeCode.ToString() + Resources.TagEnd;

            return s;
        }
    }
}
