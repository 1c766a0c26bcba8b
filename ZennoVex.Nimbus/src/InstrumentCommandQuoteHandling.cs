namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Quote style applied around string parameters in commands.
    /// </summary>
    public enum InstrumentCommandQuoteHandling
    {
        None = 0,
        SingleQuotes = 1,
        DoubleQuotes = 2,
    }
}
