using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ZennoVex.IviDriver.ObjectModel
{
    /// <summary>
    /// This class is the parser for string parameter tags.
    /// </summary>
    public class InstrumentCommandStringParamTag : InstrumentCommandOrResponseStringParamTag
    {
        #region Fields (3)

        private InstrumentCommandParamAlignment alignment; // the string alignment
        private InstrumentCommandQuoteHandling quoteHandling; // the quote handling
        private int precision; // the floating point precision restriction

        #endregion Fields 

        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentCommandStringParamTag"/> class.
        /// </summary>
        public InstrumentCommandStringParamTag()
        {
            // A new tag is right-justified and unquoted, so the format string stays empty unless
            // other properties are set.
            Alignment = InstrumentCommandParamAlignment.RightJustified;
            QuoteHandling = InstrumentCommandQuoteHandling.None;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentCommandStringParamTag"/> class.
        /// </summary>
        /// <param name="tag">The tag.</param>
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
        public InstrumentCommandStringParamTag(InstrumentCommandStringParamTag tag)
            : base(tag)
        {
            if (tag == null) {
                throw new ArgumentNullException("tag");
            }

            // The base constructor runs before this null check, so a null tag has to be rejected
            // by the base copy too, or it fails there first.
            Alignment = tag.Alignment;
            QuoteHandling = tag.QuoteHandling;
            Precision = tag.Precision;
        }

        #endregion Constructors 

        #region Properties (3)

        /// <summary>
        /// Gets or sets the string alignment.
        /// </summary>
        /// <value>The string alignment.</value>
        public InstrumentCommandParamAlignment Alignment { get { return alignment; } set { alignment = value; } }

        /// <summary>
        /// Gets or sets an enumeration value that specifies how to handle surrounding quotes in the string value.
        /// </summary>
        /// <value>An enumeration value that specifies how to handle surrounding quotes in the string value.</value>
        public InstrumentCommandQuoteHandling QuoteHandling { get { return quoteHandling; } set { quoteHandling = value; } }

        /// <summary>
        /// Gets or sets the floating point precision.
        /// </summary>
        /// <value>The floating point precision.</value>
        /// <remarks>
        /// <para>
        /// This value restricts the number of digits after the decimal point when converting a floating point value to a string.
        /// </para>
        /// </remarks>
        public int Precision { get { return precision; } set { precision = value; } }

        #endregion Properties 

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

            // The format parts are appended in a fixed order: alignment, width, precision, list,
            // then quotes. Changing that order changes the tag text.
            string formatString = string.Empty;
            if (Alignment == InstrumentCommandParamAlignment.LeftJustified) {
                formatString += "<";
            }

            if (Width > 0) {
                formatString += Width.ToString(CultureInfo.InvariantCulture);
            }

            // A precision of zero or less is left out of the text, so a width of 8 with precision
            // 3 gives "8.3" and a width of 8 alone gives "8".
            if (Precision > 0) {
                formatString += "." + Precision.ToString(CultureInfo.InvariantCulture);
            }

            if (IsArray) {
                // A comma separator is written bare, while any other separator is wrapped in
                // parentheses, so a semicolon list of 4 gives "(;)4".
                if (ListSeparator == ',') {
                    formatString += ListSeparator;
                } else {
                    formatString += '(' + ListSeparator.ToString() + ')';
                }
                if (ArraySize > 0) {
                    formatString += ArraySize.ToString(CultureInfo.InvariantCulture);
                }
            }

            if (QuoteHandling == InstrumentCommandQuoteHandling.DoubleQuotes) {
                formatString += 'Q';
            } else if (QuoteHandling == InstrumentCommandQuoteHandling.SingleQuotes) {
                formatString += 'q';
            }

            // For example, a left-justified parameter Name with width 10 and double quotes gives
            // "{Name::<10QS}".
            s += "::" + formatString + "S}";

            return s;
        }

        #endregion Methods 
    }
}
