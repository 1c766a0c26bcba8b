namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    /// <summary>
    /// Provides string formatting options for a parameter in a command string.
    /// </summary>
    public class IviNetInstrumentCommandStringParamTag : IviNetInstrumentCommandParamTag
    {
        private InstrumentCommandParamAlignment m_alignment;
        private InstrumentCommandQuoteHandling m_quoteHandling;
        private int m_precision;

        /// <summary>
        /// The default constructor for the class.
        /// </summary>
        public IviNetInstrumentCommandStringParamTag()
        {
            // Defaults are set through the properties. Precision is left at zero, since no value
            // is assigned to it here.
            this.Alignment = InstrumentCommandParamAlignment.RightJustified;
            this.QuoteHandling = InstrumentCommandQuoteHandling.None;
        }

        /// <summary>
        /// Specifies the alignment of the string.
        /// </summary>
        public InstrumentCommandParamAlignment Alignment
        {
            get { return m_alignment; }
            set { m_alignment = value; }
        }

        /// <summary>
        /// Specifies how quotes are handled for the string.
        /// </summary>
        public InstrumentCommandQuoteHandling QuoteHandling
        {
            get { return m_quoteHandling; }
            set { m_quoteHandling = value; }
        }


        /// <summary>
        /// Specifies the number of characters to include in the string.
        /// </summary>
        public int Precision
        {
            // No range check is made, so zero or negative values are stored as given.
            get { return m_precision; }
            set { m_precision = value; }
        }

    }
}
