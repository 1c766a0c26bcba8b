namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// Specifies how a numeric instrument command parameter is written.
    /// </summary>
    public enum IviComInstrumentCommandNumericFormat
    {
        /// <summary>Plain decimal.</summary>
        Decimal = 0,

        /// <summary>Plain hexadecimal.</summary>
        Hex,

        /// <summary>Plain octal.</summary>
        Octal,

        /// <summary>IEEE 488.2 NR1 (integer).</summary>
        Ieee488NR1,

        /// <summary>IEEE 488.2 NR2 (fixed point).</summary>
        Ieee488NR2,

        /// <summary>IEEE 488.2 NR3 (floating point with exponent).</summary>
        Ieee488NR3,

        /// <summary>IEEE 488.2 hexadecimal (#H).</summary>
        Ieee488Hex,

        /// <summary>IEEE 488.2 octal (#Q).</summary>
        Ieee488Octal,

        /// <summary>IEEE 488.2 binary (#B).</summary>
        Ieee488Binary,
    }
}
