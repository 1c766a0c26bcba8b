namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// Specifies the byte order of a raw binary numeric instrument command parameter.
    /// </summary>
    public enum IviComInstrumentCommandNumericParamByteOrder
    {
        /// <summary>Most significant byte first (the default).</summary>
        BigEndian = 0,

        /// <summary>Least significant byte first.</summary>
        LittleEndian,
    }
}
