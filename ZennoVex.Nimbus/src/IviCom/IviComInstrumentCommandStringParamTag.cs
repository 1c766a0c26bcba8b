using System;
using System.Globalization;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// A tag for Instrument Command parameters of string type.
    /// </summary>
    public class IviComInstrumentCommandStringParamTag : IviComInstrumentCommandOrResponseStringParamTag
    {
        private InstrumentCommandParamAlignment alignment;
        private InstrumentCommandQuoteHandling quoteHandling;
        /// <summary>
        /// Defaults to 0, which per the Precision remarks copies the whole string.
        /// </summary>
        int precision;

        /// <summary>
        /// Creates a tag for command string parameters with default alignment and quote handling.
        /// </summary>
        public IviComInstrumentCommandStringParamTag()
        {
            this.Alignment = InstrumentCommandParamAlignment.RightJustified;
            this.QuoteHandling = InstrumentCommandQuoteHandling.None;
        }

        /// <summary>
        /// Performs a deep copy of a string param tag.
        /// </summary>
        /// <param name="tag">String param tag to copy.</param>
        /// <exception cref="System.ArgumentNullException">tag paramter cannot be null</exception>
        public IviComInstrumentCommandStringParamTag(IviComInstrumentCommandStringParamTag tag)
            : base(tag)
        {
            // The base constructor has already run with the tag by the time this check is made.
            if (tag == null)
            {
                throw new ArgumentNullException(Resources.DefaultTagArgName);
            }

            // Only the command-specific fields are copied here. The base constructor copies the
            // rest.
            this.Alignment = tag.Alignment;
            this.QuoteHandling = tag.QuoteHandling;
            this.Precision = tag.Precision;
        }

        /// <summary>
        /// Gets or sets the flag that specifies if a string is right or left justified when 
        /// headers are generated.
        /// </summary>
        public InstrumentCommandParamAlignment Alignment
        {
            get
            {
                return this.alignment;
            }

            set
            {
                this.alignment = value;
            }
        }

        /// <summary>
        /// Gets or sets a value which specifies if quotes will be used with string type parameters.
        /// </summary>
        public InstrumentCommandQuoteHandling QuoteHandling
        {
            get
            {
                return this.quoteHandling;
            }

            set
            {
                this.quoteHandling = value;
            }
        }

        /// <summary>
        /// Gets or sets the flag that specifies the maximum amount of characters that will 
        /// be copied out of the returned response and into the passed string type parameter.
        /// </summary>
        /// <remarks>A value of 0 copies the entire string.</remarks>
        public int Precision
        {
            get
            {
                return this.precision;
            }

            set
            {
                this.precision = value;
            }
        }

        /// <summary>
        /// Generates a string which represents the current format directive. 
        /// Use of this method allows output of a modified format directive to an error log.
        /// </summary>
        /// <returns>String which represents the current format directive.</returns>
        public override string ToString()
        {
            // Rebuilds the format text from the tag's current values, so an error log shows any
            // overrides that were applied.
            string s = Resources.TagStart + this.ParamName;
            // Each part is appended to f only when it differs from the default, so a tag with all
            // defaults gives an empty body.
            string f = string.Empty;

            // build the flags
            if (this.Alignment == InstrumentCommandParamAlignment.LeftJustified)
            {
                f += Resources.MinusFlag;
            }

            // build the width
            if (this.Width > 0)
            {
                // A width of 0 means none and is omitted.
                f += this.Width.ToString(CultureInfo.InvariantCulture);
            }

            // build the precision
            if (this.Precision > 0)
            {
                f += Resources.PrecisionPoint + this.Precision.ToString(CultureInfo.InvariantCulture);
            }

            // build parameter type
            if (this.IsArray)
            {
                // A comma is written bare. Any other separator is written between the two resource
                // delimiters.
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

            // build type
            if (this.QuoteHandling == InstrumentCommandQuoteHandling.DoubleQuotes)
            {
                f += Resources.UpperQuoteModifier;
            }
            else if (this.QuoteHandling == InstrumentCommandQuoteHandling.SingleQuotes)
            {
                f += Resources.LowerQuoteModifier;
            }

            // The prefix and name come first, then the flags, width, precision, array part and
            // quoting, in that order.
            return s + Resources.FormatSeparator + f + Resources.StringFormatEnd;
        }
    }
}
