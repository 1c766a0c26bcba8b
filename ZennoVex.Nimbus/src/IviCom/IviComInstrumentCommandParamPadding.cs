namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// Specifies how a numeric instrument command parameter is padded to its width.
    /// </summary>
    public enum IviComInstrumentCommandParamPadding
    {
        /// <summary>Padded with spaces (the default).</summary>
        Spaces = 0,

        /// <summary>Padded with leading zeros.</summary>
        Zeros,
    }
}
