namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// Specifies the type of instrument command numeric string used for transferring array data.
    /// </summary>
    public enum IviComInstrumentCommandNumericArrayType
    {
        /// <summary>No specific format defined.</summary>
        None = 0,

        /// <summary>Each value is delimited by ASCII char 44 (, - comma).</summary>
        AsciiList,

        /// <summary>Definite length arbitrary block.</summary>
        DefiniteBlock,

        /// <summary>Indefinite length arbitrary block.</summary>
        IndefiniteBlock,

        /// <summary>
        /// No delimiter between values.
        ///  Only the lower part of the byte is used.
        /// If the data type of the parameter is REAL32 or REAL64, engineering switches to ASCII list.
        /// </summary>
        RawBinary,
    }
}
