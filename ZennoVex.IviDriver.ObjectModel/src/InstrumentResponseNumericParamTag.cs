using System.Globalization;
using System;

namespace ZennoVex.IviDriver.ObjectModel
{
    /// <summary>
    /// This class is the parser for numeric parameter tags in instrument responses.
    /// </summary>
    public class InstrumentResponseNumericParamTag : InstrumentCommandOrResponseNumericParamTag
    {
        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentResponseNumericParamTag"/> class.
        /// </summary>
        public InstrumentResponseNumericParamTag()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentResponseNumericParamTag"/> class.
        /// </summary>
        /// <param name="tag">The <see cref="InstrumentResponseNumericParamTag"/> to copy.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when:
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// The <i>tag</i> parameter is <see langword="null"/>.
        /// </description>
        /// </item>
        /// </list>
        /// </exception>
        public InstrumentResponseNumericParamTag(InstrumentResponseNumericParamTag tag)
            : base(tag)
        {
        }

        #endregion Constructors 

        #region Methods (1)

        // Public Methods (1) 

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            string s = "{" + ParamName; // begin the tag and append the parameter name

            string formatString = string.Empty;
            // Formats outside the listed IEEE 488 cases add no prefix, so the type code follows
            // the array part directly.
            switch (NumericFormat) {
                case InstrumentCommandNumericFormat.Ieee488NR1:
                    formatString += "iNR1";
                    break;

                case InstrumentCommandNumericFormat.Ieee488NR2:
                    formatString += "iNR2";
                    break;

                case InstrumentCommandNumericFormat.Ieee488NR3:
                    formatString += "iNR3";
                    break;

                case InstrumentCommandNumericFormat.Ieee488Hex:
                    formatString += "iH";
                    break;

                case InstrumentCommandNumericFormat.Ieee488Octal:
                    formatString += "iO";
                    break;

                case InstrumentCommandNumericFormat.Ieee488Binary:
                    formatString += "iB";
                    break;
            }

            // ASCII lists write their separator and size here, while an array type of None adds
            // nothing at all.
            if (ArrayType == InstrumentCommandNumericArrayType.None || ArrayType == InstrumentCommandNumericArrayType.AsciiList) {
                if (ArrayType == InstrumentCommandNumericArrayType.AsciiList) {
                    if (ListSeparator == ',') {
                        formatString += ListSeparator;
                    } else {
                        // Any separator other than a comma is wrapped in parentheses to mark it
                        // off from the size digits that follow.
                        formatString += '(' + ListSeparator.ToString() + ')';
                    }

                    if (ArraySize > 0) {
                        formatString += ArraySize.ToString(CultureInfo.InvariantCulture);
                    }
                }
            } else if (ArrayType == InstrumentCommandNumericArrayType.RawBinary) {
                if (ArraySize > 0) {
                    formatString += ArraySize.ToString(CultureInfo.InvariantCulture);
                }
                // Only little-endian order is marked with "Lil", so a raw binary array without
                // that suffix is read as the other byte order.
                if (ByteOrder == InstrumentCommandNumericParamByteOrder.LittleEndian) {
                    formatString += "Lil";
                }
            } else if (ArrayType == InstrumentCommandNumericArrayType.DefiniteBlock) {
                if (ArraySize > 0) {
                    formatString += ArraySize.ToString(CultureInfo.InvariantCulture);
                }
            }

            // For example, a parameter Val in NR2 format as a comma list of 5 gives "{Val::iNR2,5"
            // followed by the type code and a closing brace.
            s += "::" + formatString + TypeCode + '}';

            return s;
        }

        #endregion Methods 
    }
}
